using System.Collections;
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// Ice bullet that slows enemies on its way and stuns them when it breaks
/// </summary>
public class Icyball : MonoBehaviour
{
    public float damage;                // Damage
    [SerializeField]
    private float speedMove = 1f;       // Speed move
    public LayerMask layerRival = 0;    // Layers that are detected
    public float timeStun = 2f;         // Time stun
    public float timeSlow = 5f;         // Time slow
    private float ranger = 1f;          // Ranger attack
    private Coroutine attackControl;    // Attack control
    [SerializeField]
    private GameObject effectBrokenSource;  // The effect when it bust
    private GameObject effectBroken;        // The effect when it bust
    private List<GameObject> listRival = new List<GameObject>();    // Contain enemies when it explode

    #region Fly
    /// <summary>
    /// Call launching bullets
    /// </summary>
    public void Fire(Vector3 position)
    {
        // Enemies hit in flight are remembered per shot; clearing lets a reused ball hit and slow
        // them again.
        listRival.Clear();
        StartCoroutine(MoveControl(position));
        attackControl = StartCoroutine(AttackControl());
    }

    /// <summary>
    /// Attack control
    /// </summary>
    /// <returns></returns>
    IEnumerator AttackControl()
    {
        // Scans every 0.1 s while flying; only Broken stops it.
        while (true)
        {
            CheckAttack(false);
            yield return new WaitForSeconds(.1f);
        }
    }

    /// <summary>
    /// Move to find
    /// </summary>
    /// <param name="position"></param>
    /// <returns></returns>
    IEnumerator MoveControl(Vector3 position)
    {
        // The target's z is set to its y, and the loop ends only when the ball reaches that
        // adjusted point.
        position.z = position.y;

        // MoveTowards never passes the target, so the ball arrives and the loop ends.
        while (transform.position != position)
        {
            transform.position = Vector3.MoveTowards(transform.position, position, speedMove * Time.deltaTime);
            yield return null;
        }

        Broken();
    }
    #endregion

    #region Process when the bullet is broken
    /// <summary>
    /// Call effects and determine enemies around
    /// </summary>
    void Broken()
    {
        effectBroken = MyLib.CreateObject(effectBrokenSource, effectBroken);
        effectBroken.transform.position = transform.position;
        // Stopped before the breaking pass so no flight scan runs after arrival.
        StopCoroutine(attackControl);
        CheckAttack(true);
        AudioManager.PlayStatic("IceBreak");
        // Stays active until TurnOff three seconds later; it is only moved 1000 units along z.
        transform.position += new Vector3(0, 0, -1000);
        Invoke("TurnOff", 3f);
    }

    /// <summary>
    /// Turn off the object
    /// </summary>
    void TurnOff()
    {
        gameObject.SetActive(false);
        effectBroken.SetActive(false);
    }
    #endregion

    #region Process check and attack
    /// <summary>
    /// Check and attack target
    /// </summary>
    /// <param name="isBroken"></param>
    void CheckAttack(bool isBroken)
    {
        Collider2D[] rivals = Physics2D.OverlapCircleAll(transform.position, ranger, layerRival);

        for (int i = 0; i < rivals.Length; i++)
        {
            if (MyLib.InRanger(transform.position, rivals[i].transform.position, ranger, 0.7f))
            {
                CharacterBase _charactertBase = rivals[i].GetComponent<CharacterBase>();

                if (_charactertBase)
                {
                    // In flight each enemy is damaged and slowed once per shot; the breaking pass
                    // ignores the list and damages everyone in range again.
                    if (!isBroken)
                    {
                        if (listRival.Contains(rivals[i].gameObject))
                        {
                            continue;
                        }

                        listRival.Add(rivals[i].gameObject);
                    }

                    _charactertBase.Hit(damage);

                    // Enemies already stunned keep their current stun.
                    if (!_charactertBase.IsStun && isBroken)
                    {
                        _charactertBase.Stun(timeStun);
                    }

                    if (!isBroken)
                    {
                        _charactertBase.Slow(timeSlow);
                    }
                }
            }
        }
    }
    #endregion
}
