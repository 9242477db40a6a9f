using UnityEngine;

/// <summary>
/// A tower of the build popup on an empty slot; it builds the tower of its tower-bar button, at the
/// same price and under the same lock.
/// </summary>
public class AdditionFortressPopup : MonoBehaviour
{
    public AdditionFortressManager additionFortressManager;
    [SerializeField]
    private TextMesh textCost;
    [SerializeField]
    private GameObject lockObject;

    private bool active = true;

    public bool Active
    {
        get
        {
            return active;
        }
        set
        {
            active = value;
            GetComponent<Collider2D>().enabled = value;
            lockObject.SetActive(!value);
        }
    }

    private void Start()
    {
        textCost.text = string.Empty + additionFortressManager.Cost;
    }
}
