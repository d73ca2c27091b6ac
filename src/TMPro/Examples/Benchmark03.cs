/*
 * Spawns NumberOfNPC text objects at the origin, each a yellow "@" at size 96. When SpawnType is 0
 * they are built with TextMeshPro; any other value builds them with legacy TextMesh using TheFont.
 */
using UnityEngine;


namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType;

        public int NumberOfNPC = 12;
        public Font TheFont;

        void Awake() { }

        void Start()
        {
            // Every object gets the same position, so they overlap exactly; none are parented or
            // kept in a list.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                if (SpawnType == 0)
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMeshPro floatingText = go.AddComponent<TextMeshPro>();
                    floatingText.alignment = TextAlignmentOptions.Center;
                    floatingText.fontSize = 96;
                    floatingText.text = "@";
                    floatingText.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0, 0, 0);

                    TextMesh text = go.AddComponent<TextMesh>();
                    // TextMesh draws with the renderer's material, so it is set to the font's
                    // material for the glyphs to show; TheFont must be assigned for this branch.
                    text.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    text.font = TheFont;
                    text.anchor = TextAnchor.MiddleCenter;
                    text.fontSize = 96;
                    text.color = new Color32(255, 255, 0, 255);
                    text.text = "@";
                }
            }
        }
    }
}
