/*
 * Turns on the star effect object when OnEffect is called.
 */
using UnityEngine;

public class StarEvent : MonoBehaviour
{
    [SerializeField]
    private GameObject starEffect;

    void OnEffect()
    {
        starEffect.SetActive(true);
    }
}
