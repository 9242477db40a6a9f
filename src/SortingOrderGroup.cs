/*
 * Sets sortingOrder on every Renderer in this object's hierarchy to one value. That is the
 * inspector value at Start, then any later value assigned through OrderLayer.
 */
using UnityEngine;

public class SortingOrderGroup : MonoBehaviour
{
    public int orderLayer;

    public int OrderLayer
    {
        get
        {
            return orderLayer;
        }

        set
        {
            orderLayer = value;
            SetLayer(transform, value);
        }
    }
    void Start ()
    {
        OrderLayer = orderLayer;
    }

    /// <summary>
    /// Walks all descendants depth-first. Children added later keep their own order until
    /// OrderLayer is set again.
    /// </summary>
    private void SetLayer(Transform target, int orderLayer)
    {
        if (target.GetComponent<Renderer>())
        {
            target.GetComponent<Renderer>().sortingOrder = orderLayer;
        }

        for (int i = 0; i < target.transform.childCount; i++)
        {
            SetLayer(target.transform.GetChild(i), orderLayer);
        }
    }
}
