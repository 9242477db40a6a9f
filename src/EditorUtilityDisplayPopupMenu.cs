using UnityEngine;

/// <summary>
/// This component has no behaviour and only empty lifecycle methods.
/// </summary>
public class EditorUtilityDisplayPopupMenu :MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
