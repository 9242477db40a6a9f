/*
 * Controls the archer hero's pet, which exists only once the archer's skill1 level is above zero.
 * It follows its master at a fixed offset and repeatedly looks for an active rival within the
 * master's range. When it finds one it plays an attack animation. The animation's attack event
 * launches a flight along a Bezier loop to the rival and back, damaging each enemy it touches once
 * per flight. isAttack stops the follow movement while a flight runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
public class PetHeroArcher : MonoBehaviour {

    public GameObject master;
    private Vector3 offset;
    [SerializeField]
    SkeletonAnimation skeletonAnimation;
    [SpineAnimation]
    [SerializeField]
    string stateIdle;
    [SpineAnimation]
    [SerializeField]
    string stateAttack;
    [SpineEvent]
    [SerializeField]
    string eventAttack;
    GameObject rival;
    AnimationState animationState;
    Hero masterBase;
    bool isAttack;
    [SerializeField]
    GameObject hitSource;
    GameObject hit;
    float speedMoveFollow = 3;
    LayerMask layerRival => masterBase.layerRival;
    float ranger => masterBase.ranger;
    private Vector3 position => masterBase.transform.position;
    float timeAttack => BalanceHeroArcher.timeAttackPet;
    float damage => BalanceHeroArcher.damagePet;
    void Start()
    {
        // At skill1 level 0 the pet hides and nothing below runs, including the attack loop.
        bool active = DataHero.GetLevelSkill(ArmyBase.TypeArmy.heroArrow, DataHero.TypeSkill.skill1) > 0;
        gameObject.SetActive(active);
        if (active)
        {
            // Detaching keeps its world position. The offset then records where the pet sits
            // relative to the master, so Update keeps it there.
            transform.SetParent(null);
            if(master)
            {
                offset = master.transform.position - transform.position;
            }
            animationState = skeletonAnimation.AnimationState;
            animationState.Event += HandleTrackEntryEventDelegate;
            animationState.SetAnimation(0, stateIdle, true);
            // Must be set before AttackControl starts, because layerRival, ranger and position all
            // read masterBase.
            masterBase = master.GetComponent<Hero>();      
            StartCoroutine(AttackControl());
        }        
    }

    // Update is called once per frame
    void Update()
    {
        if (master && !isAttack)
        {
            // Lerp covers about 3 × deltaTime of the remaining gap each frame, so the pet eases
            // toward its slot behind the master.
            transform.position = Vector3.Lerp(transform.position , master.transform.position - offset , speedMoveFollow * Time.deltaTime);
            RotateTo(master);
        }
    }

     /// <summary>
     /// Rivals already hit during the current flight. It is cleared at the start of each flight so
     /// a target takes damage once per pass.
     /// </summary>
     List<GameObject> listRival = new List<GameObject>();
    IEnumerator AttackControl()
    {
        Collider2D[] cols = null;
        bool hasRival =false;
        while(true)
        {
            // Waits while the master is dead, then resumes scanning.
            yield return new WaitUntil(()=>masterBase.Hp >0);
            // Rescans only when the current rival is gone, lacks a CharacterBase, is inactive, or
            // is at least the master's range away from the master, not the pet. Otherwise hasRival
            // keeps its previous value.
            if (!rival || !rival.GetComponent<CharacterBase>() || !rival.GetComponent<CharacterBase>().active ||  Vector3.Distance(position , rival.transform.position) >= ranger)
            {
                cols = Physics2D.OverlapCircleAll(position , ranger , layerRival);
                hasRival = false;
                // With several active candidates, the last one in the overlap array becomes the
                // rival. If none is active, rival keeps its old value but hasRival is false.
                for (int i = 0; i < cols.Length; i++)
                {
                    if (cols[i].GetComponent<CharacterBase>() && cols[i].GetComponent<CharacterBase>().active)
                    {
                        hasRival = true;
                        rival = cols[i].gameObject;
                    }
                }
            }
            if(hasRival)
            {
                CallAttack();
                // After an attack the loop waits timeAttack (5 s). With no target it polls every
                // 0.5 s.
                yield return new WaitForSeconds(timeAttack);
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
            }
        }
    }
    private void HandleTrackEntryEventDelegate(TrackEntry trackEntry, Event e)
    {
        // Damage is triggered by this animation event, not by CallAttack, so the flight lines up
        // with the attack frame.
        if(e.Data.Name == eventAttack)
        {
            AttackRival();
        }
    }
    enum Side { left = 0, right = 1 }
    void Rotate(Side side) {
        float angle = 0;
        // Left faces away with a 180° y rotation, and right is the unrotated facing.
        if ((int) side == 0) {
            angle = 180;
        }
        transform.rotation = Quaternion.Euler(0, angle, 0);
    }
    void RotateTo(GameObject target) {
        RotateTo(target.transform.position);
    }
    void RotateTo(Vector3 pos)
    {
        // Faces right when the point lies to the right of the pet.
        Side side = (Side) (transform.position.x < pos.x ? 1 : 0);
        Rotate(side);
    }
    void CallAttack()
    {
        // Plays on track 1 so the idle loop on track 0 keeps running underneath.
        animationState.SetAnimation(1, stateAttack, false);
        var animationDuration = skeletonAnimation.Skeleton.Data.FindAnimation(stateAttack).duration;
        // Queued to start after the attack's full duration, fading track 1 out over 0.2 s.
        animationState.AddEmptyAnimation(1, 0.2f, animationDuration);

    }
    void AttackRival()
    {
        if(rival != null)
            StartCoroutine(AttackAction());
    }
    IEnumerator AttackAction()
    {
        isAttack = true;
        listRival.Clear();
        Vector3 end =  rival.GetComponent<CharacterBase>().GetBodyPosition() ;
        // The loop's control points are: pet, rival body, 1 unit above the body, and back to the
        // pet. The flight therefore ends where it began.
        Vector3[] pointsCurve = new Vector3[]{transform.position , end , end + new Vector3(0,1f,0) , transform.position };
        var listPos = Bezier.GetListPositionCurve(pointsCurve , 0.01f);
        if(hit == null)
        {
            // A single hit effect instance is created on first use and reused for later flights.
            hit = Instantiate(hitSource);
        }
        hit.SetActive(false);
        // Skips round(timeScale × 5) samples per frame: 5 at normal speed, 10 at double speed.
        for(int i =0 ; i < listPos.Count ; i += Mathf.RoundToInt(Time.timeScale * 5))
        {
            RotateTo(listPos[i]);
            transform.position = listPos[i];

            // Each curve sample checks a 0.2-radius circle. listRival stops the same enemy from
            // being hit twice on one pass.
            var col = Physics2D.OverlapCircle(listPos[i] , 0.2f  , layerRival);
            if(col && !listRival.Contains(col.gameObject) && col.GetComponent<CharacterBase>())
            {
                // Only the first contact of a flight places the effect and plays the sound while
                // the effect is inactive.
                if(!hit.activeSelf)
                {
                    hit.SetActive(true);
                    hit.transform.position = listPos[i] + new Vector3(0 , 0 , -1);
                    hit.GetComponent<EffectManager>().Off (1);
                    AudioManager.PlayStatic("PetArcherAttack");
                }
                listRival.Add(col.gameObject);
                // The master is passed as the attacker, so the hit counts as coming from the hero.
                col.GetComponent<CharacterBase>().Hit(damage, master);
            }
            yield return null;
        }
        // Clearing the flag lets Update resume following from the curve's end point.
        isAttack = false;
    }
}
