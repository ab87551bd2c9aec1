/*
 * A Text component that formats every assigned string through LocalizedStringEntry.FormatString
 * and fills itself from localized string entries. It also copies a UIFontStyle's font, size,
 * emphasis, color, material, shadow and outline onto itself and its Shadow and Outline components.
 * Awake keeps the serialized style as the default that ResetStyle restores, applies it, and loads
 * the text from localizedString when that reference is valid. ParseStyle separately rewrites
 * <style=name>...</style> markup into Unity rich-text size, color, bold and italic tags, loading
 * each named style with Resources.Load.
 */
namespace DALVERO.Core.UI {
    using System.Collections.Generic;

    using UnityEngine;
    using UnityEngine.UI;

    using DALVERO.SharedCore;
    using DALVERO.SharedCore.Attributes;

    /// <summary>
    /// UIText
    /// This is what should be used for any text that has no notion of language. 
    /// UIText uses the UIFontStyle system to format and apply styles for the text. 
    /// This object will automatically pull in the current language the game is set to and localized. 
    /// If you a LocalizedStringEntry you also give the text to SetLocalizedText and that will be used instead.
    /// </summary>
    [ExecuteInEditMode]
    public class UIText : Text, IColor
    {
        /// <summary>
        /// Tag lengths feed the replacement arithmetic in ParseStyle: 7 characters for the start
        /// prefix and 8 for the end tag.
        /// </summary>
        private const string startTag = "<style=";
        private const string endTag = "</style>";

        /// <summary>
        /// One matched style tag pair; endTagIdx is set only once its closing tag is found.
        /// </summary>
        public class StyleInfo
        {
            public string styleName;
            public int startTagIdx;
            public int endTagIdx;

            public StyleInfo(string styleName, int startTagIdx)
            {
                this.styleName = styleName;
                this.startTagIdx = startTagIdx;
            }
        }

        /// <summary>
        /// One edit on the ParseStyle input: length characters at idx are replaced by str.
        /// </summary>
        public class StringReplacement
        {
            public int idx;
            public int length;
            public string str;
        }


        /// <summary>
        /// The serialized style captured in Awake when styles are in use; ResetStyle restores it.
        /// </summary>
        private UIFontStyle defaultFontStyle;

        [SerializeField]
        public UIFontStyle customFontStyle;
        [SerializeField]
        public Shadow shadow;
        [SerializeField]
        public Outline outline;
        [SerializeField]
        public bool useStyle = true;
        /// <summary>
        /// Holds the last string set through SetLocalizedText or SetPreLocalizedText.
        /// </summary>
        [SerializeField]
        public string styleText;

        [RequireType(typeof(LocalizedStringEntry))]
        [SerializeField]
        public ManagedEntryRef localizedString = default(ManagedEntryRef);

        /// <summary>
        /// Passed to FormatString on each assignment to text.
        /// </summary>
        [SerializeField]
        private LocalizedStringEntry.TextFormatOverride textFormatOverride = LocalizedStringEntry.TextFormatOverride.None;

        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Assigning text always formats the value for the current language; code that must skip
        /// this formatting writes base.text directly.
        /// </summary>
        public override string text
        {
            get
            {
                return base.text;
            }
            set
            {
                base.text = LocalizedStringEntry.FormatString(value, textFormatOverride, LocalizedStringEntry.CurrentLanguage);
            }
        }

        /// <summary>
        /// With a valid localizedString, formats its entry with args_ and stores the result in text
        /// and styleText; if the entry cannot be resolved, it logs and leaves the text as is.
        /// Without one, the args are joined with no separator ("Lv " and "5" give "Lv 5") and
        /// written to base.text unformatted, with styleText untouched. No args give an empty text.
        /// </summary>
        public void SetLocalizedText(params string[] args_)
        {
            if (localizedString.IsValid)
            {
                LocalizedStringEntry localizedString_ = localizedString.As<LocalizedStringEntry>();
                if (localizedString_ == null)
                {
                    if (logger.IsErrorEnabled)
                    {
                        logger.Error("SetLocalizedText(): resolving ManagedEntryRef to LocalizedStringEntry failed, no such entry found: " + localizedString);
                    }

                    return;
                }

                text = localizedString_.GetLocalizedParamString(args_);
                // Reads back through the getter, so styleText holds the already formatted string.
                styleText = text;
            }
            else
            {
                string output = string.Empty;
                foreach (var s in args_)
                {
                    output += s;
                }
                base.text = output;
            }
        }

