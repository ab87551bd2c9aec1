// Stand-in for the Unity engine's UI CanvasScaler: the scale of a root canvas. Scaling with the screen size, the
// scale goes from the screen's width against the reference width to its height against the reference height as
// the match goes from 0 to 1 (in powers of two, as in Unity); at a constant pixel size it is 1.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1
        }

        [SerializeField]
        ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField]
        Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField]
        float m_MatchWidthOrHeight;
        [SerializeField]
        float m_ReferencePixelsPerUnit = 100;

        public ScaleMode uiScaleMode
        {
            get { return m_UiScaleMode; }
            set { m_UiScaleMode = value; }
        }

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set { m_ReferenceResolution = value; }
        }

        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set { m_MatchWidthOrHeight = value; }
        }

        /// <summary>Sprite pixels a UI unit; kept, as nothing is drawn here.</summary>
        public float referencePixelsPerUnit
        {
            get { return m_ReferencePixelsPerUnit; }
            set { m_ReferencePixelsPerUnit = value; }
        }

        internal float ScaleFactor
        {
            get
            {
                if (m_UiScaleMode != ScaleMode.ScaleWithScreenSize || m_ReferenceResolution.x <= 0 ||
                    m_ReferenceResolution.y <= 0 || Screen.width <= 0 || Screen.height <= 0)
                    return 1f;
                var logWidth = Math.Log(Screen.width / m_ReferenceResolution.x, 2);
                var logHeight = Math.Log(Screen.height / m_ReferenceResolution.y, 2);
                return (float)Math.Pow(2, logWidth + (logHeight - logWidth) * m_MatchWidthOrHeight);
            }
        }
    }
}
