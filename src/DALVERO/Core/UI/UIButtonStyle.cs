/*
 * Asset holding a reusable button look: sound events plus one of several transition setting
 * blocks. The transition value selects which block the inspector shows, through the Is predicates,
 * and which block is used. ConvertTransition maps it to Unity's Selectable.Transition, folding
 * both color modes into ColorTint, while TransitionColor returns the matching color block.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;

namespace DALVERO.Core.UI
{
	[System.Serializable]
	public class UIButtonStyle : ScriptableObject
	{
		/// <summary>
		/// ColorTintCustom exists only in this enum; Unity sees it as ColorTint, and the only
		/// difference is where the colors come from.
		/// </summary>
		public enum UIButtonTransition
		{
			None,
			ColorTint,
			ColorTintCustom,
			SpriteSwap,
			Animation
		}
		
		public ManagedEntryRef clickSoundEvent;
		public List<ButtonSoundEvent> soundEvents;
		public UIButtonTransition transition;

		[InspectorHide("IsTransitionColorCustom")]
		[SerializeField]
		[InspectorLabelDisplay(false, true, ChildIndent = 1)]
		private UITransitionColorsCustom _transitionColorCustom;

		[InspectorHide("IsTransitionColor")]
		[InspectorLabelDisplay(false, true, ChildIndent = 1)]
		[SerializeField]
		private UITransitionColors _transitionColor;

		[InspectorHide("IsTransitionSprite")]
		[InspectorLabelDisplay(false, true, ChildIndent = 1)]
		public UITransitionSprites transitionSprite;
		
		[InspectorHide("IsTransitionAnimation")]
		[InspectorLabelDisplay(false, true, ChildIndent = 1)]
		public UITransitionTriggers transitionAnimation;

		public Selectable.Transition GetButtonTransition()
		{
			return ConvertTransition(this.transition);
		}

		public static Selectable.Transition ConvertTransition(UIButtonTransition transition)
		{
			switch (transition)
			{
				case UIButtonTransition.None:
					return Selectable.Transition.None;
				case UIButtonTransition.ColorTint:
				case UIButtonTransition.ColorTintCustom:
					return Selectable.Transition.ColorTint;
				case UIButtonTransition.SpriteSwap:
					return Selectable.Transition.SpriteSwap;
				case UIButtonTransition.Animation:
					return Selectable.Transition.Animation;
				// Values outside the enum, such as a cast integer, become None.
				default:
					return Selectable.Transition.None;
			}
		}
		
		public BaseUITransitionColors TransitionColor
		{
			get
			{
				// The inline-color block is returned only for ColorTintCustom; every other mode,
				// None included, gets the UIColor-based block.
				if (transition == UIButtonTransition.ColorTintCustom)
					return _transitionColorCustom;
				else
					return _transitionColor;
			}
		}
		
		public bool IsTransitionColor()
		{
			return transition == UIButtonTransition.ColorTint;
		}
		
		public bool IsTransitionColorCustom()
		{
			return transition == UIButtonTransition.ColorTintCustom;
		}

		public bool IsTransitionSprite()
		{
			return transition == UIButtonTransition.SpriteSwap;
		}

		public bool IsTransitionAnimation()
		{
			return transition == UIButtonTransition.Animation;
		}
	}
}
