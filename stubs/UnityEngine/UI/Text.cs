// Stand-in for the Unity engine's UI Text: a text on screen. The host's "show" command prints those shown now.
namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        [field: SerializeField]
        public string text { get; set; }
    }
}
