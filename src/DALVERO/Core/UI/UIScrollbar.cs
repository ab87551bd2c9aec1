/*
 * Builds and drives a thin, draggable scroll track beside a ScrollingPoolList or PaginatedList,
 * with a child UIButton as the thumb. The list side calls SetScrollPercent with a position and a
 * visible fraction, which sizes the thumb and places it unless a drag is under way. During a drag,
 * FollowMouse moves the thumb, _RestrictButtonPosition clamps it to the track, and
 * _GetScrollPercent turns its position back into a 0 to 1 value sent through
 * Event_SetScrollPercentage. _mode decides which of the two list fields is read and whether the
 * track runs vertically or horizontally; paginated lists are always vertical. The list field
 * matching _mode must be set, by Rebuild or serialized, before SetScrollPercent or a drag reads
 * it.
 */
namespace DALVERO.Core.UI {
    using System;

    using UnityEngine;
    using UnityEngine.UI;

    using DALVERO.SharedCore;
    using DALVERO.SharedCore.Attributes;

    /// <summary>
    /// UIScrollbar
    /// Scrollbar for mobile.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class UIScrollbar : MonoBehaviour
    {
        /// <summary>
        /// Chooses which list field drives the bar; PaginatedList mode always lays the bar out
        /// vertically.
        /// </summary>
        public enum ScrollBarMode
        {
            ScrollingPoolList,
            PaginatedList
        }

        #region Events

        /// <summary>
        /// Raised with the thumb's scroll fraction, 0 at the top or left and 1 at the bottom or
        /// right, on each drag step and at drag end. While it has no listener, LateUpdate still
        /// clamps the thumb but nothing is reported.
        /// </summary>
        public Action<float> Event_SetScrollPercentage;

        #endregion // Events

        #region Fields

        /// <summary>
        /// The thumb; _Build creates one as a child when none is set, and SetScrollPercent rebuilds
        /// if it is missing.
        /// </summary>
        [SerializeField]
        protected UIButton _button = null;

        [SerializeField]
        protected ScrollBarMode _mode = ScrollBarMode.ScrollingPoolList;

        [InspectorHide("_IsScrollingPoolList")]
        [SerializeField]
        protected ScrollingPoolList _list = null;
        [InspectorHide("_IsPaginatedList")]
        [SerializeField]
        protected PaginatedList _pageList = null;

        /// <summary>
        /// Added to the thumb in Start or on the first drag, and enabled only between _DragBegin
        /// and _DragEnd, so the thumb follows the pointer only while dragged.
        /// </summary>
        [NonSerialized]
        protected FollowMouse _buttonFollowMouse = null;

        /// <summary>
        /// While true, SetScrollPercent still resizes the thumb but leaves its position to the
        /// drag.
        /// </summary>
        private bool _isDragging = false;
        private Vector2 _startAnchoredPos = Vector2.zero;
        
        protected bool _IsScrollingPoolList()
        {
            return _mode == ScrollBarMode.ScrollingPoolList;
        }

        protected bool _IsPaginatedList()
        {
            return _mode == ScrollBarMode.PaginatedList;
        }

        #endregion // Fields

        #region Properties

        /// <summary>
        /// RequireComponent makes Unity give this object a RectTransform, so the cast here does not
        /// fail.
        /// </summary>
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        #endregion // Properties

        #region Init

        /// <summary>
        /// Creates a scrollbar for a pooled list: the object is parented beside the list, built and
        /// laid out for the list's direction, then moved under the list, and the list receives it
        /// through ScrollBar.
        /// </summary>
        public static UIScrollbar CreateUIScrollBar(ScrollingPoolList list_)
        {
            GameObject scrollbarGO = new GameObject("UIScrollbar");

            if (list_ != null)
            {
                scrollbarGO.transform.SetParent(list_.transform.parent);
            }

            UIScrollbar scrollbar = scrollbarGO.AddComponent<UIScrollbar>();
            scrollbar.Rebuild(list_);
            scrollbarGO.transform.localScale = Vector3.one;
            // Keeps x and y of the local position but sets z to 0, so the bar is not offset in
            // depth from its parent.
            scrollbarGO.transform.localPosition = Vector3.Scale(scrollbarGO.transform.localPosition, new Vector3(1.0f, 1.0f, 0.0f));
            scrollbarGO.transform.SetParent(list_.transform);
            list_.ScrollBar = scrollbar;
            return scrollbar;
        }

        /// <summary>
        /// Same steps as the pooled-list overload, except that nothing on the paginated list is
        /// handed the new scrollbar.
        /// </summary>
        public static UIScrollbar CreateUIScrollBar(PaginatedList paginatedList_)
        {
            GameObject scrollbarGO = new GameObject("UIScrollbar");

            if (paginatedList_ != null)
            {
                scrollbarGO.transform.SetParent(paginatedList_.transform.parent);
            }

            UIScrollbar scrollbar = scrollbarGO.AddComponent<UIScrollbar>();
            scrollbar.Rebuild(paginatedList_);
            scrollbarGO.transform.localScale = Vector3.one;
            scrollbarGO.transform.localPosition = Vector3.Scale(scrollbarGO.transform.localPosition, new Vector3(1.0f, 1.0f, 0.0f));
            scrollbarGO.transform.SetParent(paginatedList_.transform);
            return scrollbar;
        }
        
        /// <summary>
        /// Hooks the drag callbacks and prepares the thumb: navigation is turned off so keyboard or
        /// gamepad moves do not select it, and FollowMouse is added but disabled until a drag
        /// starts.
        /// </summary>
        public void Start()
        {
            _RefreshDragEvents();

            if(_button != null)
            {
                Util.SetNavigationMode(_button, Navigation.Mode.None);
                _buttonFollowMouse = Util.GetOrAddComponent<FollowMouse>(_button);
                _buttonFollowMouse.enabled = false;
            }
        }

        
        /// <summary>
        /// Turns on dragging for the thumb and routes its begin, step and end callbacks to the Drag
        /// methods; with no thumb yet it does nothing.
        /// </summary>
        protected void _RefreshDragEvents()
        {
            if (_button != null)
            {
                _button.EnableDragging = true;
                _button.SetDragFunctions( _DragBegin,
                                          _DragFunction,
                                          _DragEnd);
            }
        }

        /// <summary>
        /// Switches to paginated mode and builds a vertical track; with a null list only the thumb
        /// and track image are made. The drag callbacks are hooked afterwards by Start.
        /// </summary>
        public virtual void Rebuild(PaginatedList paginatedList_)
        {
            _mode = ScrollBarMode.PaginatedList;
            _pageList = paginatedList_;

            _Build();

            if (paginatedList_ != null)
            {
                _Build_Vertical();
            }
        }

        /// <summary>
        /// Switches to pooled-list mode, builds the parts, lays them out for the list's direction
        /// and re-hooks the drag callbacks, since _Build may have just created the thumb.
        /// </summary>
        public virtual void Rebuild(ScrollingPoolList list_)
        {
            _mode = ScrollBarMode.ScrollingPoolList;
            _list = list_;

            _Build();

            if (list_ != null)
            {
                if (list_.ScrollDirection == ScrollingPoolList.ScrollingDirection.Vertical)
                {
                    _Build_Vertical();
                }
                else
                {
                    _Build_Horizontal();
                }
            }

            _RefreshDragEvents();
        }

        /// <summary>
        /// Creates only the missing parts: a thumb child when _button is null and a gray Image on
        /// this object as the track. An existing thumb or Image is kept unchanged.
        /// </summary>
        protected void _Build()
        {
            if (_button == null)
            {
                var go = new GameObject("ScrollbarButton");
                _button = go.AddComponent<UIButton>();
                go.AddComponent<RectTransform>();
                _button.transform.SetParent(transform);
            }

            var img = GetComponent<Image>();
            if (img == null)
            {
                img = gameObject.AddComponent<Image>();
                // Anchors 0 to 1 with zero sizeDelta stretch the track over its parent;
                // _Build_Vertical or _Build_Horizontal then replaces these anchors when a list is
                // given.
                img.rectTransform.anchorMin = Vector2.zero;
                img.rectTransform.anchorMax = Vector2.one;
                img.rectTransform.sizeDelta = Vector2.zero;
                img.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
            }
        }

        /// <summary>
        /// Vertical layout: the thumb spans the track's width, is 32 units tall and starts
        /// centered. The track is 8 units wide, anchored along its parent's right edge and shifted
        /// 8 units right.
        /// </summary>
        protected void _Build_Vertical()
        {
            var buttonRT = _button.transform as RectTransform;
            var selfRT = transform as RectTransform;

            buttonRT.anchorMin = new Vector2(0.0f, 0.5f);
            buttonRT.anchorMax = new Vector2(1.0f, 0.5f);
            buttonRT.sizeDelta = new Vector2(0.0f, 32.0f);
            buttonRT.anchoredPosition = Vector2.zero;

            selfRT.anchorMin = new Vector2(1.0f, 0.0f);
            selfRT.anchorMax = new Vector2(1.0f, 1.0f);
            selfRT.sizeDelta = new Vector2(8.0f, 0.0f);
            selfRT.anchoredPosition = Vector2.right * 8.0f;
        }

        /// <summary>
        /// Horizontal layout: the thumb spans the track's height and is 32 units wide. The track is
        /// 8 units tall, anchored along its parent's bottom edge and shifted 8 units down.
        /// </summary>
        protected void _Build_Horizontal()
        {
            var buttonRT = _button.transform as RectTransform;
            var selfRT = transform as RectTransform;

            buttonRT.anchorMin = new Vector2(0.5f, 0.0f);
            buttonRT.anchorMax = new Vector2(0.5f, 1.0f);
            buttonRT.sizeDelta = new Vector2(32.0f, 0.0f);
            buttonRT.anchoredPosition = Vector2.zero;
            
            selfRT.anchorMin = new Vector2(0.0f, 0.0f);
            selfRT.anchorMax = new Vector2(1.0f, 0.0f);
            selfRT.sizeDelta = new Vector2(0.0f, 8.0f);
            selfRT.anchoredPosition = Vector2.up * -8.0f;
        }

        #endregion // Init

        /// <summary>
        /// Maps a scroll position and visible fraction onto the thumb. A NaN position counts as 1,
        /// the position is clamped to 0..1 and the fraction to 0.01..1, so the thumb never exceeds
        /// the track nor shrinks to zero. Example, vertical: a 200-tall track with fraction 0.25
        /// gives a 50-tall thumb and max 150; percent 0.4 puts it at 75 - 60 = 15 above center.
        /// </summary>
        public void SetScrollPercent(float percent_, float viewablePercentage_)
        {
            if(float.IsNaN(percent_))
            {
                percent_ = 1;
            }
            
            percent_ = Mathf.Max(0, Mathf.Min(1.0f, percent_));
            viewablePercentage_ = Mathf.Max(0.01f, Mathf.Min(1.0f, viewablePercentage_));

            // Lazily builds the parts for the current mode when no thumb exists yet.
            if (_button == null)
            {
                if (_mode == ScrollBarMode.ScrollingPoolList)
                {
                    Rebuild(_list);
                }
                else
                {
                    Rebuild(_pageList);
                }
            }           

            var selfRT = transform as RectTransform;
            var buttonRT = _button.transform as RectTransform;
            if (_mode == ScrollBarMode.ScrollingPoolList)
            {
                var scrollDirection = _list.ScrollDirection;
                if (scrollDirection == ScrollingPoolList.ScrollingDirection.Vertical)
                {
                    // The thumb height is set first because max below reads the thumb's rect,
                    // which follows sizeDelta at once because its y anchors are both 0.5.
                    buttonRT.sizeDelta = new Vector3(0.0f, selfRT.rect.size.y * viewablePercentage_, 0.0f);
                    if(_isDragging == false)
                    {
                        float max = selfRT.rect.size.y - buttonRT.rect.size.y;
                        // A NaN span is replaced by a fixed fallback so the position stays a
                        // number.
                        if(float.IsNaN(max))
                        {
                            max = 999;
                        }

                        // Percent 0 puts the thumb at the top (+max/2) and 1 at the bottom
                        // (-max/2); _GetScrollPercent inverts this.
                        _button.transform.localPosition = Vector3.up * ((max / 2.0f) - (max * percent_));
                    }
                }
                else
                {
                    buttonRT.sizeDelta = new Vector3(selfRT.rect.size.x * viewablePercentage_, 0.0f, 0.0f);
                    if (_isDragging == false)
                    {
                        float max = selfRT.rect.size.x - buttonRT.rect.size.x;
                        if(float.IsNaN(max))
                        {
                            max = 999;
                        }

                        // Horizontal is mirrored: percent 0 is the left end (-max/2) and 1 the
                        // right end.
                        _button.transform.localPosition = Vector3.right * ((max * percent_) - (max / 2.0f));
                    }
                }
            }
            else
            {
                // Paginated lists use only the vertical mapping.
                buttonRT.sizeDelta = new Vector3(0.0f, selfRT.rect.size.y * viewablePercentage_, 0.0f);
                if (_isDragging == false)
                {
                    float max = selfRT.rect.size.y - buttonRT.rect.size.y;
                    if(float.IsNaN(max))
                    {
                        max = 999;
                    }

                    _button.transform.localPosition = Vector3.up * ((max / 2.0f) - (max * percent_));
                }
            }
        }

        #region Drag

        /// <summary>
        /// Starts a drag: it records the thumb's anchored position and makes sure FollowMouse
        /// exists in case Start has not run. It then sets the lock flags and enables FollowMouse.
        /// </summary>
        private void _DragBegin( Vector3 pos_)
        {
            _isDragging = true;
            _startAnchoredPos = _button.rectTransform.anchoredPosition;

            if (_buttonFollowMouse == null)
            {
                _buttonFollowMouse = Util.GetOrAddComponent<FollowMouse>(_button);
            }

            // LockX is set for vertical tracks, including every paginated list, and LockY for
            // horizontal pooled lists, so the flag for the axis across the track is the one set.
            _buttonFollowMouse.LockX = (_mode == ScrollBarMode.PaginatedList) || (_list != null && _list.ScrollDirection == ScrollingPoolList.ScrollingDirection.Vertical);
            _buttonFollowMouse.LockY = (_mode == ScrollBarMode.ScrollingPoolList) && (_list != null && _list.ScrollDirection == ScrollingPoolList.ScrollingDirection.Horizontal);
            _buttonFollowMouse.enabled = true;
        }

        /// <summary>
        /// Ends a drag: stops following and, when someone listens, clamps the thumb and reports its
        /// final fraction.
        /// </summary>
        private void _DragEnd()
        {
            _isDragging = false;
            _buttonFollowMouse.enabled = false;

            if(Event_SetScrollPercentage != null)
            {
                _RestrictButtonPosition();
                Event_SetScrollPercentage(_GetScrollPercent());
            }
        }

        /// <summary>
        /// Each drag step clamps the thumb before reading its fraction, so the reported value stays
        /// within 0..1.
        /// </summary>
        private void _DragFunction(Vector3 startPos, Vector3 currPos, Vector3 velocity)
        {
            if(Event_SetScrollPercentage != null)
            {
                _RestrictButtonPosition();
                Event_SetScrollPercentage(_GetScrollPercent());
            }
        }

        /// <summary>
        /// Runs after every Update of the frame, so a thumb moved out of range during that frame is
        /// clamped before it is drawn.
        /// </summary>
        protected virtual void LateUpdate()
        {
            _RestrictButtonPosition();
        }

        /// <summary>
        /// Clamps the thumb's anchored position to plus or minus half the free span along the track
        /// and sets the other axis to 0; a thumb already in range is left untouched. Example: a 200
        /// track with a 50 thumb gives max 75, so y 90 becomes 75.
        /// </summary>
        private void _RestrictButtonPosition()
        {
            Vector2 max = (rectTransform.rect.size - _button.rectTransform.rect.size) / 2.0f;
            if (_mode == ScrollBarMode.ScrollingPoolList)
            {
                bool isVertical = _list.ScrollDirection == ScrollingPoolList.ScrollingDirection.Vertical;
                if (isVertical)
                {
                    if (_button.rectTransform.anchoredPosition.y > max.y)
                    {
                        _button.rectTransform.anchoredPosition = new Vector2(0, max.y);
                    }
                    else if (_button.rectTransform.anchoredPosition.y < -max.y)
                    {
                        _button.rectTransform.anchoredPosition = new Vector2(0, -max.y);
                    }
                }
                else
                {
                    if (_button.rectTransform.anchoredPosition.x > max.x)
                    {
                        _button.rectTransform.anchoredPosition = new Vector2(max.x, 0);
                    }
                    else if (_button.rectTransform.anchoredPosition.x < -max.x)
                    {
                        _button.rectTransform.anchoredPosition = new Vector2(-max.x, 0);
                    }
                }
            }
            else
            {
                if (_button.rectTransform.anchoredPosition.y > max.y)
                {
                    _button.rectTransform.anchoredPosition = new Vector2(0, max.y);
                }
                else if (_button.rectTransform.anchoredPosition.y < -max.y)
                {
                    _button.rectTransform.anchoredPosition = new Vector2(0, -max.y);
                }
            }
        }
        
        /// <summary>
        /// Inverse of the SetScrollPercent mapping, using half spans. Example: max 75 and y 15 give
        /// (75 - 15) / 150 = 0.4. A zero half span, when the thumb fills the track, is replaced by
        /// 0.01 to avoid dividing by zero; y 0 then reads 0.5.
        /// </summary>
        private float _GetScrollPercent()
        {
            Vector2 max = (rectTransform.rect.size - _button.rectTransform.rect.size) / 2.0f;
            if (_mode == ScrollBarMode.ScrollingPoolList)
            {
                bool isVertical = _list.ScrollDirection == ScrollingPoolList.ScrollingDirection.Vertical;
                if (isVertical)
                {
                    if(max.y == 0.0f)
                    {
                        max.y = 0.01f;
                    }
                    return (max.y - _button.rectTransform.anchoredPosition.y) / (max.y * 2.0f);
                }
                else
                {
                    if(max.x == 0.0f)
                    {
                        max.x = 0.01f;
                    }
                    // Horizontal: x at -max reads 0 and x at +max reads 1.
                    return (max.x + _button.rectTransform.anchoredPosition.x) / (max.x * 2.0f);
                }
            }
            else
            {
                if(max.y == 0.0f)
                {
                    max.y = 0.01f;
                }
                return (max.y - _button.rectTransform.anchoredPosition.y) / (max.y * 2.0f);
            }
        }

        #endregion // Drag
    }
}
