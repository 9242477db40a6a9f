// Stand-in for the smaller parts of the Unity engine that src uses: TextMesh and Font (text kept, not
// drawn), ParticleSystem (a timed emitter that says whether it is still alive), TrailRenderer, Gizmos
// and GUILayout (draw nothing), QualitySettings, SystemInfo (fixed values of a mid-range device) and
// SystemLanguage.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum SystemLanguage { English = 10 }

    public class Font : Object
    {
        public Material material;
    }

    public class TextMesh : Component
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] int m_FontSize;
        [SerializeField] TextAnchor m_Anchor;
        [SerializeField] Font m_Font;

        public string text { get { return m_Text; } set { m_Text = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
        public TextAnchor anchor { get { return m_Anchor; } set { m_Anchor = value; } }
        public Font font { get { return m_Font; } set { m_Font = value; } }
    }

    // Emits for duration seconds (forever when loop) and stays alive until its last particle's
    // startLifetime has run out. Plays on activation; Simulate advances it by hand and pauses it.
    // A placeholder effect defaults to a one-second burst.
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool loop;
        public float startLifetime = 1f;
        public bool playOnAwake = true;
        bool started, playing;
        float since, elapsed;

        float Elapsed { get { return playing ? elapsed + Time.time - since : elapsed; } }

        void OnEnable()
        {
            if (!playOnAwake) return;
            started = playing = true;
            elapsed = 0f;
            since = Time.time;
        }
        void OnDisable() { started = playing = false; }

        public void Simulate(float t, bool withChildren, bool restart)
        {
            elapsed = (restart ? 0f : Elapsed) + t;
            started = true;
            playing = false;
            if (withChildren)
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                    if (child != this) child.Simulate(t, false, restart);
        }

        public bool IsAlive(bool withChildren)
        {
            if (started && (loop || Elapsed < duration + startLifetime)) return true;
            if (withChildren)
                foreach (ParticleSystem child in GetComponentsInChildren<ParticleSystem>())
                    if (child != this && child.IsAlive(false)) return true;
            return false;
        }
    }

    public class TrailRenderer : Renderer
    {
        public void Clear() { }
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static bool Button(string text, params GUILayoutOption[] options) { return false; }
        public static string TextField(string text, params GUILayoutOption[] options) { return text; }
        public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return password; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
        public static void SetQualityLevel(int index) { }
    }

    public static class SystemInfo
    {
        public static int graphicsMemorySize { get { return 1024; } }
        public static int systemMemorySize { get { return 3072; } }
        public static bool supportsImageEffects { get { return true; } }
    }
}
