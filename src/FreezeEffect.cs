/*
 * Only holds a rangerObject reference, assignable in the Inspector, and has no behavior.
 */
using UnityEngine;

public class FreezeEffect : MonoBehaviour
{
    public GameObject rangerObject;
}
