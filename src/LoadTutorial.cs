/*
 * Hides the assigned loading object when this component starts.
 */
using UnityEngine;

public class LoadTutorial : MonoBehaviour
{
    [SerializeField] private GameObject loading;

    void Start()
    {
        loading.SetActive(false);
    }
}