        /// <summary>
        /// Stores the entry as the new localizedString, so later argument-free calls reuse it, then
        /// sets the text; a null entry changes nothing.
        /// </summary>
        public void SetLocalizedText(LocalizedStringEntry localizedString_, params string[] args_)
        {
            if (localizedString_ != null)
            {
                this.localizedString = new ManagedEntryRef(localizedString_);
                this.text = localizedString_.GetLocalizedParamString(args_);
                styleText = text;
            }
        }

        /// <summary>
        /// An invalid reference is ignored and the previous one is kept.
        /// </summary>
        public void SetLocalizedText(ManagedEntryRef localizedStringRef_, params string[] args_)
        {
            if (localizedStringRef_.IsValid)
            {
                localizedString = localizedStringRef_;
                this.text = localizedString.As<LocalizedStringEntry>().GetLocalizedParamString(args_);
                styleText = text;
            }
        }

        /// <summary>
        /// The chained assignment hands t itself to styleText, so styleText keeps the unformatted
        /// string while text gets the FormatString result.
        /// </summary>
        public void SetPreLocalizedText(string t)
        {
            text = styleText = t;
        }

        /// <summary>
        /// Sets the color directly, outside any style; a later ApplyStyle call overwrites it.
        /// </summary>
        public void SetColor(string color)
        {
            base.color = UIColor.ParseColor(color);
        }

        /// <summary>
        /// Copies the style onto this component; with no style, nothing changes. shadow and outline
        /// are dereferenced whether the style turns them on or off, so both must be assigned
        /// whenever a style is present. A style without a font clears the font, and one without a
        /// color makes the text white.
        /// </summary>
        public void ApplyStyle()
        {
            if (customFontStyle != null)
            {
                /// Apply the font.
                if (customFontStyle.font != null)
                {
                    base.font = customFontStyle.font.font;
                }
                else
                {
                    base.font = null;
                }

                /// Don't let them set the size. A text scaler should.
                /// This is how to bypass a style. Give each entry a text scaler.
                if (null == GetComponent<TextScaler>()) 
                {
                    base.fontSize = customFontStyle.size;
                }

                /// Apply the emphasis.
                base.fontStyle = customFontStyle.emphasis;

                /// Apply the color.
                if (customFontStyle.color != null)
                {
                    base.color = customFontStyle.color.color;
                }
                else
                {
                    base.color = Color.white;
                }

                /// Apply the shadow.
                this.material = customFontStyle.overrideMaterial;
                if(customFontStyle.shadow == true)
                {
                    shadow.enabled = true;
                    // The shadow color is written only when the style has one; otherwise the
                    // component keeps its previous color.
                    if(customFontStyle.shadowData.color != null)
                    {
                        shadow.effectColor = customFontStyle.shadowData.color.color;
                    }
                    shadow.effectDistance = customFontStyle.shadowData.distance;
                    shadow.useGraphicAlpha = customFontStyle.shadowData.useAlpha;
                }
                else
                {
                    shadow.enabled = false;
                }

                /// Apply the outline.
                if(customFontStyle.outline == true)
                {
                    // The outline follows the same rules as the shadow, including keeping its old
                    // color when the style has none.
                    outline.enabled = true;
                    if (customFontStyle.outlineData.color != null)
                    {
                        outline.effectColor = customFontStyle.outlineData.color.color;
                    }
                    outline.effectDistance = customFontStyle.outlineData.distance;
                    outline.useGraphicAlpha = customFontStyle.outlineData.useAlpha;
                }
                else
                {
                    outline.enabled = false;
                }
            }
        }
        
