/*
 * Extends the Unity UI Button with style-driven settings, per-button sounds, click callbacks per
 * mouse button, hover callbacks, tooltip and cursor targeting, and optional pointer dragging.
 * Awake copies a UIButtonStyle into the button's own fields. Start then groups the resulting sound
 * events by type and picks a default tooltip handler, and the pointer handlers drive child text
 * styles, sounds and callbacks. Drag state is shared by three methods: OnPointerDown records the
 * start point, Update tracks the pointer and decides when dragging begins, and OnPointerUp ends
 * it. Update also watches the selection state each frame and raises the matching UnityEvents on
 * each change.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using log4net;

using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;

namespace DALVERO.Core.UI
{
    [ RequireComponent(typeof(RectTransform)), ExecuteInEditMode ]
    public class UIButton : Button, IPointerExitHandler, ITooltip, IPointerEnterHandler, ISetTooltip, ITooltipTarget
    {
        #region STATICS
        private static readonly ILog logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Gives the click-callback dictionary an equality and hash taken straight from the enum
        /// value.
        /// </summary>
        public class PointerInputButtonComparer : EqualityComparer<PointerEventData.InputButton>
        {
            public override bool Equals(PointerEventData.InputButton x, PointerEventData.InputButton y)
            {
                return x == y;
            }

            /// <summary>
            /// The hash is the enum's integer value, so each mouse button hashes to its own number.
            /// </summary>
            public override int GetHashCode(PointerEventData.InputButton obj)
            {
                return (int)obj;
            }
        }
        #endregion STATICS

        #region MEMBERS
        #region EDITOR MEMBERS
        /// <summary>
        /// When true, Awake applies customButtonStyle; when false, DidStyleChange drops the style
        /// reference.
        /// </summary>
        [ SerializeField ]
        public bool useStyle = true;

        [ SerializeField ]
        public List<ButtonSoundEvent> soundEvents;

        /// <summary>
        /// Texts restyled by the pointer handlers. Text i takes hoverStyles[i] or activeStyles[i],
        /// so those lists need at least as many entries as this one.
        /// </summary>
        [ SerializeField ]
        public List<UIText> childrenText;

        [ SerializeField ]
        public List<UIFontStyle> hoverStyles;

        [ SerializeField ]
        public List<UIFontStyle> activeStyles;

        [ SerializeField ]
        public List<UIFontStyle> disabledStyles;

        [ SerializeField ]
        public UIButtonStyle customButtonStyle;

        [ SerializeField ]
        public UIFontStyle hoverFontStyle;

        /// <summary>
        /// These eight events are raised from Update through _RaiseSelectionStateEvent. On a
        /// change, the End event of the state being left fires before the Start event of the new
        /// state.
        /// </summary>
        [SerializeField]
        public UnityEvent onNormalStart;

        [SerializeField]
        public UnityEvent onNormalEnd;

        [SerializeField]
        public UnityEvent onHoverStart;

        [SerializeField]
        public UnityEvent onHoverEnd;

        [SerializeField]
        public UnityEvent onPressedStart;

        [SerializeField]
        public UnityEvent onPressedEnd;

        [SerializeField]
        public UnityEvent onDisabledStart;

        [SerializeField]
        public UnityEvent onDisabledEnd;
        #endregion EDITOR MEMBERS

        #region CODE MEMBERS
        [ RequireType(typeof(LocalizedStringEntry)) ]
        public ManagedEntryRef tooltip = default(ManagedEntryRef);

        /// <summary>
        /// Not serialized, so a text set at runtime through Tooltip is not saved with the scene.
        /// When it is not null or empty, it wins over tooltip and tooltipFallback.
        /// </summary>
        [ NonSerialized ]
        public string tooltipOverride;

        [ SerializeField ]
        public string tooltipFallback;

        [ NonSerialized ]
        public ITooltipHandler tooltipHandler;

        [ SerializeField ]
        protected bool _tooltipEnabled = true;

        /// <summary>
        /// soundEvents grouped by event type, built in Start. It is null until then, and
        /// _PlaySoundEvent plays nothing while it is null.
        /// </summary>
        [ NonSerialized ]
        private Dictionary<ButtonSoundEvent.ButtonSoundEventType, List<ButtonSoundEvent>> _soundEventsMap;

        /// <summary>
        /// All drag positions are in the parent canvas's local space. Start is the press point,
        /// current is the latest pointer position, and previous is the one last passed to
        /// _dragFunction, so current minus previous is the per-frame delta.
        /// </summary>
        [ NonSerialized ]
        private Vector3 _previousDragPos = default(Vector3);

        [ NonSerialized ]
        private Vector3 _currentDragPos = default(Vector3);

        [ NonSerialized ]
        private Vector3 _startDragPos = default(Vector3);

        [ NonSerialized ]
        private Action<Vector3, Vector3, Vector3> _dragFunction;

        [ NonSerialized ]
        private Action<Vector3> _dragBeginFunction;

        [ NonSerialized ]
        private Action _dragReleaseFunction;

        [ NonSerialized ]
        private Canvas _parentCanvas;

        [ SerializeField ]
        private bool _enableDragging;

        [ SerializeField ]
        private float _dragThresholdDistance;

        /// <summary>
        /// Set by a left press and cleared by a left release. While it is set and dragging is
        /// enabled, Update samples the pointer.
        /// </summary>
        [ NonSerialized ]
        private bool _isDown;

        [ NonSerialized ]
        private bool _isPointerWithin;

        /// <summary>
        /// Becomes true once the pointer has moved past the threshold from the press point, and
        /// stays true until the left release.
        /// </summary>
        [ NonSerialized ]
        private bool _isDragging;

        /// <summary>
        /// One delegate per mouse button, possibly multicast. Null until the first AddClickEvent,
        /// and null again after ClearClickEvents.
        /// </summary>
        [ NonSerialized ]
        private Dictionary<PointerEventData.InputButton, Action> _callbacks;

        [ NonSerialized ]
        private Action _hoverStartCallback;

        [ NonSerialized ]
        private Action _hoverEndCallback;

        private bool didChangeInteractability;

        /// <summary>
        /// State seen on the previous Update. It is null before the first one, so the first frame
        /// raises only a Start event.
        /// </summary>
        [ NonSerialized ]
        private Nullable<Selectable.SelectionState> _lastSelectionState;
        #endregion CODE_MEMBERS
        #endregion MEMBERS

        #region PROPERTY GETTERS
        /// <summary>
        /// Hides the base property. The cast gives null if transform is not a RectTransform, which
        /// RequireComponent rules out.
        /// </summary>
        [ SerializeField ]
        new public RectTransform rectTransform {
            get {
                return transform as RectTransform;
            }
        }

        /// <summary>
        /// Resolved in order: a non-empty tooltipOverride, then the localized text of a valid
        /// tooltip entry, then tooltipFallback, which may be null. The setter writes only the
        /// override, so setting null or an empty string brings the lower sources back.
        /// </summary>
        public string Tooltip
        {
            get
            {
                if ( !string.IsNullOrEmpty(tooltipOverride) )
                {
                    return tooltipOverride;
                }
                else if ( tooltip.IsValid )
                {
                    return EntryManager.instance.Get<LocalizedStringEntry>(tooltip).GetLocalizedString();
                }
                else
                {
                    return tooltipFallback;
                }
            }
            set
            {
                tooltipOverride = value;
            }
        }

        public void SetTooltipHandler(ITooltipHandler handler_)
        {
            tooltipHandler = handler_;
        }

        public bool TooltipEnabled
        {
            get
            {
                return _tooltipEnabled;
            }
            // Disabling clears the handler's target only when it points at this button, so a
            // tooltip owned by another target stays up.
            set
            {
                _tooltipEnabled = value;
                if ( !value && tooltipHandler != null && ReferenceEquals(tooltipHandler.Target, this) )
                {
                    tooltipHandler.Target = null;
                }
            }
        }

        public GameObject GameObject
        {
            get
            {
                return gameObject;
            }
        }

        /// <summary>
        /// Looked up lazily and cached: the nearest Canvas on this object or its parents, otherwise
        /// the first Canvas found in the scene. A null result is not kept, so the search runs again
        /// on the next access.
        /// </summary>
        public Canvas ParentCanvas
        {
            get
            {
                if ( _parentCanvas == null )
                {
                    _parentCanvas = GetComponentInParent<Canvas>();
                    if ( _parentCanvas == null )
                    {
                        _parentCanvas = GameObject.FindObjectOfType<Canvas>();
                    }
                }
                return _parentCanvas;
            }
        }
        public bool EnableDragging
        {
            get
            {
                return _enableDragging;
            }
            set
            {
                _enableDragging = value;
            }
        }
        /// <summary>
        /// Distance in canvas local units that the pointer must strictly exceed before a press
        /// becomes a drag. A value of 0 makes any movement start one.
        /// </summary>
        public float DraggingThresholdDistance
        {
            get
            {
                return _dragThresholdDistance;
            }
            set
            {
                _dragThresholdDistance = value;
            }
        }

        /// <summary>
        /// Hides the base state so that a non-interactable button always reads Disabled, whatever
        /// the base reports. Update compares this value each frame.
        /// </summary>
        protected new Selectable.SelectionState currentSelectionState {
            get {
                return interactable ?
                    base.currentSelectionState :
                    Selectable.SelectionState.Disabled;
            }
        }
        #endregion PROPERTY GETTERS

        #region EDITOR MEMBERS
        /// <summary>
        /// Only targetGraphic is tinted; with no target graphic the call does nothing.
        /// </summary>
        public void SetColor(string color)
        {
            if( targetGraphic != null )
            {
                targetGraphic.color = UIColor.ParseColor(color);
            }
        }

        /// <summary>
        /// Copies the style into the button's own settings: sounds, transition mode, colour block,
        /// animation triggers and sprite state. With SpriteSwap, the target image also shows the
        /// style's normal sprite at once. A null style leaves everything unchanged.
        /// </summary>
        public void ApplyStyle()
        {
            if( customButtonStyle != null )
            {
                // ConvertAll builds a new list through ButtonSoundEvent.Copy, so the button never
                // holds the style's list object itself.
                soundEvents = customButtonStyle.soundEvents.ConvertAll(ButtonSoundEvent.Copy);
                transition = customButtonStyle.GetButtonTransition();
                colors = customButtonStyle.TransitionColor.GetColorBlock();
                animationTriggers = customButtonStyle.transitionAnimation.GetAnimationTriggers();
                spriteState = customButtonStyle.transitionSprite.GetSpriteState();

                if( targetGraphic != null && customButtonStyle.transition == UIButtonStyle.UIButtonTransition.SpriteSwap )
                {
                    ( targetGraphic as Image ).sprite = customButtonStyle.transitionSprite.normal;
                }
            }
        }

        /// <summary>
        /// Runs after Awake, so any sounds copied from the style are already in soundEvents when
        /// the map is built.
        /// </summary>
        protected override void Start() {
            base.Start();
            // When Util.IsEditing reports true, a missing target graphic is created before
            // anything else.
            if( Util.IsEditing() )
            {
                _EditorInitialize();
            }

            // Pointer and drag flags start cleared, so no press or hover state carries over from
            // before Start.
            _isDown = false;
            if( _isPointerWithin )
            {
                _isPointerWithin = false;
            }

            _isDragging = false;
            _PopulateSoundEventsMap();

            if( tooltipHandler == null )
            {
                // Buttons with no handler set through SetTooltipHandler fall back to
                // TooltipOverlay.Default.
                tooltipHandler = TooltipOverlay.Default;
            }
        }

        /// <summary>
        /// Groups soundEvents by eventType, keeping list order within each type. Example: [Click A,
        /// Click B, Enter C] gives Click -&gt; [A, B] and Enter -&gt; [C]. A null or empty
        /// soundEvents leaves the map as it was, so before any build it stays null and no sounds
        /// play.
        /// </summary>
        private void _PopulateSoundEventsMap()
        {
            if( soundEvents != null && soundEvents.Count > 0 )
            {
                if( _soundEventsMap == null )
                {
                    // Keys use ButtonSoundEventTypeComparer for equality and hashing.
                    _soundEventsMap = new Dictionary<ButtonSoundEvent.ButtonSoundEventType, List<ButtonSoundEvent>>(new ButtonSoundEvent.ButtonSoundEventTypeComparer());
                }
                else
                {
                    // Clearing first makes a rebuild replace the groups instead of adding
                    // duplicates.
                    _soundEventsMap.Clear();
                }

                for( int i = 0; i < soundEvents.Count; ++i )
                {
                    if( !_soundEventsMap.ContainsKey(soundEvents[i].eventType) )
                    {
                        _soundEventsMap.Add( soundEvents[i].eventType, new List<ButtonSoundEvent>() );
                    }

                    _soundEventsMap[soundEvents[i].eventType].Add(soundEvents[i]);
                }
            }
        }

        /// <summary>
        /// Reports whether the button's settings differ from customButtonStyle, returning true at
        /// the first mismatch. It checks the transition, the sound list, each colour-block field,
        /// each animation trigger, the target image's sprite, then the sprite state. When styling
        /// is off it drops the style reference and returns false; with no style set it also returns
        /// false.
        /// </summary>
        private bool DidStyleChange()
        {
            if( !IsUsingStyle() )
            {
                customButtonStyle = null;
                return false;
            }

            if( customButtonStyle != null )
            {
                if( transition != customButtonStyle.GetButtonTransition() )
                {
                    return true;
                }

                // Sound lists are compared element by element with ButtonSoundEvent's equality,
                // not by list identity, since ApplyStyle always stores a new list.
                if( ArrayUtil.CompareLists(EquatableComparer<ButtonSoundEvent>.Default, soundEvents, customButtonStyle.soundEvents) == false )
                {
                    return true;
                }

                if( colors.normalColor != customButtonStyle.TransitionColor.normal )
                {
                    return true;
                }
                if( colors.highlightedColor != customButtonStyle.TransitionColor.hover )
                {
                    return true;
                }
                if( colors.pressedColor != customButtonStyle.TransitionColor.active )
                {
                    return true;
                }
                if( colors.disabledColor != customButtonStyle.TransitionColor.disabled )
                {
                    return true;
                }
                if( colors.colorMultiplier != customButtonStyle.TransitionColor.colorMultiplier )
                {
                    return true;
                }
                if( colors.fadeDuration != customButtonStyle.TransitionColor.fadeDuration )
                {
                    return true;
                }

                if( animationTriggers.normalTrigger != customButtonStyle.transitionAnimation.normal )
                {
                    return true;
                }
                if( animationTriggers.highlightedTrigger != customButtonStyle.transitionAnimation.hover )
                {
                    return true;
                }
                if( animationTriggers.pressedTrigger != customButtonStyle.transitionAnimation.active )
                {
                    return true;
                }
                if( animationTriggers.disabledTrigger != customButtonStyle.transitionAnimation.disabled )
                {
                    return true;
                }

                // The normal sprite is read from the target image itself, because SpriteState
                // holds no normal sprite.
                if( ( targetGraphic as Image ).sprite != customButtonStyle.transitionSprite.normal )
                {
                    return true;
                }
                if( spriteState.highlightedSprite != customButtonStyle.transitionSprite.hover )
                {
                    return true;
                }
                if( spriteState.pressedSprite != customButtonStyle.transitionSprite.active )
                {
                    return true;
                }
                if( spriteState.disabledSprite != customButtonStyle.transitionSprite.disabled )
                {
                    return true;
                }
            }

            return false;
        }

        private bool IsUsingStyle()
        {
            return useStyle;
        }

        protected override void Awake()
        {
            if( IsUsingStyle() )
            {
                ApplyStyle();
            }
        }

        /// <summary>
        /// Creates a child UIImage named imgTarget as the target graphic when none is set. Anchors
        /// at 0 and 1 with a zero sizeDelta stretch it to fill the button exactly.
        /// </summary>
        protected void _EditorInitialize()
        {
            if( targetGraphic == null )
            {
                targetGraphic = ( new GameObject("imgTarget") ).AddComponent<UIImage>();
                targetGraphic.transform.SetParent(transform);

                Util.ResetTransform(targetGraphic.transform);

                targetGraphic.rectTransform.anchorMin = Vector2.zero;
                targetGraphic.rectTransform.anchorMax = Vector2.one;
                targetGraphic.rectTransform.sizeDelta = Vector2.zero;
            }
        }
        #endregion EDITOR MEMBERS

        // Update is called once per frame
        void Update() {
            // On a change, the old state's End event fires, then the new state's Start event. The
            // new state is then stored so each change is raised once.
            if( _lastSelectionState == null || _lastSelectionState.Value != currentSelectionState )
            {
                _RaiseSelectionStateEvent(_lastSelectionState, currentSelectionState);
                _lastSelectionState = currentSelectionState;
            }

            // Only a held left press on a drag-enabled button samples the pointer.
            if( _enableDragging && _isDown )
            {
                _currentDragPos = transform.position;

                Vector2 localPoint = (Vector2)_currentDragPos;
                // Converts the pointer's screen position into the parent canvas's local space,
                // using the canvas camera.
                RectTransformUtility.ScreenPointToLocalPointInRectangle(ParentCanvas.transform as RectTransform, Input.mousePosition, ParentCanvas.worldCamera, out localPoint);

                _currentDragPos = localPoint;

                // Example: press at (0,0), pointer now at (3,4), threshold 4. The distance 5
                // exceeds 4, so dragging begins. The begin function gets (3,4), and the
                // OnDragBegin sound plays only if a begin function is set. Previous is reset to
                // the start so the first delta covers the whole move.
                if( !_isDragging )
                {
                    _isDragging = ( _currentDragPos - _startDragPos ).magnitude > DraggingThresholdDistance;
                    _previousDragPos = _startDragPos;

                    if( _isDragging && _dragBeginFunction != null )
                    {
                        _dragBeginFunction.Invoke(_currentDragPos);
                        _PlaySoundEvent(ButtonSoundEvent.ButtonSoundEventType.OnDragBegin);
                    }
                }
            }

            // Drag updates fire only on frames where the pointer moved. Example: previous (3,4)
            // and current (5,4) call _dragFunction(start, (5,4), (2,0)), and previous becomes
            // (5,4).
            if( _isDragging && _currentDragPos != _previousDragPos )
            {
                if( _dragFunction != null )
                {
                    _dragFunction.Invoke(_startDragPos, _currentDragPos, _currentDragPos - _previousDragPos);
                }

                _previousDragPos = _currentDragPos;
            }
        }

        /// <summary>
        /// Any argument may be null, and that stage is then skipped. Dragging also needs
        /// EnableDragging to be set.
        /// </summary>
        public void SetDragFunctions( Action<Vector3> dragBeginFunction_, Action<Vector3, Vector3, Vector3> dragFunction_, Action dragReleaseFunction_ )
        {
            _dragBeginFunction = dragBeginFunction_;
            _dragFunction = dragFunction_;
            _dragReleaseFunction = dragReleaseFunction_;
        }

        /// <summary>
        /// Applies hover styles when interactable, marks the pointer as within, runs the hover
        /// start callback and plays the enter sound. When tooltips are enabled, it also makes this
        /// button the cursor target and, given a non-empty tooltip, the tooltip target.
        /// </summary>
        public override void OnPointerEnter(PointerEventData eventData)
        {
            if ( logger.IsDebugEnabled ) logger.Debug("OnPointerEnter for: " + gameObject.name );

            base.OnPointerEnter(eventData);

            if( this.IsInteractable() ) {
	            if( childrenText != null )
	            {
	                for( int i = 0; i < childrenText.Count; ++i )
	                {
	                    childrenText[i].customFontStyle = hoverStyles[i];
	                    childrenText[i].ApplyStyle();
	                }
	            }
            }

            _isPointerWithin = true;
            if( _hoverStartCallback != null )
            {
                _hoverStartCallback.Invoke();
            }

            _PlaySoundEvent(ButtonSoundEvent.ButtonSoundEventType.OnPointerEnter);

            if( TooltipEnabled )
            {
                // The tooltip target is set only when the resolved text is non-empty, while the
                // cursor target is set regardless.
                if( TooltipEnabled && !string.IsNullOrEmpty(Tooltip) && tooltipHandler != null )
                {
                    tooltipHandler.Target = this;
                }
                CursorSettings.instance.Target = this;
            }
        }

        /// <summary>
        /// Applies active styles when interactable, and a left press also arms dragging. The OnDown
        /// sound plays for any mouse button.
        /// </summary>
        public override void OnPointerDown(PointerEventData eventData)
        {
            if ( logger.IsDebugEnabled ) logger.Debug("OnPointerDown for: " + gameObject.name );

            base.OnPointerDown(eventData);

            if( this.IsInteractable() ) {
                if( childrenText != null )
                {
                    for( int i = 0; i < childrenText.Count; ++i )
                    {
                        childrenText[i].customFontStyle = activeStyles[i];
                        childrenText[i].ApplyStyle();
                    }
                }
            }

            // Only the left button arms dragging. The start point is taken in the parent canvas's
            // local space, as Update takes the pointer, so the threshold is measured in one space.
            if ( eventData.button == PointerEventData.InputButton.Left )
            {
                _isDown = true;
                if( _enableDragging )
                {
                    Vector2 startPoint;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(ParentCanvas.transform as RectTransform, InputEx.instance.MousePosition, ParentCanvas.worldCamera, out startPoint);
                    _startDragPos = startPoint;
                }
            }

            _PlaySoundEvent(ButtonSoundEvent.ButtonSoundEventType.OnDown);
        }

        /// <summary>
        /// Reverses OnPointerEnter: child texts return to their own styles, the hover end callback
        /// runs and the exit sound plays. The tooltip and cursor targets are cleared only if this
        /// button holds them.
        /// </summary>
        public override void OnPointerExit(PointerEventData eventData)
        {
            if ( logger.IsDebugEnabled ) logger.Debug("OnPointerExit for: " + gameObject.name );

            base.OnPointerExit(eventData);

            if( this.IsInteractable() ) {
	            if( childrenText != null )
	            {
	                for( int i = 0; i < childrenText.Count; ++i )
	                {
	                    childrenText[i].ResetStyle();
	                    childrenText[i].ApplyStyle();
	                }
	            }
	        }

            _isPointerWithin = false;
            if( _hoverEndCallback != null )
            {
                _hoverEndCallback.Invoke();
            }

            _PlaySoundEvent(ButtonSoundEvent.ButtonSoundEventType.OnPointerExit);

            if( TooltipEnabled && tooltipHandler != null && ReferenceEquals(tooltipHandler.Target, this) )
            {
                tooltipHandler.Target = null;
            }
            if( CursorSettings.instance.Target == this )
            {
                CursorSettings.instance.Target = null;
            }
        }
        /// <summary>
        /// Restores hover styles when interactable. A left release ends any drag; the OnDragEnd
        /// sound and the release function run only if dragging had begun and a release function is
        /// set. Other mouse buttons leave the drag state alone, and the OnUp sound plays for every
        /// button.
        /// </summary>
        public override void OnPointerUp(PointerEventData eventData)
        {
            if ( logger.IsDebugEnabled ) logger.Debug("OnPointerUp for: " + gameObject.name );

            base.OnPointerUp(eventData);

            if( this.IsInteractable() )
            {
                if( childrenText != null )
                {
                    for( int i = 0; i < childrenText.Count; ++i )
                    {
                        childrenText[i].customFontStyle = hoverStyles[i];
                        childrenText[i].ApplyStyle();
                    }
                }
            }

            if ( eventData.button == PointerEventData.InputButton.Left )
            {
                if( _isDown && _isDragging )
                {
                    if( _dragReleaseFunction != null )
                    {
                        _PlaySoundEvent(ButtonSoundEvent.ButtonSoundEventType.OnDragEnd);
                        _dragReleaseFunction.Invoke();
                    }
                }

                // Cleared even when no drag happened, so the next press measures the threshold
                // afresh.
                _isDown = false;
                _isDragging = false;
            }

            _PlaySoundEvent(ButtonSoundEvent.ButtonSoundEventType.OnUp);
        }

        /// <summary>
        /// The sound and the callbacks for the clicked mouse button run only when interactable. A
        /// click hides this button's tooltip either way.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            if ( logger.IsDebugEnabled ) logger.Debug("OnPointerClick for: " + gameObject.name );

            base.OnPointerClick(eventData);

            if( this.IsInteractable() ) {
                _PlaySoundEvent(ButtonSoundEvent.ButtonSoundEventType.OnClick);
                _RaiseClickEvent(eventData.button);
            }

            if( TooltipEnabled && tooltipHandler != null && ReferenceEquals(tooltipHandler.Target, this) )
            {
                tooltipHandler.Target = null;
            }
        }

        /// <summary>
        /// Picks one sound of the type at random. The int Range excludes its upper bound, so with 3
        /// sounds the index is 0, 1 or 2. A type with no entry, or a map not yet built, plays
        /// nothing. The entry is written back so any state PlaySound changed is kept if
        /// ButtonSoundEvent is a value type.
        /// </summary>
        private void _PlaySoundEvent(ButtonSoundEvent.ButtonSoundEventType type_)
        {
            if( _soundEventsMap != null && _soundEventsMap.ContainsKey(type_) )
            {
                int index = UnityEngine.Random.Range( 0, _soundEventsMap[type_].Count );
                ButtonSoundEvent soundEvent = _soundEventsMap[type_][index];
                soundEvent.PlaySound();
                _soundEventsMap[type_][index] = soundEvent;
            }
        }
    
        /// <summary>
        /// Replaces both hover callbacks, and null turns one off. They run from OnPointerEnter and
        /// OnPointerExit even when the button is not interactable.
        /// </summary>
        public void SetHoverEvents( Action hoverStartCallback_, Action hoverEndCallback_ )
        {
            _hoverStartCallback = hoverStartCallback_;
            _hoverEndCallback = hoverEndCallback_;
        }

        /// <summary>
        /// Replaces whatever is registered for that mouse button with this single callback.
        /// </summary>
        public void SetClickEvent( Action callback_, PointerEventData.InputButton inputButton_ = PointerEventData.InputButton.Left ) {
            AddClickEvent(callback_, inputButton_, true);
        }

        public void AddClickEvent( Action callback_, bool clearExisting_ )
        {
            AddClickEvent( callback_, PointerEventData.InputButton.Left, clearExisting_ );
        }

        /// <summary>
        /// A null callback becomes a no-op, so every stored entry can be invoked without a null
        /// check. With clearExisting_ false the delegates combine: adding A then B for Left runs A
        /// then B on a left click.
        /// </summary>
        public void AddClickEvent( Action callback_, PointerEventData.InputButton inputButton_ = PointerEventData.InputButton.Left, bool clearExisting_ = false )
        {
            if( callback_ == null )
            {
                callback_ = _Callback_DoNothing;
            }

            if( _callbacks == null )
            {
                _callbacks = new Dictionary<PointerEventData.InputButton, Action>(3, new PointerInputButtonComparer());
            }

            if( !_callbacks.ContainsKey(inputButton_) )
            {
                _callbacks.Add(inputButton_, callback_);
            }
            else
            {
                if( clearExisting_ )
                {
                    _callbacks[inputButton_] = callback_;
                }
                else
                {
                    _callbacks[inputButton_] += callback_;
                }
            }
        }

        /// <summary>
        /// Drops the whole dictionary, and the next AddClickEvent recreates it. Hover callbacks are
        /// cleared too unless clearHoverEvents_ is false.
        /// </summary>
        public void ClearClickEvents( bool clearHoverEvents_ = true )
        {
            if( _callbacks != null )
            {
                _callbacks.Clear();
            }
            _callbacks = null;

            if( clearHoverEvents_ )
            {
                _hoverStartCallback = null;
                _hoverEndCallback = null;
            }
        }

        private void _RaiseClickEvent( PointerEventData.InputButton button_ )
        {
            if( _callbacks != null && _callbacks.ContainsKey(button_) )
            {
                _callbacks[button_].Invoke();
            }
        }

        /// <summary>
        /// With no previous state, only the new state's Start event fires. States without a case
        /// raise nothing, and null UnityEvents are skipped.
        /// </summary>
        private void _RaiseSelectionStateEvent( Nullable<Selectable.SelectionState> lastState_, Selectable.SelectionState newState_ )
        {
            if( lastState_ != null && lastState_.Value != newState_ )
            {
                switch( lastState_.Value ) {
                    case Selectable.SelectionState.Normal: {
                        if( onNormalEnd != null ) {
                            onNormalEnd.Invoke();
                        }
                    break; }

                    case Selectable.SelectionState.Highlighted: {
                        if( onHoverEnd != null ) {
                            onHoverEnd.Invoke();
                        }
                    break; }

                    case Selectable.SelectionState.Pressed: {
                        if( onPressedEnd != null ) {
                            onPressedEnd.Invoke();
                        }
                    break; }

                    case Selectable.SelectionState.Disabled: {
                        if( onDisabledEnd != null ) {
                            onDisabledEnd.Invoke();
                        }
                    break; }
                }
            }

            if( lastState_ == null || lastState_.Value != newState_ )
            {
                switch( newState_ ) {
                    case Selectable.SelectionState.Normal: {
                        if( onNormalStart != null ) {
                            onNormalStart.Invoke();
                        }
                    break; }

                    case Selectable.SelectionState.Highlighted: {
                        if( onHoverStart != null ) {
                            onHoverStart.Invoke();
                        }
                    break; }

                    case Selectable.SelectionState.Pressed: {
                        if( onPressedStart != null ) {
                            onPressedStart.Invoke();
                        }
                    break; }

                    case Selectable.SelectionState.Disabled: {
                        if( onDisabledStart != null ) {
                            onDisabledStart.Invoke();
                        }
                    break; }
                }
            }
        }

        private void _Callback_DoNothing() {}
    }
}
