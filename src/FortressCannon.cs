/*
 * Runs a cannon tower. Once its fortress is built, a coroutine loop picks a target in range by the
 * current targeting rule, fires a pooled shell from each barrel in turn, and waits timeAttack
 * before the next shot. Level-2 and level-3 upgrades each start a separate loop. One drops a ring
 * of rockets every ten seconds while enemies are near. The other fires a long-range rocket at the
 * enemy with the least distance left to its destination. SetFortress refills the barrel array from
 * the visible level body, and the base OnEnable calls it, so barrels exist before any shot.
 * HellFire shortens the attack wait and forces double-damage shells while it lasts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FortressCannon : FortressItem
{

    [SerializeField] private GameObject bulletSource;
    [SerializeField] private GameObject rocketSource;
    [SerializeField] private GameObject superRocketSource;
    [SerializeField] private GameObject bulletSuperSource;
    [SerializeField] private GameObject effectFireSource;

    /// <summary>
    /// Barrel points of the visible level body. Shells, rockets and muzzle flashes spawn at the
    /// entry chosen by IndexCannon.
    /// </summary>
    private GameObject[] cannon;

    List<GameObject> listBullet = new List<GameObject>();
    List<GameObject> listRocket = new List<GameObject>();
    List<GameObject> listSuperRocket = new List<GameObject>();
    List<GameObject> listBulletSuper = new List<GameObject>();
    List<GameObject> listEffectFire = new List<GameObject>();

    private int indexCannon;
    /// <summary>
    /// Only ever raised by one, so the equality check is enough to wrap it. With two barrels the
    /// shots go 0, 1, 0, 1.
    /// </summary>
    private int IndexCannon { get { return indexCannon; } set { indexCannon = value; if (indexCannon == cannon.Length) indexCannon = 0; } }

    GameObject rival;
    /// <summary>
    /// Counts normal shots since the last super shell. It only rises when countLevelFortress is
    /// above 2, so below that level super shells come only from hell fire.
    /// </summary>
    int countSuperCannon = 0;

    /// <summary>
    /// Toggles between 0 and 1 so consecutive shots play alternating rotate clips.
    /// </summary>
    private int indexAnimation;

    public override void Start()
    {
        base.Start();
    }

    public override void OnEnable()
    {
        base.OnEnable();

    }

    public override void OnBuildFortress()
    {
        base.OnBuildFortress();
        // Targeting starts only once the tower is placed, not when it is enabled.
        DefenseAction();
    }

    private void DefenseAction()
    {
        StartCoroutine(ActionControl());
    }

    public override IEnumerator WaitCreateRanger()
    {
        yield return base.WaitCreateRanger();
        float damage = DataFortress.GetInfo(typeFortress).damage;
        // Runs after the base coroutine has set damage to the plain default, so this overwrites it
        // with the star-boosted value when the saved tower level is above 0.
        this.damage = countLevelFortress > 0 ? damage * InfoUpgradeTowerCannon.xDamage : damage;
    }

    public override void OnChangeTypeCheckTarget()
    {
        base.OnChangeTypeCheckTarget();
        // Dropping the current target makes the next loop pass choose again under the new rule.
        // The setter calls this before storing the rule, but the choice happens later in the loop,
        // so the new rule applies.
        rival = null;
    }

    IEnumerator ActionControl()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            // The physics query uses a circle, but every candidate is then checked with the
            // elliptical InRanger. Colliders in the circle's top and bottom edges are therefore
            // skipped.
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, Ranger, layerRival);
            float countTime = 0;
            // A new target is only sought when none is held. A held target is kept until it dies
            // or leaves range, whatever the rule prefers.
            if (rival == null && cols != null && cols.Length > 0)
            {
                if (typeChooseTarget == TypeChooseTarget.Nearest)
                {
                    // Seeded at 100, so only candidates closer than 100 units can be chosen.
                    float distance = 100;
                    for (int i = 0; i < cols.Length; i++)
                    {
                        if (GetDistance(cols[i].gameObject, gameObject) < distance && InRanger(cols[i].transform, 0))
                        {
                            rival = cols[i].gameObject;
                            distance = GetDistance(rival, gameObject);
                        }
                    }
                }
                else if (typeChooseTarget == TypeChooseTarget.Weakest)
                {
                    float minHp = float.MaxValue;
                    for (int i = 0; i < cols.Length; i++)
                    {
                        if (cols[i].GetComponent<CharacterBase>().Hp < minHp && InRanger(cols[i].gameObject.transform, 0))
                        {
                            rival = cols[i].gameObject;
                            minHp = cols[i].GetComponent<CharacterBase>().Hp;
                        }
                    }
                }
                else if (typeChooseTarget == TypeChooseTarget.Strongest)
                {
                    // Starting at -1 lets any candidate with Hp of zero or more win the first
                    // comparison.
                    float maxHp = -1;
                    for (int i = 0; i < cols.Length; i++)
                    {
                        if (cols[i].GetComponent<CharacterBase>().Hp > maxHp && InRanger(cols[i].gameObject.transform, 0))
                        {
                            rival = cols[i].gameObject;
                            maxHp = cols[i].GetComponent<CharacterBase>().Hp;
                        }
                    }
                }
            }

            // Both a fresh and a held target must be active and inside the ellipse to be fired at.
            // Otherwise it is dropped in the else branch.
            if (rival != null && rival.GetComponent<CharacterBase>().active && InRanger(rival.gameObject.transform, 0))
            {

                AttackRival(rival);

                // Time is summed frame by frame and timeAttack is reread every frame, so a hell
                // fire starting mid-wait shortens the remaining wait at once.
                while (countTime < timeAttack)
                {
                    countTime += Time.deltaTime;
                    yield return null;
                }
            }
            else
            {
                rival = null;
                // An idle pause of 0.6 to 1.0 seconds between target searches when nothing can be
                // fired at.
                yield return new WaitForSeconds(Random.Range(0.1f, 0.5f) + 0.5f);
            }

        }

    }

    private float GetDistance(GameObject g1, GameObject g2)
    {
        Vector3 pos1 = g1.transform.position;
        Vector3 pos2 = g2.transform.position;
        // Copying z makes the distance purely planar in x and y.
        pos1.z = pos2.z;
        return Vector3.Distance(pos1, pos2);
    }


    private void AttackRival(GameObject rival)
    {
        if (rival != null)
        {
            AudioManager.PlayStatic("FireCannon");

            Rotate(bodyFortress.GetComponent<BodyCannon>().body);
            GameObject BulletCannon = null;
            // Super shell with double damage. Suppose countTimeSuperBullet is 3 at tower level 3.
            // The counter reads 1, 2, 3 after shots one to three, and shot four is super. It then
            // resets to 0 and immediately rises to 1, so every third shot after that is super
            // (shots 7, 10 and so on).
            if (countSuperCannon == InfoUpgradeTowerCannon.countTimeSuperBullet || isHellFire)
            {

                BulletCannon = MyLib.PullingObject(listBulletSuper, bulletSuperSource, true);
                BulletCannon.transform.position = cannon[IndexCannon].transform.position;
                BulletCannon.GetComponent<BulletBasicCannon>().damage = damage * 2;
                countSuperCannon = 0;
            }
            else
            {
                BulletCannon = MyLib.PullingObject(listBullet, bulletSource, true);
                BulletCannon.transform.position = cannon[IndexCannon].transform.position;
                BulletCannon.GetComponent<BulletBasicCannon>().damage = damage;
            }

            if (countLevelFortress > 2)
                countSuperCannon += 1;
            // The flash uses the same barrel as the shell because IndexCannon only advances
            // afterwards.
            GameObject effectFire = MyLib.PullingObject(listEffectFire, effectFireSource, true);
            effectFire.transform.position = cannon[IndexCannon].transform.position;
            effectFire.GetComponent<EffectManager>().Off(0.5f);
            IndexCannon += 1;

            BulletCannon.GetComponent<BulletBasicCannon>().rival = rival.GetComponent<CharacterBase>();

            float ratioAngle = 7f;
            // The aim point is shifted 0.2 units along x, to one side or the other depending on
            // whether the enemy body is turned on its y axis.
            int sign = 1;
            if (rival.GetComponent<EnemyBase>().body.transform.localEulerAngles.y != 0)
                sign = -1;
            // The shell's ranger is boosted only when the saved tower level is above 1.
            BulletCannon.GetComponent<BulletBasicCannon>().rangerBullet = countLevelFortress > 1 ? DataBalance.rangerBulletCannon * InfoUpgradeTowerCannon.xRangerBullet : DataBalance.rangerBulletCannon;
            BulletCannon.GetComponent<BulletBasicCannon>().Fire(rival.GetComponent<CharacterBase>().GetBodyPosition() + new Vector3(0.2f * sign, 0, 0), ratioAngle, 1f);
        }
    }

    private void Rotate(GameObject body)
    {
        // Plays "TowerCannonRotate0" or "TowerCannonRotate1" from its start on layer 0.
        body.GetComponent<Animator>().Play("TowerCannonRotate" + indexAnimation, 0, 0);
        indexAnimation = 1 - indexAnimation;
    }

    public override void UpgradeLevel1()
    {
        base.UpgradeLevel1();
        DataFortress.Info info = DataFortress.GetInfo(typeFortress);
        // countLevel1 starts at 1 and the base call has already raised it, so the first upgrade
        // reads xDamage[0]; the star damage bonus of WaitCreateRanger stays.
        damage = (countLevelFortress > 0 ? info.damage * InfoUpgradeTowerCannon.xDamage : info.damage) * InfoUpgradeTowerCannonInGame.xDamage[countLevel1 - 2];
    }
    public override void UpgradeLevel2()
    {
        base.UpgradeLevel2();
        // Repeated level-2 upgrades restart the loop, so only one volley loop runs. The base call
        // has already raised countLevel2, so the first upgrade reads damageExtra[0].
        if (supperCannonControl != null)
            StopCoroutine(supperCannonControl);
        supperCannonControl = StartCoroutine(SupperCannonControl());
    }

    Coroutine supperCannonControl;
    private IEnumerator SupperCannonControl()
    {
        while (true)
        {
            bool hasEnemy = false;
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, Ranger, layerRival);
            // This position overload adds no body size, so only an enemy centre inside the ellipse
            // counts.
            for (int i = 0; i < cols.Length; i++)
            {
                if (InRanger(cols[i].transform.position, 0))
                {
                    hasEnemy = true;
                    break;
                }
            }

            if (hasEnemy)
            {
                // Ten rockets at 36-degree steps on an ellipse around the slot, 1.5 units wide and
                // 1.05 tall, spawned 10 units above their landing point, with the y offset copied
                // into z. For i = 90, x is 0 and y is 1.05, so the rocket spawns at +(0, 11.05,
                // 1.05) and Fire receives the slot's y plus 1.05.
                for (int i = 0; i < 360; i += 36)
                {
                    float angle = (i * Mathf.PI) / 180;
                    float radius = 1.5f;
                    var x = radius * Mathf.Cos(angle);
                    var y = radius * Mathf.Sin(angle) * 0.7f;
                    Vector3 position = fortressManager.transform.position + new Vector3(x, y + 10, y);
                    GameObject superRocket = MyLib.PullingObject(listSuperRocket, superRocketSource, true);
                    superRocket.transform.position = position;
                    superRocket.GetComponent<BulletSuperSocket>().layerEnemy = layerRival;
                    superRocket.GetComponent<BulletSuperSocket>().damage = InfoUpgradeTowerCannonInGame.damageExtra[countLevel2 - 1];
                    superRocket.GetComponent<BulletSuperSocket>().Fire(position.y - 10);

                }
                // After a volley the loop rests 10 seconds. With no enemy in range it checks again
                // next frame.
                yield return new WaitForSeconds(10);
            }
            yield return null;
        }
    }

    public override void UpgradeLevel3()
    {
        base.UpgradeLevel3();
        if (rocketCannonControl != null)
            StopCoroutine(rocketCannonControl);
        rocketCannonControl = StartCoroutine(RocketCannonControl());
    }

    Coroutine rocketCannonControl;

    private IEnumerator RocketCannonControl()
    {
        while (true)
        {
            // A fixed 50-unit radius is used instead of Ranger, and no ellipse check is made. The
            // chosen enemy is the one with the least distance left to its destination.
            Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 50, layerRival);
            GameObject rival = null;
            if (cols != null && cols.Length > 0)
            {
                rival = cols[0].gameObject;
                float distance = GetDistanceToDestination(cols[0].GetComponent<CharacterMove>());
                for (int i = 1; i < cols.Length; i++)
                {
                    if (GetDistanceToDestination(cols[i].GetComponent<CharacterMove>()) < distance)
                    {
                        rival = cols[i].gameObject;
                        distance = GetDistanceToDestination(cols[i].GetComponent<CharacterMove>());
                    }
                }
            }

            if (rival != null && rival.GetComponent<CharacterBase>().active)
            {
                yield return new WaitForSeconds(Random.Range(0f, 0.5f));
                
                GameObject bullet = MyLib.PullingObject(listRocket, rocketSource, true);
                bullet.transform.position = cannon[IndexCannon].transform.position;
                // The base call has raised countLevel3 before this loop starts, so the first
                // upgrade reads damageSupper[0].
                bullet.GetComponent<BulletBasicCannon>().damage = InfoUpgradeTowerCannonInGame.damageSupper[countLevel3 - 1];
                bullet.GetComponent<BulletBasicCannon>().rival = rival.GetComponent<CharacterBase>();
                float ratioAngle = 3f;

                bullet.GetComponent<BulletBasicCannon>().rangerBullet = 1;
                bullet.GetComponent<BulletBasicCannon>().Fire(rival.transform.position, ratioAngle, 1f);
                AudioManager.PlayStatic("FireCannon");

                // With the 1-second wait below, rockets are at least 11 seconds apart. With no
                // target the loop polls once per second.
                yield return new WaitForSeconds(10);
            }
            yield return new WaitForSeconds(1);
        }
    }

    private float GetDistanceToDestination(CharacterMove enemyMove)
    {
        return enemyMove.GetDistanceToDestination();
    }

    private bool InBound(Vector3 position)
    {
        return position.x > -6 && position.x < 6 && position.y > -5 && position.y < 5;
    }

    public override void SetFortress(int level)
    {
        base.SetFortress(level);
        // Called after the base so bodyFortress already points at the newly shown level body.
        cannon = bodyFortress.GetComponent<BodyCannon>().cannon;
    }

    public override void HellFire(float timeHellFire)
    {
        base.HellFire(timeHellFire);
        StartCoroutine(HellFireControl());
    }

    private IEnumerator HellFireControl()
    {
        // The base HellFire sets isHellFire before its first yield, so the wait here does not pass
        // at once. The interval stays a tenth until hell fire ends and is then restored.
        timeAttack /= 10;
        yield return new WaitUntil(() => !isHellFire);
        timeAttack *= 10;
    }

}
