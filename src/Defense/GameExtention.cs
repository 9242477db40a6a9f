/*
 * Extension helpers for GameObject: placing it with z set equal to y, building a layer mask that
 * holds only its own layer, and switching it on or off.
 */
using UnityEngine;
namespace Defense
{
    public static class GameExtention
    {
        public static void SetPosition(this GameObject g, Vector2 position)
        {
            g.transform.position = new Vector3(position.x, position.y, position.y);
        }
        public static LayerMask GetLayerMask(this GameObject g)
        {
            return LayerMask.GetMask(new string[] { LayerMask.LayerToName(g.layer) });
        }
        /// <summary>
        /// To turn the object off, this defers to a BoardManager when one is present instead of
        /// deactivating the object directly.
        /// </summary>
        public static void SetOff(this GameObject g, bool active)
        {
            if (active)
            {
                g.SetActive(active);
            }
            else if (g.GetComponent<BoardManager>())
            {
                g.GetComponent<BoardManager>().TurnOff();
            }
            else
            {
                g.SetActive(false);
            }
        }
    }
}
