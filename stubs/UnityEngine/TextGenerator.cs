// Stand-in for the Unity engine's TextGenerator: the layout of a UI Text. Lines are counted by a plain width
// estimate: each character (rich-text tags left out) is half the font size wide, and a paragraph wraps into as
// many lines as the rectangle's width needs unless the text may overflow sideways.
using System.Text.RegularExpressions;
using UnityEngine.UI;

namespace UnityEngine
{
    public sealed class TextGenerator
    {
        readonly Text text;

        internal TextGenerator(Text text)
        {
            this.text = text;
        }

        public int lineCount
        {
            get { return CountLines(text); }
        }

        internal static int CountLines(Text text)
        {
            var content = text.text;
            if (string.IsNullOrEmpty(content))
                return 0;
            if (text.supportRichText)
                content = Regex.Replace(content, "</?(b|i|size|color|material|quad)(=[^>]*)?>", "");
            var width = text.rectTransform.rect.width;
            var charWidth = text.fontSize * 0.5f;
            var lines = 0;
            foreach (var paragraph in content.Split('\n'))
            {
                if (text.horizontalOverflow == HorizontalWrapMode.Overflow || width <= 0 || charWidth <= 0)
                    lines++;
                else
                    lines += System.Math.Max(1, (int)System.Math.Ceiling(paragraph.Length * charWidth / width));
            }
            return lines;
        }
    }
}
