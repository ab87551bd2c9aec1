/*
 * A text style asset that bundles font, emphasis, colour, material, size and optional shadow and
 * outline effects. Each effect has its own data block.
 */
using UnityEngine;
using System;
using DALVERO.SharedCore.Attributes;

namespace DALVERO.Core.UI
{
	[Serializable]
	public class UIFontStyle : ScriptableObject
	{
		public UIFont font;
		public FontStyle emphasis;
		public UIColor color;
		public Material overrideMaterial;

		public bool shadow;
		/// <summary>
		/// The attribute names IsShadowActive by string, so renaming that method needs this string
		/// changed too.
		/// </summary>
		[InspectorName("Shadow"), InspectorHide( "IsShadowActive" ), InspectorLabelDisplay( false, true, ChildIndent = 1 )]
		public UIFontEffect shadowData;

		public bool outline;
		[InspectorName("Outline"), InspectorHide( "IsOutlineActive" ), InspectorLabelDisplay( false, true, ChildIndent = 1)]
		public UIFontEffect outlineData;

		/// <summary>
		/// A new style asset starts at size 14.
		/// </summary>
		public int size = 14;

		public bool IsShadowActive() { return this.shadow; }
		public bool IsOutlineActive() { return this.outline; }
	}


	[Serializable]
	public class UIFontEffect
	{
		public UIColor color;
		public Vector2 distance;
		public bool useAlpha;
	}
}
