// Stand-in for the Unity engine's Selectable: the base of the UI controls. It keeps whether it is interactable
// (and whether the CanvasGroups above it allow interaction), its transition settings and its state (normal,
// highlighted under the pointer or selected, pressed, disabled) from the pointer and selection events it is sent.
// The transitions are kept, not shown: nothing is drawn here.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's Selectable, this class handles no move events, so arrow keys or a gamepad
    /// never pass the selection on to a neighbour, whatever the navigation mode.
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler,
        IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None = 0,
            ColorTint = 1,
            SpriteSwap = 2,
            Animation = 3
        }

        protected enum SelectionState
        {
            Normal = 0,
            Highlighted = 1,
            Pressed = 2,
            Disabled = 3
        }

        [SerializeField]
        Navigation m_Navigation = new Navigation { mode = Navigation.Mode.Automatic };
        [SerializeField]
        Transition m_Transition = Transition.ColorTint;
        [SerializeField]
        ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField]
        SpriteState m_SpriteState;
        [SerializeField]
        AnimationTriggers m_AnimationTriggers = new AnimationTriggers();
        [SerializeField]
        bool m_Interactable = true;
        [SerializeField]
        Graphic m_TargetGraphic;

        bool isPointerInside;
        bool isPointerDown;
        /// <summary>
        /// Set only by OnSelect and OnDeselect, and cleared on disable; Unity's Selectable also
        /// sets it again on enable when the object is still the event system's selected one.
        /// </summary>
        bool hasSelection;

        public Navigation navigation
        {
            get { return m_Navigation; }
            set { m_Navigation = value; }
        }

        public Transition transition
        {
            get { return m_Transition; }
            set { m_Transition = value; }
        }

        public ColorBlock colors
        {
            get { return m_Colors; }
            set { m_Colors = value; }
        }

        public SpriteState spriteState
        {
            get { return m_SpriteState; }
            set { m_SpriteState = value; }
        }

        public AnimationTriggers animationTriggers
        {
            get { return m_AnimationTriggers; }
            set { m_AnimationTriggers = value; }
        }

        public Graphic targetGraphic
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            // Only stores the flag: unlike Unity, turning it off does not clear the event system's
            // selection when this object is the selected one.
            set { m_Interactable = value; }
        }

        /// <summary>Interactable, and no CanvasGroup above it (up to one that ignores its parents) says otherwise.</summary>
        public bool IsInteractable()
        {
            if (!m_Interactable)
                return false;
            // The CanvasGroups are read again on every call, so a change counts at once; Unity
            // caches this result and refreshes it only when told that the canvas groups changed.
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled)
                        continue;
                    if (!group.interactable)
                        return false;
                    if (group.ignoreParentGroups)
                        return true;
                }
            }
            return true;
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable())
                    return SelectionState.Disabled;
                if (isPointerDown)
                    return SelectionState.Pressed;
                if (hasSelection || isPointerInside)
                    return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        protected override void Awake()
        {
            if (m_TargetGraphic == null)
                m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnDisable()
        {
            isPointerInside = false;
            isPointerDown = false;
            hasSelection = false;
            base.OnDisable();
        }

        /// <summary>Makes this the event system's selected object.</summary>
        public virtual void Select()
        {
            var eventSystem = EventSystem.current;
            if (eventSystem == null || eventSystem.alreadySelecting)
                return;
            eventSystem.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;
            if (IsInteractable() && navigation.mode != Navigation.Mode.None && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject);
            isPointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
                isPointerDown = false;
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            isPointerInside = true;
        }

        public virtual void OnPointerExit(PointerEventData eventData)
        {
            isPointerInside = false;
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            hasSelection = true;
        }

        public virtual void OnDeselect(BaseEventData eventData)
        {
            hasSelection = false;
        }
    }

    /// <summary>The colours of a colour-tint transition for each state.</summary>
    [Serializable]
    public struct ColorBlock
    {
        [field: SerializeField]
        public Color normalColor { get; set; }
        [field: SerializeField]
        public Color highlightedColor { get; set; }
        [field: SerializeField]
        public Color pressedColor { get; set; }
        [field: SerializeField]
        public Color disabledColor { get; set; }
        [field: SerializeField]
        public float colorMultiplier { get; set; }
        [field: SerializeField]
        public float fadeDuration { get; set; }

        internal static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = new Color(1f, 1f, 1f, 1f),
                    highlightedColor = new Color(0.96f, 0.96f, 0.96f, 1f),
                    pressedColor = new Color(0.78f, 0.78f, 0.78f, 1f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
                    colorMultiplier = 1f,
                    fadeDuration = 0.1f
                };
            }
        }
    }

    /// <summary>The sprites of a sprite-swap transition for each state but normal.</summary>
    [Serializable]
    public struct SpriteState
    {
        [field: SerializeField]
        public Sprite highlightedSprite { get; set; }
        [field: SerializeField]
        public Sprite pressedSprite { get; set; }
        [field: SerializeField]
        public Sprite disabledSprite { get; set; }
    }

    /// <summary>The animator triggers of an animation transition for each state.</summary>
    [Serializable]
    public class AnimationTriggers
    {
        [field: SerializeField]
        public string normalTrigger { get; set; } = "Normal";
        [field: SerializeField]
        public string highlightedTrigger { get; set; } = "Highlighted";
        [field: SerializeField]
        public string pressedTrigger { get; set; } = "Pressed";
        [field: SerializeField]
        public string disabledTrigger { get; set; } = "Disabled";
    }

    /// <summary>How a control passes the selection on to its neighbours with move input.</summary>
    [Serializable]
    public struct Navigation
    {
        /// <summary>
        /// Only these two of Unity's modes exist here, at Unity's values; Horizontal, Vertical and
        /// Explicit are missing.
        /// </summary>
        public enum Mode
        {
            None = 0,
            Automatic = 3
        }

        [field: SerializeField]
        public Mode mode { get; set; }
    }
}
