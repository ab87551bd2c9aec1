// Stand-in for the Unity engine's UI Text: a text on screen, with its font settings. Its height and line count are
// a plain estimate (see TextGenerator). The host's "show" command prints those shown now.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        string m_Text = "";
        [SerializeField]
        Font m_Font;
        [SerializeField]
        int m_FontSize = 14;
        [SerializeField]
        FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField]
        TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField]
        float m_LineSpacing = 1f;
        [SerializeField]
        bool m_RichText = true;
        [SerializeField]
        HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField]
        VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

        TextGenerator generator;

        /// <summary>The text shown; null reads back as empty.</summary>
        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }

        public Font font
        {
            get { return m_Font; }
            set { m_Font = value; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { m_FontStyle = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public float lineSpacing
        {
            get { return m_LineSpacing; }
            set { m_LineSpacing = value; }
        }

        public bool supportRichText
        {
            get { return m_RichText; }
            set { m_RichText = value; }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get { return m_HorizontalOverflow; }
            set { m_HorizontalOverflow = value; }
        }

        public VerticalWrapMode verticalOverflow
        {
            get { return m_VerticalOverflow; }
            set { m_VerticalOverflow = value; }
        }

        /// <summary>The layout of the text as it is now.</summary>
        public TextGenerator cachedTextGenerator
        {
            get { return generator ?? (generator = new TextGenerator(this)); }
        }

        /// <summary>The height the text needs in its rectangle's width: its lines at the font size and spacing.</summary>
        public float preferredHeight
        {
            get { return TextGenerator.CountLines(this) * fontSize * lineSpacing; }
        }
    }
}
