/*
 * Spawns NumberOfNPC centred yellow "@" labels of size 96 at the origin. They are TextMeshPro
 * objects when SpawnType is 0 and TextMesh objects using TheFont otherwise.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        /// <summary>
        /// 0 selects TextMeshPro, and any other value selects TextMesh.
        /// </summary>
        public int SpawnType;
        public int NumberOfNPC = 12;

        public Font TheFont;

        private void Awake()
        {
        }


        // Use this for initialization
        private void Start()
        {
            for (int i = 0; i < NumberOfNPC; i++)
            {
                // Spawn CS
                if (SpawnType == 0)
                {
                    // Each label is a new root object at the same point, so all of them overlap.
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro textMeshPro = go.AddComponent<TextMeshPro>();
                    textMeshPro.alignment = TextAlignmentOptions.Center;
                    textMeshPro.fontSize = 96;
                    textMeshPro.text = "@";
                    textMeshPro.color = new Color32(255, 255, 0, 255);

                }
                // Spawn JS
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // A TextMesh draws through its renderer, so that renderer needs the font's
                    // material for the font's glyphs to show.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }
        }
    }
}
