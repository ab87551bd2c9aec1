using UnityEngine;
using UnityEngine.UI;

namespace DALVERO.Core.UI
{
    /// <summary>
    /// Sizes the text on its object for the screen: the font size it has at the reference screen height, scaled to
    /// the screen's height. A UIText with a TextScaler keeps the size from its style out.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class TextScaler : MonoBehaviour
    {
        public int referenceFontSize = 24;
        public float referenceScreenHeight = 1080f;

        void Awake()
        {
            GetComponent<Text>().fontSize = Mathf.RoundToInt(referenceFontSize * Screen.height / referenceScreenHeight);
        }
    }
}
