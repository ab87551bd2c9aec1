/*
 * An image style asset. fillType selects which of several per-type data blocks applies, and for
 * Filled images filledTypeData.fillMethod further picks one origin block. The IsType predicates
 * encode that choice, and the InspectorHide attributes reference them by method name as strings,
 * so renaming a predicate requires updating its attribute. Every data block is created by its
 * field initializer, so the predicates can read filledTypeData without a null check on new
 * instances.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DALVERO.SharedCore.Attributes;

namespace DALVERO.Core.UI
{
	[Serializable]
	public class UIImageStyle : ScriptableObject
	{
		public Sprite sprite;
		public UIColor color;
		public Material overrideMaterial;

		/// <summary>
		/// A fresh asset is Sliced, so slicedTiledTypeData is the block in play by default.
		/// </summary>
		public Image.Type fillType = Image.Type.Sliced;

		[InspectorHide( "IsTypeSimple" ), InspectorLabelDisplay( false, true, ChildIndent = 1 )]
		public UIImageSimpleType simpleTypeData = new UIImageSimpleType();

		[InspectorHide( "IsTypeSlicedOrTiled" ), InspectorLabelDisplay( false, true, ChildIndent = 1 )]
		public UIImageSlicedTiledType slicedTiledTypeData = new UIImageSlicedTiledType();

		[InspectorHide( "IsTypeFilled" ), InspectorLabelDisplay( false, true, ChildIndent = 1 )]
		public UIImageFilledType filledTypeData = new UIImageFilledType();

		/// <summary>
		/// The origin blocks need two conditions. For example, fillType Filled with fillMethod
		/// Vertical makes only IsTypeFilledVert and IsTypeFilled true.
		/// </summary>
		[InspectorHide( "IsTypeFilledHorz" ), InspectorLabelDisplay( false, true, ChildIndent = 1 )]
		public UIImageFilledHorzType filledHorzTypeData  = new UIImageFilledHorzType();

		[InspectorHide( "IsTypeFilledVert" ), InspectorLabelDisplay( false, true, ChildIndent = 1 )]
		public UIImageFilledVertType filledVertTypeData = new UIImageFilledVertType();

		[InspectorHide( "IsTypeFilledRad360" ), InspectorLabelDisplay( false, true, ChildIndent = 1 )]
		public UIImageFilledRad360Type filledRad360TypeData = new UIImageFilledRad360Type();

		[InspectorHide( "IsTypeFilledRad180" ), InspectorLabelDisplay( false, true, ChildIndent = 1 )]
		public UIImageFilledRad180Type filledRad180TypeData = new UIImageFilledRad180Type();

		[InspectorHide( "IsTypeFilledRad90" ), InspectorLabelDisplay( false, true, ChildIndent = 1 )]
		public UIImageFilledRad90Type filledRad90TypeData = new UIImageFilledRad90Type();


		public bool IsTypeSimple() { return this.fillType == Image.Type.Simple; }
		/// <summary>
		/// Sliced and Tiled share one data block because both only carry fillCenter.
		/// </summary>
		public bool IsTypeSlicedOrTiled() { return this.fillType == Image.Type.Sliced || this.fillType == Image.Type.Tiled; }
		public bool IsTypeFilled() { return this.fillType == Image.Type.Filled; }
		public bool IsTypeFilledHorz() { return IsTypeFilled() && this.filledTypeData.fillMethod == Image.FillMethod.Horizontal; }
		public bool IsTypeFilledVert() { return IsTypeFilled() && this.filledTypeData.fillMethod == Image.FillMethod.Vertical; }
		public bool IsTypeFilledRad360() { return IsTypeFilled() && this.filledTypeData.fillMethod == Image.FillMethod.Radial360; }
		public bool IsTypeFilledRad180() { return IsTypeFilled() && this.filledTypeData.fillMethod == Image.FillMethod.Radial180; }
		public bool IsTypeFilledRad90() { return IsTypeFilled() && this.filledTypeData.fillMethod == Image.FillMethod.Radial90; }
	}


	[Serializable]
	public class UIImageSimpleType
	{
		public bool preserveAspect;
	}


	[Serializable]
	public class UIImageSlicedTiledType
	{
		public bool fillCenter = true;
	}

	[Serializable]
	public class UIImageFilledType
	{
		public bool preserveAspect;
		/// <summary>
		/// With fillType switched to Filled and this default, filledRad360TypeData is the origin
		/// block that applies.
		/// </summary>
		public Image.FillMethod fillMethod = Image.FillMethod.Radial360;
		/// <summary>
		/// Unity's Image.fillAmount runs from 0 to 1, and 1 is completely filled.
		/// </summary>
		public float fillAmount = 1;
		public bool clockwise = true;
	}

	[Serializable]
	public class UIImageFilledHorzType
	{
		/// <summary>
		/// Each origin block holds the origin enum that matches its fill method.
		/// </summary>
		public Image.OriginHorizontal origin;
	}

	[Serializable]
	public class UIImageFilledVertType
	{
		public Image.OriginVertical origin;
	}

	[Serializable]
	public class UIImageFilledRad360Type
	{
		public Image.Origin360 origin;
	}

	[Serializable]
	public class UIImageFilledRad180Type
	{
		public Image.Origin180 origin;
	}

	[Serializable]
	public class UIImageFilledRad90Type
	{
		public Image.Origin90 origin;
	}
}
