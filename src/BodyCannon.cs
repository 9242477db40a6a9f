/*
 * Holds inspector references to one body object and its cannon objects.
 */
using UnityEngine;

public class BodyCannon : MonoBehaviour
{
    public GameObject body;
    public GameObject[] cannon;
}
