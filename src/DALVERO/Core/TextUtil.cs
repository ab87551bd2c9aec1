using UnityEngine;

namespace DALVERO.Core
{
    public static class TextUtil
    {
        /// <summary>
        /// Wraps the text in a rich-text colour tag, e.g. "&lt;color=#FF4040FF&gt;text&lt;/color&gt;".
        /// </summary>
        public static string ColorizeRichText(string text_, Color color_)
        {
            Color32 c = color_;
            return "<color=#" + c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2") + c.a.ToString("X2") + ">" + text_ + "</color>";
        }
    }
}
