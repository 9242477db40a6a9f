using System.Collections;
using UnityEngine;

/// <summary>
/// A bat that the bat enemy throws: it flies after its rival (to where it was last, once the rival
/// is down) and bites what of the rival's side is there.
/// </summary>
public class Bat : MonoBehaviour
{
    [HideInInspector]
    public float damage;
    [SerializeField]
    private float speed = 4;

    public void AttackRival(GameObject rival, LayerMask layerRival)
    {
        StopAllCoroutines();
        StartCoroutine(FlyControl(rival, layerRival));
    }

    private IEnumerator FlyControl(GameObject rival, LayerMask layerRival)
    {
        Vector3 target = rival ? rival.transform.position : transform.position;
        while (true)
        {
            if (rival && rival.activeInHierarchy && rival.GetComponent<CharacterBase>().active)
            {
                target = rival.GetComponent<CharacterBase>().GetBodyPosition();
            }
            target.z = transform.position.z;
            if (transform.position == target)
            {
                break;
            }
            MyLib.LookAt(gameObject, target);
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
            yield return null;
        }
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, 0.3f, layerRival);
        for (int i = 0; i < cols.Length; i++)
        {
            if (cols[i].GetComponent<CharacterBase>() && cols[i].GetComponent<CharacterBase>().active)
            {
                cols[i].GetComponent<CharacterBase>().Hit(damage);
            }
        }
        gameObject.SetActive(false);
    }
}
