/*
 * Exposes a character's body transform and skeleton object, looked up from sibling components on
 * every read.
 */
using UnityEngine;

public class ObjectCharacter : MonoBehaviour
{
    public Transform body => GetComponent<CharacterMove>().body.transform;
    public GameObject skeleton => GetComponent<CharacterBase>().skeletonAnimation.gameObject;
    public GameObject chickenSource, ropeObjSource, weakenObjSource;
}