        /// <summary>
        /// Reports whether the component differs from the current style, returning at the first
        /// mismatch; with styles switched off, it drops customFontStyle and reports false. Shadow
        /// and outline are compared only when the style has a font and turns them on.
        /// </summary>
        private bool DidStyleChange()
        {
            if(!IsUsingStyle())
            {
                customFontStyle = null;
                return false;
            }

            if (customFontStyle != null)
            {
                if (customFontStyle.font != null)
                {
                    if (this.font != customFontStyle.font.font)
                    {
                        return true;
                    }

                    if (customFontStyle.shadow == true)
                    {
                        if (shadow.enabled != customFontStyle.shadow ||
                            shadow.effectColor != customFontStyle.shadowData.color.color ||
                            shadow.effectDistance != customFontStyle.shadowData.distance)
                        {
                            return true;
                        }
                    }

                    if (customFontStyle.outline == true)
                    {
                        if (outline.enabled != customFontStyle.outline ||
                            outline.effectColor != customFontStyle.outlineData.color.color ||
                            outline.effectDistance != customFontStyle.outlineData.distance)
                        {
                            return true;
                        }
                    }
                }
                else
                {
                    if (this.font != null)
                    {
                        return true;
                    }
                }

                if (fontSize != customFontStyle.size)
                {
                    return true;
                }

                if (fontStyle != customFontStyle.emphasis)
                {
                    return true;
                }

                if (customFontStyle.color != null)
                {
                    if (color != customFontStyle.color.color)
                    {
                        return true;
                    }
                }
                else
                {
                    if (color != Color.white)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Only swaps the reference back; the look changes when ApplyStyle next runs. If styles
        /// were off during Awake, the default is null.
        /// </summary>
        public void ResetStyle()
        {
            customFontStyle = defaultFontStyle;
        }

        private bool IsUsingStyle()
        {
            return useStyle;
        }

        /// <summary>
        /// The default is captured before the style is applied, so ResetStyle returns to the
        /// serialized style; the localized text is then loaded with no arguments.
        /// </summary>
        protected override void Awake()
        {
            if(IsUsingStyle())
            {
                defaultFontStyle = customFontStyle;
                ApplyStyle();
            }

            if (localizedString.IsValid)
            {
                this.SetLocalizedText();
            }
        }
        
        void Update()
        {
        }

        /// <summary>
        /// Rewrites style markup in two passes: a scan pairs each &lt;/style&gt; with the latest
        /// open &lt;style=, then the pairs become replacements sorted by position and applied left
        /// to right. Example: "A&lt;style=Big&gt;B&lt;/style&gt;C" gives tags at 1 and 13,
        /// replacing 11 and 8 characters, so the output is "A", Big's start tags, "B", its end
        /// tags, "C". Null input returns the current text; input without pairs is returned as is.
        /// </summary>
        public string ParseStyle(string input)
        {
            if(input == null)
                return this.text;

            Stack<StyleInfo> startTagsFound = new Stack<StyleInfo>();
            List<StyleInfo> tagsFound = new List<StyleInfo>();
            for (int i = 0; i < input.Length; i++)
            {
                if (i + startTag.Length <= input.Length && input.Substring(i, startTag.Length) == startTag)
                {
                    int start = i + startTag.Length;
                    // With no '>' after the prefix, end is -1, Substring throws and the name stays
                    // empty.
                    int end = input.IndexOf('>', start);

                    string name = string.Empty;
                    try
                    {
                        name = input.Substring(start, end - start);
                    }
                    catch
                    {
                    }
                    startTagsFound.Push(new StyleInfo(name, i));
                }

                // The stack pairs a closing tag with the most recently opened one, so nested
                // styles close innermost first.
                if (i + endTag.Length <= input.Length && input.Substring(i, endTag.Length) == endTag && startTagsFound.Count > 0)
                {
                    // An end tag with no open start tag, like a start tag left unclosed, stays as
                    // it is in the text.
                    StyleInfo openTag = startTagsFound.Pop();
                    openTag.endTagIdx = i;

                    tagsFound.Add(openTag);
                }
            }

            List<StringReplacement> replacements = new List<StringReplacement>();
            for (int i = 0; i < tagsFound.Count; i++)
            {
                StringReplacement startReplacement = new StringReplacement();
                startReplacement.idx = tagsFound[i].startTagIdx;
                startReplacement.str = ParseStyleStartTag(tagsFound[i]);
                // The extra 1 covers the closing '>' of the start tag.
                startReplacement.length = startTag.Length + tagsFound[i].styleName.Length + 1;
                replacements.Add(startReplacement);

                StringReplacement endReplacement = new StringReplacement();
                endReplacement.idx = tagsFound[i].endTagIdx;
                endReplacement.str = ParseStyleEndTag(tagsFound[i]);
                endReplacement.length = endTag.Length;
                replacements.Add(endReplacement);
            }
            // Pairs are listed in closing order, so nested tags would be out of position order;
            // the builder below needs ascending indexes.
            replacements.Sort((x, y) => x.idx.CompareTo(y.idx));

            if (replacements.Count > 0)
            {
                string output = string.Empty;
                // Text before the first tag is copied unchanged; next then tracks the first input
                // index not yet copied.
                output += input.Substring(0, replacements[0].idx);
                int next = replacements[0].idx;
                for (int i = 0; i < replacements.Count; i++)
                {
                    output += replacements[i].str;
                    // Skips the replaced tag, then copies the text up to the following tag.
                    next += replacements[i].length;

                    if (i + 1 < replacements.Count)
                    {
                        try
                        {
                            output += input.Substring(next, replacements[i + 1].idx - next);
                            next = replacements[i + 1].idx;
                        }
                        catch
                        {
                        }
                    }
                }

                try
                {
                    // Copies whatever follows the last tag.
                    output += input.Substring(next, input.Length - next);
                }
                catch
                {
                }

                return output;
            }
            else
            {
                return input;
            }
        }

        /// <summary>
        /// Builds the opening rich-text tags in size, color, emphasis order. If no style of that
        /// name loads, reading its size throws and the start tag is replaced by nothing.
        /// ParseStyleEndTag then also gives an empty string, so the inner text stays plain.
        /// </summary>
        public string ParseStyleStartTag(StyleInfo style)
        {
            UIFontStyle fontStyle = Resources.Load<UIFontStyle>(style.styleName);
            string emphasisString = string.Empty;
            if (fontStyle != null)
            {
                switch (fontStyle.emphasis)
                {
                    case FontStyle.Normal:
                        emphasisString = string.Empty;
                        break;
                    case FontStyle.Bold:
                        emphasisString = "<b>";
                        break;
                    case FontStyle.Italic:
                        emphasisString = "<i>";
                        break;
                    case FontStyle.BoldAndItalic:
                        emphasisString = "<b><i>";
                        break;
                }
            }

            string output;
            try
            {
                // A style with no color opens white, as ApplyStyle sets it, so the end tag's
                // </color> still has its pair.
                output = "<size=" + fontStyle.size + "><color=" + (fontStyle.color != null ? fontStyle.color.ToHex() : "#FFFFFF") + ">" + emphasisString;
            }
            catch
            {
                output = string.Empty;
            }
            return output;
        }

        /// <summary>
        /// Closes the tags in the reverse of the order ParseStyleStartTag opened them, so the
        /// rich-text nesting stays balanced; a missing style gives an empty string.
        /// </summary>
        public string ParseStyleEndTag(StyleInfo style)
        {
            UIFontStyle fontStyle = Resources.Load<UIFontStyle>(style.styleName);
            string emphasisString = string.Empty;
            if (fontStyle != null)
            {
                switch (fontStyle.emphasis)
                {
                    case FontStyle.Normal:
                        emphasisString = "</color></size>";
                        break;
                    case FontStyle.Bold:
                        emphasisString = "</b></color></size>";
                        break;
                    case FontStyle.Italic:
                        emphasisString = "</i></color></size>";
                        break;
                    case FontStyle.BoldAndItalic:
                        emphasisString = "</i></b></color></size>";
                        break;
                }
            }

            return emphasisString;
        }
        
        /// <summary>
        /// Explicit IColor implementation; reads and writes the same base color as Graphic.color.
        /// </summary>
        Color IColor.color
        {
            get
            {
                return base.color;
            }
            set
            {
                base.color = value;
            }
        }
    }
}
