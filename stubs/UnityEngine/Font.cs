// Stand-in for the Unity engine's Font and the text layout settings of a UI Text: a font asset (nothing is drawn
// with it here), the emphasis, the anchor of the text in its rectangle and what happens to text that overflows it.
namespace UnityEngine
{
    public class Font : Object
    {
    }

    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldAndItalic = 3
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        LowerLeft = 6
    }

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }
}
