namespace DALVERO.Core.UI {
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    using DALVERO.SharedCore;

    /// <summary>
    /// UIToggle
    /// Custom toggle for all DALVERO projects. Designed to be skinned any way they see fit. 
    /// Can accept a UIToggleStyle which will style this custom toggle. 
    /// Please do not use the original Toggle from Unity, use this one for all DALVERO projects. 
    /// Which ever started using the original toggle will need to update all of their toggles to this one.
    /// </summary>
    [ExecuteInEditMode]
    public class UIToggle : Toggle
    {
        /// <summary>
        /// These fields are overwritten by ApplyStyle whenever a style is set.
        /// </summary>
        public ManagedEntryRef mouseOverSoundEvent;
        public ManagedEntryRef clickSoundEvent;
        public UIToggleStyle customToggleStyle;
        public bool useStyle = true;

        public void ApplyStyle()
        {
            if (customToggleStyle != null)
            {
                mouseOverSoundEvent = customToggleStyle.mouseOverSoundEvent;
                clickSoundEvent = customToggleStyle.clickSoundEvent;
                transition = customToggleStyle.transition;
                colors = customToggleStyle.transitionColor.GetColorBlock();
                animationTriggers = customToggleStyle.transitionAnimation.GetAnimationTriggers();
                spriteState = customToggleStyle.transitionSprite.GetSpriteState();
                // Reapplying the style also resets isOn, so a style change overwrites the user's
                // current choice.
                isOn = customToggleStyle.isOn;
                toggleTransition = customToggleStyle.toggleTransition;
                graphic = customToggleStyle.graphic;
                group = customToggleStyle.group;
            }
        }

        /// <summary>
        /// Called every frame from Update. Any field that differs from the style is restored, which
        /// means that while a style is set, changes made in code to these fields are undone on the
        /// next frame. isOn is the toggle's state, which the style only starts.
        /// </summary>
        public bool DidStyleChange()
        {
            if (!IsUsingStyle())
            {
                // Turning useStyle off clears the style reference for good; turning it back on
                // does not bring the style back.
                customToggleStyle = null;
                return false;
            }

            if (customToggleStyle != null)
            {
                if (mouseOverSoundEvent != customToggleStyle.mouseOverSoundEvent)
                { return true; }

                if (clickSoundEvent != customToggleStyle.clickSoundEvent)
                { return true; }

                if (transition != customToggleStyle.transition)
                { return true; }

                if (!colors.Equals(customToggleStyle.transitionColor.GetColorBlock()))
                { return true; }

                if (!animationTriggers.Equals(customToggleStyle.transitionAnimation.GetAnimationTriggers()))
                { return true; }

                if (!spriteState.Equals(customToggleStyle.transitionSprite.GetSpriteState()))
                { return true; }

                if (toggleTransition != customToggleStyle.toggleTransition)
                { return true; }

                if (graphic != customToggleStyle.graphic)
                { return true; }

                if (group != customToggleStyle.group)
                { return true; }
            }

            return false;

        }

        private bool IsUsingStyle()
        {
            return useStyle;
        }

        protected override void Awake()
        {
            if(IsUsingStyle())
            {
                ApplyStyle();
            }
        }
        
        void Update()
        {
            /// If our style is using style and we did change, set the style.
            if (DidStyleChange())
            {
                ApplyStyle();
            }
        }
    }
}
