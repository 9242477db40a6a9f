/*
 * Flies a bullet from its current position through a middle point to an end point, one curve point
 * per frame, then deals area damage and shows an impact effect. Fire starts MoveControl, which
 * calls OnMoveComplete on arrival, shifts the object 1000 units back on z and disables it two
 * seconds later. The impact effect is instantiated on the first hit and reused after that.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletChase : MonoBehaviour
{
    public float damage;

    [SerializeField]
    private GameObject effectCollisionSource = null;

    private GameObject effectCollision = null;

    public LayerMask layerRival = 0;

    public void Fire(Vector3 positionMediate, Vector3 end)
    {
        float speed = 1.7f;
        StartCoroutine(MoveControl(positionMediate, end, speed));
    }

    private IEnumerator MoveControl(Vector3 positionMediate, Vector3 end, float speed)
    {
        Vector3[] positionFlags = new Vector3[3] {

            transform.position,
            positionMediate,
            end
        };
        // The step is speed times the deltaTime of the launch frame only, so it stays fixed for
        // the whole flight.
        List<Vector3> listPointMove = Bezier.GetListPositionCurve(positionFlags, speed * Time.deltaTime);
        for(int i = 0; i < listPointMove.Count; i++) {

            MyLib.LookAt(gameObject, listPointMove[i]);
            transform.position = listPointMove[i];
            yield return null;
        }

        OnMoveComplete(end);
        transform.position += new Vector3(0, 0, -1000);
        yield return new WaitForSeconds(2);
        gameObject.SetActive(false);

    }

    private void OnMoveComplete(Vector3 position)
    {
        // The overlap is centred on the last curve point, while the effect is placed at the end
        // argument.
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 0.25f, layerRival);
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].GetComponent<CharacterBase>())
            {
                cols[i].GetComponent<CharacterBase>().Hit(damage);
            }
        }

        if(effectCollision == null)
        {
            effectCollision = Instantiate(effectCollisionSource);
        }
        effectCollision.SetActive(true);
        effectCollision.transform.position = position + new Vector3(0, 0, -1);
        effectCollision.GetComponent<EffectManager>().Off(2);
        AudioManager.PlayStatic("SmallBomb");
        
    }
}
