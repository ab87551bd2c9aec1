/*
 * Extends the Unity UI Image so that a UIImageStyle asset can set its look. Awake applies the
 * style when useStyle is on. ApplyStyle copies the sprite, image type, colour and material, then
 * only the settings that belong to the style's image type; for filled images it also copies the
 * origin that belongs to the fill method. DidStyleChange checks the same settings in the same
 * order and reports whether any differs, so the two methods must be changed together when a style
 * field is added.
 */
using UnityEngine;
using UnityEngine.UI;

using log4net;

namespace DALVERO.Core.UI
{
	[ExecuteInEditMode]
    public class UIImage : Image
    {
        /// <summary>
        /// Source for ApplyStyle; when it is null, ApplyStyle does nothing.
        /// </summary>
        [ SerializeField ]
        public UIImageStyle customImageStyle;

        /// <summary>
        /// When false, Awake skips the style and DidStyleChange drops the style reference.
        /// </summary>
        [ SerializeField ]
        public bool useStyle = true;

        public bool IsTypeSimple()
        {
            return type == Type.Simple;
        }

        public bool IsTypeSliced()
        {
            return type == Type.Sliced;
        }

        public bool IsTypeTiled()
        {
            return type == Type.Tiled;
        }

        public bool IsTypeFilled()
        {
            return type == Type.Filled;
        }

        /// <summary>
        /// Sets the colour from a string parsed by UIColor.ParseColor. The value stays until
        /// ApplyStyle runs again and writes the style's colour.
        /// </summary>
        public void SetColor(string color)
        {
            this.color = UIColor.ParseColor(color);
        }

        public void ApplyStyle()
        {
            if( customImageStyle != null )
            {
            	sprite = customImageStyle.sprite;
                if( type != customImageStyle.fillType )
                {
                    type = customImageStyle.fillType;
                }

                // A style with no colour asset gives white, the tint that leaves the sprite's own
                // colours unchanged.
                if( customImageStyle.color != null )
                {
                    color = customImageStyle.color.color;
                }
                else
                {
                    color = Color.white;
                }

                material = customImageStyle.overrideMaterial;

                // Only the fields of the chosen type are copied, so settings that belong to other
                // types keep their values.
                switch( customImageStyle.fillType )
                {
                    case Image.Type.Simple: {
                        preserveAspect = customImageStyle.simpleTypeData.preserveAspect;
                    break; }

                    case Image.Type.Sliced: {
                        if( fillCenter != customImageStyle.slicedTiledTypeData.fillCenter )
                        {
                            fillCenter = customImageStyle.slicedTiledTypeData.fillCenter;
                        }
                    break; }

                    case Image.Type.Tiled: {
                        if( fillCenter != customImageStyle.slicedTiledTypeData.fillCenter )
                        {
                            fillCenter = customImageStyle.slicedTiledTypeData.fillCenter;
                        }
                    break; }

                    case Image.Type.Filled: {
                        fillMethod = customImageStyle.filledTypeData.fillMethod;
                        fillAmount = customImageStyle.filledTypeData.fillAmount;
                        fillClockwise = customImageStyle.filledTypeData.clockwise;
                        preserveAspect = customImageStyle.filledTypeData.preserveAspect;

                        // Image stores fillOrigin as an int, so each method's origin enum is cast.
                        // The style keeps a separate origin per method; with Radial90, for
                        // example, only filledRad90TypeData.origin is read.
                        switch( customImageStyle.filledTypeData.fillMethod )
                        {
                            case Image.FillMethod.Horizontal: {
                                fillOrigin = (int)customImageStyle.filledHorzTypeData.origin;
                            break; }

                            case Image.FillMethod.Vertical: {
                                fillOrigin = (int)customImageStyle.filledVertTypeData.origin;
                            break; }

                            case Image.FillMethod.Radial90: {
                                fillOrigin = (int)customImageStyle.filledRad90TypeData.origin;
                            break; }

                            case Image.FillMethod.Radial180: {
                                fillOrigin = (int)customImageStyle.filledRad180TypeData.origin;
                            break; }

                            case Image.FillMethod.Radial360: {
                                fillOrigin = (int)customImageStyle.filledRad360TypeData.origin;
                            break; }
                        }
                    break; }
                }
            }
        }

