// Stand-in for Unity UI (UnityEngine.UI): Graphic and Image keep their color and fill amount, which
// is what the screen shows; nothing is drawn. Also the namespaces UnityEngine.Events and
// UnityEngine.Advertisements, which src imports without using anything from them.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public class Image : Graphic
    {
        [SerializeField] float m_FillAmount = 1f;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine.Events
{
    internal class EventsNamespace { }
}

namespace UnityEngine.Advertisements
{
    internal class AdvertisementsNamespace { }
}
