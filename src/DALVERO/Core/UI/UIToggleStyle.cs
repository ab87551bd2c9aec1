/*
 * A toggle style asset holding sound event references, the selectable transition type with one
 * data block per transition kind, and toggle settings. These settings are initial state, toggle
 * transition, check graphic and group. The predicates decide which transition block applies and
 * are referenced by name from the attributes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;

namespace DALVERO.Core.UI
{
	[Serializable]
	public class UIToggleStyle : ScriptableObject
	{
		public ManagedEntryRef mouseOverSoundEvent;
		public ManagedEntryRef clickSoundEvent;

		public Selectable.Transition transition;

		[InspectorHide( "IsTransitionColor" ), InspectorLabelDisplay( false, true, ChildIndent = 1 )]
		public UITransitionColors transitionColor;

		[InspectorHide( "IsTransitionSprite" ), InspectorLabelDisplay( false, true, ChildIndent = 1 )]
		public UITransitionSprites transitionSprite;

		[InspectorHide( "IsTransitionAnimation" ), InspectorLabelDisplay( false, true, ChildIndent = 1 )]
		public UITransitionTriggers transitionAnimation;

		public bool isOn;
		public Toggle.ToggleTransition toggleTransition;
		public Graphic graphic;
		public ToggleGroup group;

		/// <summary>
		/// Transition.None matches none of the three predicates, so no transition block applies.
		/// </summary>
		public bool IsTransitionColor() { return this.transition == Selectable.Transition.ColorTint; }
		public bool IsTransitionSprite() { return this.transition == Selectable.Transition.SpriteSwap; }
		public bool IsTransitionAnimation() { return this.transition == Selectable.Transition.Animation; }
	}
}
