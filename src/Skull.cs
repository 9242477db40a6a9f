using System.Collections;
using UnityEngine;

/// <summary>
/// A skull that the skull enemy fires: it flies to its target point and bursts there, hitting
/// every fighter of layerArmy within its reach.
/// </summary>
public class Skull : MonoBehaviour
{
    [HideInInspector]
    public float damage;
    [HideInInspector]
    public LayerMask layerArmy;
    [SerializeField]
    private float speed = 3;
    [SerializeField]
    private float ranger = 0.5f;

    public void Fire(Vector3 positionTarget)
    {
        StopAllCoroutines();
        StartCoroutine(FireControl(positionTarget));
    }

    private IEnumerator FireControl(Vector3 positionTarget)
    {
        positionTarget.z = transform.position.z;
        while (transform.position != positionTarget)
        {
            transform.position = Vector3.MoveTowards(transform.position, positionTarget, speed * Time.deltaTime);
            yield return null;
        }
        Collider2D[] cols = Physics2D.OverlapCircleAll(transform.position, ranger, layerArmy);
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
