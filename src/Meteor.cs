/*
 * Drops a meteor after a delay along a falling arc onto a target point, then explodes there.
 * DropControl moves it each frame and then calls OnCollision. OnCollision damages each collider on
 * layerEnemy within one unit, shows an impact effect for 3 seconds, plays a sound and disables the
 * object. Subclasses may override OnCollision.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Meteor : MonoBehaviour
{
    [HideInInspector]
    public float damage;

    [SerializeField]
    protected GameObject effectCollsionSource = null;

    protected GameObject effectCollision = null;

    [HideInInspector]
    public LayerMask layerEnemy = 0;

    public void Fire(Vector3 positionAttack, float timeDelay)
    {
        StartCoroutine(DropControl(positionAttack, timeDelay));
    }

    private IEnumerator DropControl(Vector3 positionAttack, float timeDelay)
    {

        float timeScale = 2;
        float gravityScale = 2f;
        yield return new WaitForSeconds(timeDelay);

        float t = 0;
        float y0 = transform.position.y;
        float x0 = transform.position.x;
        // The fall follows y = y0 - 9.8t², and tTarget solves that for the target height. A drop
        // of 9.8 units gives tTarget 1, and since t grows at twice real time, the meteor lands in
        // half a second. A target above the start gives NaN and skips straight to the explosion.
        float tTarget = Mathf.Sqrt((y0 - positionAttack.y) / (gravityScale * 4.9f));
        float v0x = (positionAttack.x - transform.position.x) / (tTarget);

        while(t < tTarget)
        {
            float y = y0 - gravityScale * 4.9f * t * t; 
            Vector3 position = transform.position;
            position.y = y;
            position.x = x0 + v0x * t;
            position.z = positionAttack.y;
            MyLib.LookAt(gameObject, position, 90);
            transform.position = position;
            t += Time.deltaTime * timeScale;
            yield return null;
        }
        OnCollision();
    }

    public virtual void OnCollision()
    {
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 1, layerEnemy);
        for(int i = 0; i < cols.Length; i ++)
        {
            Vector3 position = cols[i].transform.position;
            position.z = transform.position.z;
            cols[i].GetComponent<CharacterBase>().Hit(damage);
        }

        effectCollision = MyLib.CreateObject(effectCollsionSource, effectCollision);
        effectCollision.transform.position = transform.position;
        effectCollision.GetComponent<EffectManager>().Off(3);
        AudioManager.PlayStatic("Meteor");
        gameObject.SetActive(false);
    }
}