        /// <summary>
        /// Returns true at the first setting that differs from the style, checked in ApplyStyle's
        /// order. A missing style colour is compared as white, matching ApplyStyle. Returns false
        /// when no style is set, or when styling is off, in which case it also clears the style.
        /// </summary>
        private bool DidStyleChange()
        {
            if( !IsUsingStyle() )
            {
                customImageStyle = null;
                return false;
            }

            if( customImageStyle != null )
            {
                if( sprite != customImageStyle.sprite )
                {
                    return true;
                }

                if( type != customImageStyle.fillType )
                {
                    return true;
                }

                if( customImageStyle.color != null )
                {
                    if( color != customImageStyle.color.color )
                    {
                        return true;
                    }
                }
                else if( color != Color.white )
                {
                    return true;
                }

                if( material != customImageStyle.overrideMaterial )
                {
                    return true;
                }

                if( type != customImageStyle.fillType )
                {
                    return true;
                }

                // As in ApplyStyle, only the fields of the style's type are compared, so
                // differences in other types' settings do not count as a change.
                switch( customImageStyle.fillType )
                {
                    case Image.Type.Simple: {
                        if( preserveAspect != customImageStyle.simpleTypeData.preserveAspect )
                        {
                            return true;
                        }
                    break; }

                    case Image.Type.Sliced: {
                        if( fillCenter != customImageStyle.slicedTiledTypeData.fillCenter )
                        {
                            return true;
                        }
                    break; }

                    case Image.Type.Tiled: {
                        if( fillCenter != customImageStyle.slicedTiledTypeData.fillCenter )
                        {
                            return true;
                        }
                    break; }

                    case Image.Type.Filled: {
                        if( fillMethod != customImageStyle.filledTypeData.fillMethod )
                        {
                            return true;
                        }

                        if( fillAmount != customImageStyle.filledTypeData.fillAmount )
                        {
                            return true;
                        }

                        if( fillClockwise != customImageStyle.filledTypeData.clockwise )
                        {
                            return true;
                        }

                        if( preserveAspect != customImageStyle.filledTypeData.preserveAspect )
                        {
                            return true;
                        }

                        switch( customImageStyle.filledTypeData.fillMethod )
                        {
                            case Image.FillMethod.Horizontal: {
                                if( fillOrigin != (int)customImageStyle.filledHorzTypeData.origin )
                                {
                                    return true;
                                }
                            break; }

                            case Image.FillMethod.Vertical: {
                                if( fillOrigin != (int)customImageStyle.filledVertTypeData.origin )
                                {
                                    return true;
                                }
                            break; }

                            case Image.FillMethod.Radial90: {
                                if( fillOrigin != (int)customImageStyle.filledRad90TypeData.origin )
                                {
                                    return true;
                                }
                            break; }

                            case Image.FillMethod.Radial180: {
                                if( fillOrigin != (int)customImageStyle.filledRad180TypeData.origin )
                                {
                                    return true;
                                }
                            break; }

                            case Image.FillMethod.Radial360: {
                                if( fillOrigin != (int)customImageStyle.filledRad360TypeData.origin )
                                {
                                    return true;
                                }
                            break; }
                        }
                    break; }
                }
            }

            return false;
        }

        private bool IsUsingStyle()
        {
            return useStyle;
        }

        /// <summary>
        /// Applies the style when the component wakes, in play mode and, through ExecuteInEditMode,
        /// in the editor.
        /// </summary>
        protected override void Awake()
        {
            if( IsUsingStyle() )
            {
                ApplyStyle();
            }
        }

		// Update is called once per frame
		void Update () {
		}

	}
}
