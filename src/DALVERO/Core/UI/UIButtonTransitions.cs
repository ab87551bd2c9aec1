/*
 * Serializable setting blocks that turn inspector values into Unity Selectable transition
 * structures: color blocks, animation trigger names and sprite states. The two color variants
 * share the fade and multiplier fields and differ only in where colors come from, referenced
 * UIColor objects or inline Colors. GetColorBlock builds a ColorBlock from whichever subclass's
 * colors are in effect.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DALVERO.Core.UI
{

	[Serializable]
	public abstract class BaseUITransitionColors
	{
		public abstract Color normal { get; }
		public abstract Color hover { get; }
		public abstract Color active { get; }
		public abstract Color disabled { get; }

		[SerializeField]
		private float _fadeDuration;

		[SerializeField]
		private float _colorMultiplier;

		public float fadeDuration
		{
			get { return _fadeDuration; }
		}

		public float colorMultiplier
		{
			get { return _colorMultiplier; }
		}

		/// <summary>
		/// Hover maps to highlighted and active to pressed; ColorBlock fields not set here keep
		/// their default values.
		/// </summary>
		public ColorBlock GetColorBlock()
		{
			return new ColorBlock
			       {
				       normalColor = normal,
				       highlightedColor = hover,
				       pressedColor = active,
				       disabledColor = disabled,
				       colorMultiplier = colorMultiplier,
					   fadeDuration = fadeDuration
			       };
		}
	}
	
	[Serializable]
	public class UITransitionColors : BaseUITransitionColors
	{
		public override Color normal
		{
			// A missing UIColor reference falls back to white, which leaves the graphic untinted.
			get { return _normal != null ? _normal.color : Color.white; }
		}

		public override Color hover
		{
			get { return _hover != null ? _hover.color : Color.white; }
		}

		public override Color active
		{
			get { return _active != null ? _active.color : Color.white; }
		}

		public override Color disabled
		{
			get { return _disabled != null ? _disabled.color : Color.white; }
		}

		[SerializeField]
		private UIColor _normal;

		[SerializeField]
		private UIColor _hover;

		[SerializeField]
		private UIColor _active;

		[SerializeField]
		private UIColor _disabled;
	}

	[Serializable]
	public class UITransitionColorsCustom : BaseUITransitionColors
	{
		public override Color normal
		{
			get { return _normal; }
		}

		public override Color hover
		{
			get { return _hover; }
		}

		public override Color active
		{
			get { return _active; }
		}

		public override Color disabled
		{
			get { return _disabled; }
		}

		[SerializeField]
		private Color _normal;

		[SerializeField]
		private Color _hover;

		[SerializeField]
		private Color _active;

		[SerializeField]
		private Color _disabled;
	}

	[Serializable]
	public class UITransitionTriggers
	{
		public string normal;
		public string hover;
		public string active;
		public string disabled;

		/// <summary>
		/// One AnimationTriggers instance is created lazily and reused; each call overwrites its
		/// names and returns the same object, so earlier callers see later changes.
		/// </summary>
		private AnimationTriggers triggers;

		public AnimationTriggers GetAnimationTriggers()
		{
			if (triggers == null)
				triggers = new AnimationTriggers();

			triggers.normalTrigger = normal;
			triggers.highlightedTrigger = hover;
			triggers.pressedTrigger = active;
			triggers.disabledTrigger = disabled;

			return this.triggers;
		}
	}

	[Serializable]
	public class UITransitionSprites
	{
		public Sprite normal;
		public Sprite hover;
		public Sprite active;
		public Sprite disabled;

		public SpriteState GetSpriteState()
		{
			// SpriteState has no slot for the normal sprite, so normal is not included here.
			return new SpriteState
			       {
				       highlightedSprite = hover,
				       pressedSprite = active,
				       disabledSprite = disabled
			       };
		}
	}
}
