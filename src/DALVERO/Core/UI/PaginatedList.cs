/*
 * Shows a window onto a list of arbitrary objects as a grid of spawner cells, and scrolls that
 * window with buttons, the mouse wheel or a scrollbar. Items live in _data, and _startingIndex
 * marks the item shown in the first cell. Refresh pairs each cell's spawner with the next visible
 * item, reusing or spawning an element, and despawns cells left without data. _GenerateSpawners
 * rebuilds the grid by subdividing the list parent's rect. LateUpdate rebuilds it when the rect
 * size changes, and it handles wheel input and smooth-scroll easing. _listParent must exist before
 * any grid build or auto-resizing Refresh, because both read its transform.
 */
#pragma warning disable 0649

using System;
using System.Collections;
using System.Collections.Generic;
using DALVERO.SharedCore;

namespace DALVERO.Core.UI
{
  /// <summary>
  /// LateUpdate also runs in the editor because of this attribute, so it branches on Util.IsEditing
  /// to keep input handling and easing out of edit mode.
  /// </summary>
  [UnityEngine.ExecuteInEditMode]
  public class PaginatedList : PoolObject, IDataDialog, IRowCount, IColumnCount, IToggleableScrollbar,
    UnityEngine.EventSystems.IPointerEnterHandler, UnityEngine.EventSystems.IPointerExitHandler
  {
    /// <summary>
    /// Passed to UIUtil.CreateUniformSubdivision as a columns-first flag, so it decides whether
    /// consecutive data items run down a column or across a row.
    /// </summary>
    public enum DirectionOrder
    {
      ColumnsFirst,
      RowsFirst
    }

    public enum VerticalOrder
    {
      TopToBottom,
      BottomToTop,
    }

    public enum HorizontalOrder
    {
      LeftToRight,
      RightToLeft,
    }

    /// <summary>
    /// Chooses how many items one button press moves the window; ScrollingInterval maps each value
    /// to a count.
    /// </summary>
    public enum ScrollType
    {
      ByColumn,
      ByRow,
      ByPage,
      Custom,
    }

    /// <summary>
    /// Only Static is tested anywhere in this class, so Dynamic and DynamicExpand both derive the
    /// grid size from the rect and the dynamic element size.
    /// </summary>
    public enum RowColumnMode
    {
      Static,
      Dynamic,
      DynamicExpand,
    }
    
    #region Runtime serialized fields
    [UnityEngine.SerializeField]
    protected UIButton _button_next;
    [UnityEngine.SerializeField]
    protected UIButton _button_prev;
    [UnityEngine.SerializeField]
    protected UnityEngine.GameObject _listParent;
    [NonSerialized]
    protected UnityEngine.CanvasGroup _listParentCanvasGroup;
    [UnityEngine.Tooltip("The main element spawners")]
    [UnityEngine.SerializeField]
    protected List<PoolObjectSpawner> _elementSpawners = new List<PoolObjectSpawner>();

    [UnityEngine.SerializeField]
    protected DirectionOrder _directionOrder; // note: this could sort of be derived if we had 2d lists of spawners instead of 1d lists

    [UnityEngine.SerializeField]
    protected HorizontalOrder _horizontalOrder;

    [UnityEngine.SerializeField]
    protected VerticalOrder _verticalOrder;
    
    /// <summary>
    /// Extra cells outside the viewport, filled with the items just before and after the page for
    /// smooth scrolling; _CreatePaddingSpawners only fills these lists for ByColumn.
    /// </summary>
    [UnityEngine.SerializeField]
    protected List<PoolObjectSpawner> _paddingSpawners_prev;
    [UnityEngine.SerializeField]
    protected List<PoolObjectSpawner> _paddingSpawners_next;
    /// <summary>
    /// Containers for the padding cells, placed above and below the list parent; their heights also
    /// bound the smooth-scroll offset.
    /// </summary>
    [NonSerialized]
    protected UnityEngine.RectTransform _paddingParent_prev;
    [NonSerialized]
    protected UnityEngine.RectTransform _paddingParent_next;

    [DALVERO.SharedCore.Attributes.InspectorHide("_IsCustomScrollType")]
    [UnityEngine.SerializeField]
    protected int _customScrollingInterval = 1; // the amount of elements to scroll per button press if the scroll type is Custom

    [UnityEngine.SerializeField]
    protected ScrollType _scrollType;

    [UnityEngine.SerializeField]
    protected UIScrollbar _scrollbar;
    
    [UnityEngine.SerializeField]
    protected PaginatedListSettings _settings;
    
    /// <summary>
    /// Prefab used by the last Refresh; when a new prefab differs from it, Refresh respawns every
    /// element instead of reusing the spawned ones.
    /// </summary>
    [NonSerialized]
    protected AssetManagerRef _currentElementPrefab = new AssetManagerRef();

    // should the scrollbar be automatically hidden if there is no additional data to scroll?
    [UnityEngine.SerializeField]
    protected bool _autoToggleScrollbar;

    [UnityEngine.SerializeField]
    protected UnityEngine.Events.UnityEvent _event_scrollbarToggledOn;
    [UnityEngine.SerializeField]
    protected UnityEngine.Events.UnityEvent _event_scrollbarToggledOff;
    #endregion

    #region Runtime non-serialized fields
    // internal
    [NonSerialized]
    protected List<IPoolObject> _spawnedObjects = new List<IPoolObject>();

    /// <summary>
    /// Grid size from the last rect-size check; _OnRectSizeChanged rebuilds the spawners only when
    /// either count differs from these.
    /// </summary>
    [NonSerialized]
    protected int _lastColumnCount;
    [NonSerialized]
    protected int _lastRowCount;
    /// <summary>
    /// Index into _data of the item in the first cell; _ClampStartingIndex keeps it within [0,
    /// LastStartingIndex] and snaps it to the scrolling interval.
    /// </summary>
    [NonSerialized]
    protected int _startingIndex;
    [NonSerialized]
    protected UnityEngine.RectTransform _rectTransform;
    [NonSerialized]
    protected UnityEngine.Camera _uiCamera;
    [NonSerialized]
    protected ITooltipHandler _tooltipHandler;
    [NonSerialized]
    protected FuncRef<object, string> _tooltipFunc = new FuncRef<object, string>();
    [NonSerialized]
    protected FuncRef<object, IEnumerable<IDisplayImage>> _tooltipIconFunc = new FuncRef<object, IEnumerable<IDisplayImage>>();
    /// <summary>
    /// Edit-mode change detection: LateUpdate compares these with the settings and pushes any new
    /// prefab or scale to the existing spawners.
    /// </summary>
    [NonSerialized]
    private AssetManagerRef _last_defaultElementPrefab = new AssetManagerRef();
    [NonSerialized]
    private UnityEngine.Vector3 _last_defaultElementScale = UnityEngine.Vector3.one;
    #endregion
    
    #region Runtime events
    public virtual Action<object> Event_DataSelected { get; set; }
    public virtual Action<object> Event_DataSelected_Alt { get; set; }
    /// <summary>
    /// Raised for every element after its data, click handlers and tooltip are set, including
    /// padding cells.
    /// </summary>
    public Action<PoolObject, object> Event_OnSetElementData;
    public Action<PoolObject> Event_OnElementSpawn;
    public Action Event_OnRefresh;
    #endregion


    #region Runtime properties

    #region UI
    public bool Interactable
    {
      get
      {
        // GetComponentInChildren also searches this object, so the group read is the first one
        // found here or below, possibly the list parent's group that gates wheel scrolling.
        UnityEngine.CanvasGroup cg = GetComponentInChildren<UnityEngine.CanvasGroup>();
        // With no CanvasGroup anywhere, the list counts as interactable.
        return cg == null || cg.interactable;
      }
      set
      {
        UnityEngine.CanvasGroup cg = GetComponentInChildren<UnityEngine.CanvasGroup>();
        if (cg != null)
        {
          cg.interactable = value;
        }
      }
    }

    public void OnPointerEnter(UnityEngine.EventSystems.PointerEventData eventData)
    {
      // Hovering makes the list interactable and leaving makes it non-interactable; when the group
      // found is the list parent's, wheel scrolling then works only under the pointer.
      Interactable = true;
    }

    public void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
      Interactable = false;
    }

    public bool SmoothScrollingEnabled
    {
      get
      {
        return _settings.smoothScrollingEnabled;
      }
      // Only the setting changes here; padding spawners appear or go away at the next grid build,
      // not at once.
      set
      {
        if(value)
        {
          _EnableSmoothScrolling();
        }
        else
        {
          _DisableSmoothScrolling();
        }
      }
    }

    /// <summary>
    /// This base list has no header: the getter always returns an empty string and the setter
    /// discards the value.
    /// </summary>
    public virtual string Header
    {
      get
      {
        return string.Empty;
      }
      set
      {
      }
    }

    protected bool _IsCustomScrollType()
    {
      return _scrollType == ScrollType.Custom;
    }

    public int ScrollingInterval
    {
      // With a 3-column, 4-row grid, ByColumn steps 3 items, ByRow steps 4, and ByPage steps all
      // 12 cells.
      get
      {
        switch(_scrollType)
        {
          case ScrollType.ByColumn:
            return ColumnCount;
          case ScrollType.ByRow:
            return RowCount;
          case ScrollType.ByPage:
            return _elementSpawners.Count;
          case ScrollType.Custom:
            return _customScrollingInterval;
          default:
            return ColumnCount;
        }
      }
    }

    public int NumberOfScrollableIndices
    {
      get
      {
        if(_data == null || _data.Count == 0)
        {
          return 0;
        }
        // Integer division drops any remainder; 10 items with an interval of 3 give 3.
        return _data.Count / ScrollingInterval;
      }
    }
    #endregion
    
    #region Scrollbar

    public virtual UIScrollbar Scrollbar
    {
      get
      {
        return _scrollbar;
      }
      set
      {
        // Hooks the scrollbar's callback so dragging it moves the window; Refresh sets the same
        // callback again on each call.
        _scrollbar = value;
        if(_scrollbar != null)
        {
          _scrollbar.Event_SetScrollPercentage = _Event_SetScrollPercentage;
        }
      }
    }

    public virtual void ShowScrollbar(bool show_)
    {
      // Acts only when the requested state differs from the current one, so the toggle events fire
      // on changes rather than on every call.
      if (_scrollbar != null && _scrollbar.gameObject.activeInHierarchy != show_)
      {

        UnityEngine.GameObject go = _scrollbar.gameObject;
        go.SetActive(show_);
        if(show_)
        {
          if(_event_scrollbarToggledOn != null)
          {
            _event_scrollbarToggledOn.Invoke();
          }
        }
        else
        {
          if(_event_scrollbarToggledOff != null)
          {
            _event_scrollbarToggledOff.Invoke();
          }
        }
      }
    }

    public bool AutoToggleScrollbar
    {
      get
      {
        return _autoToggleScrollbar;
      }
      set
      {
        _autoToggleScrollbar = value;
        if(_autoToggleScrollbar)
        {
          // The scrollbar is needed only when there are more items than cells.
          ShowScrollbar(_data != null && _data.Count > _elementSpawners.Count);
        }
      }
    }

    #endregion

    public virtual AssetManagerRef CurrentElementPrefab
    {
      get
      {
        return _currentElementPrefab;
      }
      set
      {
        // Refresh stores the new prefab as current and, since it differs, respawns the spawned
        // elements with it.
        if(value != _currentElementPrefab)
        {
          Refresh(value);
        }
      }
    }


    /// <summary>
    /// Last allowed value of _startingIndex, rounded up to a multiple of the interval so the final
    /// page is still reachable by whole steps.
    /// </summary>
    protected int LastStartingIndex
    {
      get
      {
        if(_data == null || _elementSpawners == null)
        {
          return 0;
        }

        if(ScrollingInterval > 1)
        {
          // With 10 items, 6 cells and an interval of 3, this gives 4; 4 % 3 is 1, so it becomes
          // 7, then 7 - 1 = 6, and the last page starts at item 6.
          int last = _data.Count - _elementSpawners.Count;
          if(last % ScrollingInterval > 0)
          {
            last += ScrollingInterval;
          }
          last = last - last % ScrollingInterval;
          return last;
        }

        // With fewer items than cells this is negative; the visible-data loops skip negative
        // indices.
        return _data.Count - _elementSpawners.Count;
      }
    }
    
    #region Tooltips

    public void SetElementTooltip(ITooltipHandler handler_, Func<object, string> func_)
    {
      SetElementTooltip(handler_, func_, null);
    }

    /// <summary>
    /// Stores the handler and text function used by _SetDataOnElement, then refreshes so that
    /// visible elements pick them up at once.
    /// </summary>
    public void SetElementTooltip(ITooltipHandler handler_, Func<object, string> func_, Func<object, IEnumerable<IDisplayImage>> iconsFunc_)
    {
      _tooltipHandler = handler_;
      if (func_ != null)
      {
        _tooltipFunc = new FuncRef<object, string>(func_);
      }
      else
      {
        // A null text function becomes one that returns an empty string for every item.
        _tooltipFunc = new FuncRef<object, string>(ob => { return string.Empty; });
      }

      if (iconsFunc_ != null)
      {
        _tooltipIconFunc = new FuncRef<object, IEnumerable<IDisplayImage>>(iconsFunc_);
      }
      else
      {
        _tooltipIconFunc = FuncRef<object, IEnumerable<IDisplayImage>>.Default;
      }

      Refresh(_currentElementPrefab);
    }

    public void SetElementTooltip<T>(ITooltipHandler handler_, Func<T, string> tooltipFunc_)
    {
      SetElementTooltip<T>(handler_, tooltipFunc_, null);
    }

    public void SetElementTooltip<T>(ITooltipHandler handler_, Func<T, string> tooltipFunc_, Func<T, IEnumerable<IDisplayImage>> iconFunc_)
    {
      // Wraps the typed functions for object data: non-null items that are not a T get an empty
      // string or null icons, and a null item is passed on as default(T).
      SetElementTooltip(handler_, (tooltipFunc_ != null) ? (dat => { return (dat != null) ? (typeof(T).IsAssignableFrom(dat.GetType()) ? tooltipFunc_((T)dat) : string.Empty) : tooltipFunc_(default(T)); }) : new Func<object, string>(data => { return string.Empty; }),
        (iconFunc_ != null) ? (dat => { return (dat != null) ? (typeof(T).IsAssignableFrom(dat.GetType()) ? iconFunc_((T)dat) : null) : iconFunc_(default(T)); }) : new Func<object, IEnumerable<IDisplayImage>>(data => { return null; }));
    }

    protected UnityEngine.Camera _UICamera
    {
      get
      {
        // The lookup repeats on every access while the cached camera is still null.
        if(_uiCamera == null)
        {
          UnityEngine.Canvas canvas = GetComponentInParent<UnityEngine.Canvas>();
          if (canvas != null)
          {
            _uiCamera = canvas.worldCamera;
          }
        }
        return _uiCamera;
      }
    }
    #endregion
    
    #region Data Retrieval

    /// <summary>
    /// Yields up to one item per previous-padding cell, nearest first, walking back from
    /// _startingIndex and stopping at index 0. With a start of 6 and 3 padding cells it yields
    /// items 5, 4 and 3.
    /// </summary>
    public IEnumerable<object> GetPreviousVisibleData()
    {
      if (_data == null || _paddingSpawners_prev == null)
      {
        yield break;
      }
      for (int a = 0; a < _paddingSpawners_prev.Count && _startingIndex - a > 0; ++a)
      {
        if (_startingIndex - a - 1 >= _data.Count)
        {
          continue;
        }
        yield return _data[_startingIndex - a - 1];
      }
    }

    /// <summary>
    /// Yields the items right after the page for the next-padding cells. With a start of 6 and a 3
    /// by 2 grid the first one is item 12; the loop stops at the end of _data.
    /// </summary>
    public IEnumerable<object> GetNextVisibleData()
    {
      if (_data == null || _paddingSpawners_next == null)
      {
        yield break;
      }

      int offset = RowCount * ColumnCount - 1; // starting index gives first element in the first column, we need to offset by the total number of rows * number of columns to get the starting position of the row after the last row
      for (int a = 0; a < _paddingSpawners_next.Count && _startingIndex + offset + a + 1 < _data.Count; ++a)
      {
        if (_startingIndex + offset + a + 1 < 0)
        {
          continue;
        }
        yield return _data[_startingIndex + offset + a + 1];
      }
    }

    /// <summary>
    /// Items that are null or not a DATA are skipped, so fewer items than visible cells may come
    /// back.
    /// </summary>
    public IEnumerable<DATA> GetVisibleData<DATA>()
    {
      System.Collections.Generic.IEnumerator<object> itor = GetVisibleData().GetEnumerator();
      while (itor.MoveNext())
      {
        if (itor.Current != null && typeof(DATA).IsAssignableFrom(itor.Current.GetType()))
        {
          yield return (DATA)itor.Current;
        }
      }
    }
    /// <summary>
    /// Yields the item for each main cell in cell order, starting at _startingIndex and stopping at
    /// whichever runs out first, cells or data.
    /// </summary>
    public IEnumerable<object> GetVisibleData()
    {
      if (_data == null || _elementSpawners == null)
      {
        yield break;
      }
      for (int a = 0; a < _elementSpawners.Count && _startingIndex + a < _data.Count; ++a)
      {
        if (_startingIndex + a < 0)
        {
          continue;
        }
        yield return _data[_startingIndex + a];
      }
    }

    #endregion

    #region Columns and Rows
    private bool _IsStaticRowColumnMode()
    {
      return _settings.rowColumnMode == RowColumnMode.Static;
    }
    private bool _IsDynamicRowColumnMode()
    {
      return _settings.rowColumnMode == RowColumnMode.Dynamic;
    }

    /// <summary>
    /// Never below 1. In Static mode it reads the setting; otherwise it divides the rect width by
    /// the dynamic element width.
    /// </summary>
    public int ColumnCount
    {
      get
      {
        return Util.Max(1, (_IsStaticRowColumnMode() ?
        _settings.static_columnCount :
        _GetDynamicColumnCount(_settings.dynamic_elementSize.x)));
      }
      set
      {
        // Outside Static mode the value is dropped, since the count comes from the rect. The grid
        // itself is rebuilt only by Rebuild, an auto-resizing Refresh or a rect-size change, not
        // by this Refresh.
        if(_IsStaticRowColumnMode())
        {
          _settings.static_columnCount = value;
        }
        Refresh(_currentElementPrefab);
      }
    }

    public int RowCount
    {
      get
      {
        return Util.Max(1, (_IsStaticRowColumnMode() ?
        _settings.static_rowCount:
        _GetDynamicRowCount(_settings.dynamic_elementSize.y)));
      }
      set
      {
        if (_IsStaticRowColumnMode())
        {
          _settings.static_rowCount = value;
        }
        Refresh(_currentElementPrefab);
      }
    }

    /// <summary>
    /// A zero width falls back to 100; a 350-wide rect with 100-wide elements gives 3 columns, and
    /// a narrower rect still gives 1.
    /// </summary>
    protected int _GetDynamicColumnCount(float dynamicElementWidth_)
    {
      if(dynamicElementWidth_ == 0)
      {
        dynamicElementWidth_ = 100;
      }
      return Util.Max((int)(rectTransform.rect.width/ dynamicElementWidth_), 1);
    }

    protected int _GetDynamicRowCount(float dynamicElementHeight)
    {
      if (dynamicElementHeight == 0)
      {
        dynamicElementHeight = 100;
      }
      return Util.Max((int)(rectTransform.rect.height / dynamicElementHeight), 1);
    }

    #endregion //columns and rows

    #region Data retrieval methods

    #region Internal Data

    [NonSerialized]
    protected object _itemEntries;

    /// <summary>
    /// Created empty on first access, so reads through this property do not return null while
    /// _itemEntries is unset.
    /// </summary>
    protected List<object> _data
    {
      get
      {
        if (_itemEntries == null)
        {
          _itemEntries = new List<object>();
        }
        return _itemEntries.DynamicCast<List<object>>();
      }
      set { _itemEntries = value.DynamicCast<List<object>>(); }
    }
    #endregion

    #region External Data

    public virtual IEnumerable Data
    {
      get
      {
        return DataList;
      }
      // A List<object> is handed to SetData as it is, and any other IEnumerable<object> is copied
      // first. Other sequences, such as a List<int>, which is not an IEnumerable<object>, are
      // ignored.
      set
      {
        if (value is List<object>)
        {
          DataList = (List<object>)value;
        }
        else if (value is IEnumerable<object>)
        {
          DataList = new List<object>((IEnumerable<object>)value);
        }
      }
    }

    public virtual List<object> DataList
    {
      get
      {
        return _data;
      }
      set
      {
        SetData(value);
      }
    }

    public virtual void Sort(IComparer<object> comparer_)
    {
      // Sorts the stored list in place, then refreshes so the cells show the new order.
      DataList.Sort(comparer_);
      Refresh(_currentElementPrefab);
    }

    /// <summary>
    /// Orders non-null items before nulls and non-DAT items before DAT items. DAT items are
    /// compared by comparer_, and the rest with Comparer&lt;object&gt;.Default, so they need to
    /// implement IComparable.
    /// </summary>
    public virtual void Sort<DAT>(IComparer<DAT> comparer_)
    {
      DataList.Sort(new DALVERO.SharedCore.FuncUtil.FunctionalComparer<object>((ob1, ob2) =>
      {
        int diff = object.ReferenceEquals(ob1, null).CompareTo(object.ReferenceEquals(ob2, null));
        if(diff != 0)
        {
          return diff;
        }

        diff = (ob1 is DAT).CompareTo((ob2 is DAT));
        if(diff != 0)
        {
          return diff;
        }

        return ((ob1 is DAT) ? comparer_.Compare((DAT)ob1, (DAT)ob2) : Comparer<object>.Default.Compare(ob1, ob2));
      }));
      
      Refresh(_currentElementPrefab);
    }
    #endregion

    #region Spawner methods
    
    /// <summary>
    /// Yields the spawned child of each main cell that is an ELEM; empty cells and other types are
    /// skipped, so padding cells are not included.
    /// </summary>
    public IEnumerable<ELEM> GetElements<ELEM>() where ELEM : PoolObject
    {
      for(int a = 0; a < _elementSpawners.Count; ++a)
      {
        ELEM element = _elementSpawners[a].GetChild<ELEM>();
        if(element != null)
        {
          yield return element;
        }
      }
    }
    #endregion
    
    #endregion //data retrieval methods


    
    #region UIView and IDataDialog implementations

    public UnityEngine.RectTransform rectTransform
    {
      get
      {
        if (_rectTransform == null)
        {
          // Fetched or added once and cached for the rest of this object's life.
          _rectTransform = Util.GetOrAddComponent<UnityEngine.RectTransform>(gameObject);
        }
        return _rectTransform;
      }
      protected set
      {
        _rectTransform = value;
      }
    }

    public bool IsSpawned
    {
      get
      {
        // Judged by the first main spawner alone.
        return (_elementSpawners != null && _elementSpawners.Count > 0 && _elementSpawners[0].IsSpawned);
      }
    }

    public IEnumerable<T> GetData<T>()
    {
      for (int a = 0; a < _data.Count; ++a)
      {
        // Each item goes through DynamicCast<T>; nulls and non-T items are not filtered out here.
        yield return _data[a].DynamicCast<T>();
      }
    }

    public List<T> GetDataList<T>()
    {
      return new List<T>(GetData<T>());
    }
    #endregion UIView and IDataDialog interface


    #region virtual methods
    #region Spawnable/Despawnable

    #region UnityEngine.MonoBehaviour implementation
    /// <summary>
    /// Creates a child that stretches over this object when there is no list parent. It then makes
    /// sure the parent carries a CanvasGroup and caches it for wheel-scroll gating.
    /// </summary>
    protected virtual void _CreateParent()
    {
      if (_listParent == null)
      {
        _listParent = new UnityEngine.GameObject("PaginatedList_ElementParent");
        _listParent.transform.SetParent(transform);

        Util.ResetAnchors(Util.GetOrAddComponent<UnityEngine.RectTransform>(_listParent), transform, Util.AnchorPreset.FullStretchXY);
      }
      if(_listParent != null)
      {
        if(_listParent.GetComponent<UnityEngine.CanvasGroup>() == null)
        {
          _listParent.AddComponent<UnityEngine.CanvasGroup>();
        }

        _listParentCanvasGroup = _listParent.GetComponent<UnityEngine.CanvasGroup>();
      }
    }
    #endregion //UnityEngine.MonoBehaviour implementation

    #region IPoolObject implementation
    public override void OnPreseed()
    {
      // Button clicks are wired here, once per pool preseed, rather than on every spawn.
      base.OnPreseed();

      if(_data == null)
      {
        _data = new List<object>();
      }
      _SetupButtonEvents();
    }
    
    /// <summary>
    /// Builds the parent and the grid only if they are missing, so a serialized layout survives; a
    /// fresh grid uses the default prefab from the settings.
    /// </summary>
    public override void OnSpawn()
    {
      base.OnSpawn();
      if(_listParent == null)
      {
        _CreateParent();
      }
      if(_elementSpawners == null || _elementSpawners.Count == 0)
      {
        _GenerateSpawners(ColumnCount, RowCount, _settings.elementMargin, _settings.defaultElementScale, _listParent.transform, _settings.defaultElementPrefab);
      }
    }

    /// <summary>
    /// Despawns the main cells and empties the data. _startingIndex keeps its value, but the next
    /// Refresh clamps it.
    /// </summary>
    public override void OnDespawn()
    {
      base.OnDespawn();
      for (int a = 0; a < _elementSpawners.Count; ++a)
      {
        _elementSpawners[a].Despawn();
      }
      _spawnedObjects.Clear();

      if(_data != null)
      {
        _data.Clear();
      }
    }
    #endregion
    #endregion
    
    #region Button Event methods

    protected virtual void _SetupButtonEvents()
    {
      if (_button_next != null)
      {
        _button_next.SetClickEvent(() =>
        {
          _Event_Button_Next();
        });
      }

      if (_button_prev != null)
      {
        _button_prev.SetClickEvent(() =>
        {
          _Event_Button_Prev();
        });
      }
    }


    private void _Event_Button_Next()
    {
      _Event_Button_Next(1);
    }

    private void _Event_Button_Prev()
    {
      _Event_Button_Prev(1);
    }

    /// <summary>
    /// Moves only while the window is short of the last start. One step is ScrollingInterval times
    /// multiplier_, and SetStartingIndex clamps any overshoot to the last start.
    /// </summary>
    protected virtual void _Event_Button_Next(int multiplier_)
    {
      if(_startingIndex < LastStartingIndex)
      {
        SetStartingIndex(_startingIndex + (ScrollingInterval * multiplier_));
      }
    }

    /// <summary>
    /// Moves only while the window is past item 0; SetStartingIndex clamps an undershoot to 0.
    /// </summary>
    protected virtual void _Event_Button_Prev(int multiplier_)
    {
      if(_startingIndex > 0)
      {
        SetStartingIndex(_startingIndex - (ScrollingInterval * multiplier_));
      }
    }
    #endregion


    #region index, element, and data methods

    /// <summary>
    /// Clamps and snaps the index first; if the result equals the current start, nothing is
    /// redrawn. Otherwise it nudges the smooth-scroll position by the signed change and refreshes.
    /// </summary>
    public virtual void SetStartingIndex(int index_)
    {
      int orig = _startingIndex;
      _ClampStartingIndex(index_);

      if(orig == _startingIndex)
      {
        return;
      }

      if(SmoothScrollingEnabled)
      {
        int diff = _startingIndex - orig;
        _OffsetSmoothScrollParentPosition(diff);
      }

      Refresh(_currentElementPrefab);
    }

    /// <summary>
    /// With no argument it re-clamps the current start, which callers use after the data or the
    /// grid changes.
    /// </summary>
    protected int _ClampStartingIndex(System.Nullable<int> overrideValue_ = default(int?))
    {
      // Index 7 with a last start of 6 becomes 6; index 5 with an interval of 3 stays 5 here and
      // is then snapped down to 3.
      _startingIndex = Util.Clamp(overrideValue_ == null ? _startingIndex : (int)overrideValue_, 0, LastStartingIndex);
      
      if (ScrollingInterval > 1) // make sure the index is always valid - basically scrolling="page"
      {
        _startingIndex -= _startingIndex % (ScrollingInterval);
      }

      return _startingIndex;
    }

    public virtual void Add(object data_)
    {
      AddData(data_);
    }

    /// <summary>
    /// elementPrefab_ is not used; the item is shown with the current prefab.
    /// </summary>
    public virtual void Add(object data_, AssetManagerRef elementPrefab_)
    {
      AddData(data_);
    }

    public virtual void AddData(object data_)
    {
      if(_data != null)
      {
        _data.Add(data_);
      }
      // Re-clamps before refreshing so the start stays valid against the new LastStartingIndex.
      _ClampStartingIndex();
      Refresh(_currentElementPrefab);
    }

    public virtual void InsertData(object data_, int index_)
    {
      // A null item, or an insert into an empty list, goes to position 0.
      if(data_ == null || _data.Count == 0)
      {
        index_ = 0;
      }
      // The upper bound is Count - 1, so an index equal to Count inserts before the last item
      // rather than appending; with 3 items, index 3 becomes 2.
      index_ = Util.Clamp(index_, 0, _data.Count - 1);

      if(_data != null)
      {
        _data.Insert(index_, data_);
      }
      Refresh(_currentElementPrefab);
    }

    public virtual void SetData(IEnumerable data_, AssetManagerRef elementPrefab_)
    {
      // The old items are cleared first, and null entries from data_ are dropped. Refresh then
      // uses elementPrefab_, so a differing prefab respawns every element.
      _data.Clear();
      System.Collections.IEnumerator itor = data_.GetEnumerator();
      while (itor.MoveNext())
      {
        if (itor.Current != null)
        {
          _data.Add(itor.Current);
        }
      }

      Refresh(elementPrefab_);
    }

    public virtual void SetData(IEnumerable data_)
    {
      SetData(data_, _currentElementPrefab);
    }

    public virtual void Clear()
    {
      if(_data != null)
      {
        _data.Clear();
      }

      Refresh(_currentElementPrefab);
    }

    /// <summary>
    /// Regenerates the element spawners.
    /// </summary>
    public virtual void Rebuild()
    {
      Rebuild(null);
    }

    /// <summary>
    /// Regenerates the element spawners.
    /// This overload allows for customizing the settings of the next rebuild.
    /// </summary>
    /// <param name="customSettings_">The settings to be applied on PaginatedList rebuild</param>
    public virtual void Rebuild(PaginatedListSettings? customSettings_)
    {
      // Custom settings replace _settings entirely before the grid is rebuilt, and Refresh then
      // uses their default prefab.
      if(customSettings_ != null)
      {
        _settings = customSettings_.Value;
        _GenerateSpawners();
        Refresh(customSettings_.Value.defaultElementPrefab);
      }
      else
      {
        _GenerateSpawners();
        Refresh(_currentElementPrefab);
      }
    }

    #endregion


    #region Smooth Scrolling

    protected void _EnableSmoothScrolling()
    {
      _settings.smoothScrollingEnabled = true;
      
    }

    protected void _DisableSmoothScrolling()
    {
      _settings.smoothScrollingEnabled = false;
    }

    /// <summary>
    /// Size of one cell: the first main spawner's rect, or the list parent divided by the grid when
    /// there are no spawners. A 300 by 200 parent with 3 columns and 2 rows gives 100 by 100, and
    /// with neither it is zero.
    /// </summary>
    protected UnityEngine.Vector2 SpawnerSize
    {
      get
      {
        if(_elementSpawners != null && _elementSpawners.Count > 0)
        {
          UnityEngine.Rect rect = (_elementSpawners[0].transform as UnityEngine.RectTransform).rect;
          return rect.size;
        }
        else if(_listParent != null)
        {
          UnityEngine.Rect rect = (_listParent.transform as UnityEngine.RectTransform).rect;
          return UnityEngine.Vector2.Scale(rect.size, new UnityEngine.Vector2(1f/ColumnCount, 1f / RowCount));
        }
        return UnityEngine.Vector2.zero;
      }
    }
    #endregion

    #region Window renderer methods (Refresh, Set data, Scroll to index, Delegate)

    public void Refresh()
    {
      Refresh(_currentElementPrefab);
    }

    /// <summary>
    /// Order matters here. The grid is resized first, and the scrollbar check reads the new cell
    /// count. The prefab is resolved before prefabChanged is taken, the start is clamped before the
    /// visible data is read, and then the main, previous and next cells are filled in turn.
    /// </summary>
    public virtual void Refresh(AssetManagerRef elementPrefab_)
    {
      if (_settings.autoResize)
      {
        // Auto-resize rebuilds the whole grid on every refresh. Keeping columns, rows =
        // min(maxSize.y / spawnerSize.y, ceil(count / columns)); a 400 limit with 100-high cells
        // and 10 items in 3 columns gives min(4, 4) = 4 rows.
        if(_settings.autoResize_maintainColumnCount)
        {
          int maxRowCount = (int)(_settings.autoResize_maxSize.y / _settings.autoResize_spawnerSize.y);
          _GenerateSpawners(ColumnCount, System.Math.Min(maxRowCount, (int)System.Math.Ceiling(_data.Count / (float)ColumnCount)), _settings.elementMargin, _settings.defaultElementScale, _listParent.transform, elementPrefab_);
        }
        else
        {
          int maxColumnCount = (int)(_settings.autoResize_maxSize.x / _settings.autoResize_spawnerSize.x);
          _GenerateSpawners(System.Math.Min(maxColumnCount, (int)System.Math.Ceiling(_data.Count / (float)RowCount)), RowCount, _settings.elementMargin, _settings.defaultElementScale, _listParent.transform, elementPrefab_);
        }
      }
      
      if(_autoToggleScrollbar)
      {
        ShowScrollbar(_data != null && _data.Count > _elementSpawners.Count);
      }

      // An invalid prefab falls back to the default from the settings.
      if(!elementPrefab_.IsValid)
      {
        elementPrefab_ = _settings.defaultElementPrefab;
      }

      // A zero scale would make elements invisible, so it is stored back as one.
      if(_settings.defaultElementScale == UnityEngine.Vector3.zero)
      {
        _settings.defaultElementScale = UnityEngine.Vector3.one;
      }


      // Compared before _currentElementPrefab is overwritten; it decides whether existing elements
      // can be reused.
      bool prefabChanged = elementPrefab_ != _currentElementPrefab;
      _currentElementPrefab = elementPrefab_;

      _ClampStartingIndex();

      // Both variants reuse a spawned child when the prefab is unchanged. With no valid current
      // prefab the spawner is called without a prefab argument, otherwise the current prefab is
      // passed; Event_OnElementSpawn runs only for new spawns.
      Func<PoolObjectSpawner, PoolObject> spawnFunc = (!_currentElementPrefab.IsValid) ? ((PoolObjectSpawner spawner) =>
        {                   
          if(spawner.IsSpawned && !prefabChanged)
          {
            return spawner.GetChild<PoolObject>();
          }
          PoolObject ret = spawner.Spawn<PoolObject>(true);
          if(Event_OnElementSpawn != null)
          {
            Event_OnElementSpawn(ret);
          }
          return ret;
        }) : ((PoolObjectSpawner spawner) =>
        {
          if(spawner.IsSpawned && !prefabChanged)
          {
            return spawner.GetChild<PoolObject>();
          }
          PoolObject ret = spawner.Spawn<PoolObject>(_currentElementPrefab, true);
          if (Event_OnElementSpawn != null)
          {
            Event_OnElementSpawn(ret);
          }
          return ret;
        });

      if (_elementSpawners != null)
      {
        IEnumerable<object> visData = GetVisibleData();
        if (visData != null)
        {
          System.Collections.Generic.IEnumerator<object> itor = visData.GetEnumerator();
          // Cells and visible items are paired in order; cells past the last item are despawned so
          // they show nothing.
          for(int a = 0; a < _elementSpawners.Count; ++a)
          {
            if(itor.MoveNext())
            {
              PoolObject element = spawnFunc(_elementSpawners[a]);
              _SetDataOnElement(element, itor.Current);
            }
            else
            {
              _elementSpawners[a].Despawn();
            }
          }
        }
      }

      if (_paddingSpawners_prev != null)
      {
        IEnumerable<object> prevData = GetPreviousVisibleData();
        if (prevData != null)
        {
          System.Collections.Generic.IEnumerator<object> itor = prevData.GetEnumerator();
          // Walked from the last cell backwards because the previous items come nearest first, so
          // the item just before the page lands in the padding cell next to the viewport.
          for (int a = _paddingSpawners_prev.Count - 1; a >= 0; --a)
          {
            if (itor.MoveNext())
            {
              PoolObject element = spawnFunc(_paddingSpawners_prev[a]);
              _SetDataOnElement(element, itor.Current);
            }
            else
            {
              _paddingSpawners_prev[a].Despawn();
            }
          }
        }
      }

      if (_paddingSpawners_next != null)
      {
        IEnumerable<object> nextData = GetNextVisibleData();
        if (nextData != null)
        {
          System.Collections.Generic.IEnumerator<object> itor = nextData.GetEnumerator();
          for (int a = 0; a < _paddingSpawners_next.Count; ++a)
          {
            if (itor.MoveNext())
            {
              PoolObject element = spawnFunc(_paddingSpawners_next[a]);
              _SetDataOnElement(element, itor.Current);
            }
            else
            {
              _paddingSpawners_next[a].Despawn();
            }
          }
        }
      }

      if (Event_OnRefresh != null)
      {
        Event_OnRefresh();
      }

      if(_scrollbar != null)
      {
        _scrollbar.Event_SetScrollPercentage = _Event_SetScrollPercentage;
        if (_data == null || _data.Count == 0)
        {
          _scrollbar.SetScrollPercent(0f, 1f);
        }
        else
        {
          // Handle position is start / last start, and handle size is cells / items. A start of 3
          // out of 6 with 6 cells and 10 items gives 0.5 and 0.6.
          _scrollbar.SetScrollPercent((float)_startingIndex / (float)LastStartingIndex, (float)_elementSpawners.Count / (float)_data.Count);
        }
      }

      TooltipOverlay toolTip = TooltipOverlay.Default;

      if (toolTip != null)
      {
        toolTip.Refresh();
      }
    }
    
    /// <summary>
    /// The click handlers capture data_, so a click reports the item this cell held at its last
    /// refresh. Left and right buttons go to the main and alternate selection events.
    /// </summary>
    protected virtual void _SetDataOnElement(PoolObject element_, object data_)
    {
      element_.SetData(data_);
      element_.SetClickEvent(() =>
      {
        _Event_DataSelected(data_);
      });
      element_.SetClickEvent(() =>
      {
        _Event_DataSelected_Alt(data_);
      }, UnityEngine.EventSystems.PointerEventData.InputButton.Right);

      
      if (typeof(ITooltipTarget).IsAssignableFrom(element_.GetType()))
      {
        ITooltipTarget tp = (ITooltipTarget)element_;
        tp.SetTooltipHandler(_tooltipHandler);
      }

      // The tooltip text is computed from the data now, not when the tooltip shows, so it stays
      // fixed until the next refresh.
      if (typeof(ISetTooltip).IsAssignableFrom(element_.GetType()))
      {
        ISetTooltip st = (ISetTooltip)element_;
        st.Tooltip = _tooltipFunc.Invoke(data_);
      }

      if(Event_OnSetElementData != null)
      {
        Event_OnSetElementData(element_, data_);
      }
    }

    /// <summary>
    /// Null handlers become no-ops, and each handler receives the item passed through
    /// DynamicCast&lt;T&gt;.
    /// </summary>
    public virtual void SetDataSelectedEvents<T>(Action<T> dataSelectedEvent_, Action<T> dataSelectedEvent_Alt_)
    {
      if(dataSelectedEvent_ == null)
      {
        dataSelectedEvent_ = (ob) => { };
      }

      if(dataSelectedEvent_Alt_ == null)
      {
        dataSelectedEvent_Alt_ = (ob) => { };
      }

      Event_DataSelected = (ob) =>
      {
        dataSelectedEvent_(ob.DynamicCast<T>());
      };
      Event_DataSelected_Alt= (ob) =>
      {
        dataSelectedEvent_Alt_(ob.DynamicCast<T>());
      };
    }

    /// <summary>
    /// Only the sign of scrollDiff_ is used: a forward change lowers the list parent's y by one
    /// cell height, and a backward change raises it, however many items were skipped.
    /// </summary>
    protected void _OffsetSmoothScrollParentPosition(int scrollDiff_)
    {
      switch (_scrollType)
      {
        case ScrollType.ByColumn:
          {
            UnityEngine.RectTransform rt = _listParent.transform as UnityEngine.RectTransform;
            rt.anchoredPosition -= new UnityEngine.Vector2(0, SpawnerSize.y) * (scrollDiff_ <= 0 ? -1 : 1);
            // If the new y passes below minus the previous-padding height, or above the
            // next-padding height, it is pinned to that bound. Both bounds are adjusted by y's
            // remainder modulo the cell height.
            if (_paddingParent_prev != null && rt.anchoredPosition.y < -_paddingParent_prev.rect.size.y + rt.anchoredPosition.y % SpawnerSize.y)
            {
              rt.anchoredPosition = new UnityEngine.Vector2(rt.anchoredPosition.x, -_paddingParent_prev.rect.size.y + rt.anchoredPosition.y % SpawnerSize.y);
            }
            else if (_paddingParent_next != null && rt.anchoredPosition.y > _paddingParent_next.rect.size.y - rt.anchoredPosition.y % SpawnerSize.y)
            {
              rt.anchoredPosition = new UnityEngine.Vector2(rt.anchoredPosition.x, _paddingParent_next.rect.size.y - rt.anchoredPosition.y % SpawnerSize.y);
            }
            break;
          }
        case ScrollType.ByRow:
          {
            UnityEngine.RectTransform rt = _listParent.transform as UnityEngine.RectTransform;
            // Row scrolling shifts x by one cell width and has no bounds check.
            rt.anchoredPosition -= new UnityEngine.Vector2(SpawnerSize.x, 0) * (scrollDiff_ <= 0 ? -1 : 1);
            break;
          }

      }
    }

    /// <summary>
    /// Assigns both handlers as given; null is allowed, since the dispatch methods check for it.
    /// </summary>
    public virtual void SetDataSelectedEvents(Action<object> dataSelectedEvent_, Action<object> dataSelectedEvent_Alt_)
    {
      Event_DataSelected = dataSelectedEvent_;
      Event_DataSelected_Alt = dataSelectedEvent_Alt_;
    }

    protected virtual void _Event_DataSelected(object dat_)
    {
      if (Event_DataSelected != null)
      {
        Event_DataSelected(dat_);
      }
    }

    protected virtual void _Event_DataSelected_Alt(object dat_)
    {
      if (Event_DataSelected_Alt != null)
      {
        Event_DataSelected_Alt(dat_);
      }
    }


    /// <summary>
    /// Destroys every existing main and padding spawner with its GameObject, then subdivides the
    /// list parent into a colCount_ by rowCount_ grid. It adds one configured spawner per cell and
    /// adds padding cells when smooth scrolling is on.
    /// </summary>
    protected virtual void _GenerateSpawners(int colCount_, int rowCount_, UnityEngine.Vector2 margin_, UnityEngine.Vector3 elementScale_, UnityEngine.Transform parent_, AssetManagerRef elementPrefab_)
    {
      if(_elementSpawners == null)
      {
        _elementSpawners = new List<PoolObjectSpawner>();
      }
      if(_elementSpawners != null)
      {
        _DestroySpawners(_elementSpawners);
      }
      if(_paddingSpawners_prev != null)
      {
        _DestroySpawners(_paddingSpawners_prev);
      }
      if(_paddingSpawners_next != null)
      {
        _DestroySpawners(_paddingSpawners_next);
      }

      

      // The three flags are true for left-to-right, top-to-bottom and columns-first; they fix
      // which cell each list position maps to.
      UnityEngine.RectTransform[] spawnerRootRects = UIUtil.CreateUniformSubdivision(Util.GetOrAddComponent<UnityEngine.RectTransform>(_listParent), colCount_, rowCount_, margin_, (_horizontalOrder == HorizontalOrder.LeftToRight), (_verticalOrder == VerticalOrder.TopToBottom), _directionOrder == DirectionOrder.ColumnsFirst);

      // Auto-resize sizes this object along the growing axis to count times cell size, kept
      // between the min and max sizes; 4 rows of 100 with limits of 150 and 300 give 300.
      if (_settings.autoResize)
      {
        if (!_settings.autoResize_maintainColumnCount)
        {
          rectTransform.SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, (Util.Max(_settings.autoResize_minSize.x, Util.Min(_settings.autoResize_maxSize.x, colCount_ * _settings.autoResize_spawnerSize.x))));
        }
        else
        {
          rectTransform.SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Vertical, (Util.Max(_settings.autoResize_minSize.y, Util.Min(_settings.autoResize_maxSize.y, rowCount_ * _settings.autoResize_spawnerSize.y))));
        }
      }

      for (int a = 0; a < spawnerRootRects.Length; ++a)
      {
        PoolObjectSpawner spawner = Util.GetOrAddComponent<PoolObjectSpawner>(spawnerRootRects[a]);
        // The suffix is the list count before the add, so spawners are numbered from 0 in cell
        // order.
        spawner.gameObject.name = elementPrefab_.Name + "_Spawner_" + (_elementSpawners.Count).ToString();
        spawner.ElementPrefab = elementPrefab_;
        spawner.ElementScale = elementScale_;
        _elementSpawners.Add(spawner);
      }

      if (SmoothScrollingEnabled)
      {
        _CreatePaddingSpawners(_settings.smoothScrollPaddingSize, colCount_, rowCount_, margin_, elementScale_, parent_, elementPrefab_);
      }
    }

    /// <summary>
    /// Only ByColumn builds padding; other scroll types leave the padding lists unchanged. Each
    /// padding block has paddingRowCount_ rows of colCount_ cells.
    /// </summary>
    protected void _CreatePaddingSpawners(int paddingRowCount_, int colCount_, int rowCount_, UnityEngine.Vector2 margin_, UnityEngine.Vector3 elementScale_, UnityEngine.Transform parent_, AssetManagerRef elementPrefab_)
    {
      if (paddingRowCount_ > 0)
      {
        switch (_scrollType)
        {
          case ScrollType.ByColumn:
            {
              if (_paddingParent_prev == null)
              {
                _paddingParent_prev = Util.GetOrAddComponent<UnityEngine.RectTransform>(new UnityEngine.GameObject("Padding_Prev"));
              }
              Util.ResetAnchors(_paddingParent_prev, _listParent.transform, Util.AnchorPreset.TopStretchX);
              // Cell heights are read through SpawnerSize, so this relies on the main spawners
              // having been created just before.
              _paddingParent_prev.sizeDelta = new UnityEngine.Vector2(0, (SpawnerSize.y + margin_.y) * _settings.smoothScrollPaddingSize);
              // The bottom pivot on a top anchor puts this block just above the list parent; the
              // next block uses a top pivot on a bottom anchor to sit just below it.
              _paddingParent_prev.pivot = new UnityEngine.Vector2(0, 0);
              _paddingParent_prev.anchoredPosition = UnityEngine.Vector2.zero;

              if(_paddingParent_next == null)
              {
                _paddingParent_next = Util.GetOrAddComponent<UnityEngine.RectTransform>(new UnityEngine.GameObject("Padding_Next"));
              }
              Util.ResetAnchors(_paddingParent_next, _listParent.transform, Util.AnchorPreset.BottomStretchX);
              _paddingParent_next.sizeDelta = new UnityEngine.Vector2(0, (SpawnerSize.y + margin_.y) * _settings.smoothScrollPaddingSize);
              _paddingParent_next.pivot = new UnityEngine.Vector2(0, 1);
              _paddingParent_next.anchoredPosition = UnityEngine.Vector2.zero;

              UnityEngine.RectTransform[] spawnerRootRects_prev = UIUtil.CreateUniformSubdivision(_paddingParent_prev, colCount_, paddingRowCount_, margin_, (_horizontalOrder == HorizontalOrder.LeftToRight), (_verticalOrder == VerticalOrder.TopToBottom), _directionOrder == DirectionOrder.ColumnsFirst);
              UnityEngine.RectTransform[] spawnerRootRects_next = UIUtil.CreateUniformSubdivision(_paddingParent_next, colCount_, paddingRowCount_, margin_, (_horizontalOrder == HorizontalOrder.LeftToRight), (_verticalOrder == VerticalOrder.TopToBottom), _directionOrder == DirectionOrder.ColumnsFirst);


              if (_paddingSpawners_prev == null)
              {
                _paddingSpawners_prev = new List<PoolObjectSpawner>();
              }
              if(_paddingSpawners_next == null)
              {
                _paddingSpawners_next = new List<PoolObjectSpawner>();
              }
              // Emptied without destroying, since _GenerateSpawners has already destroyed these
              // spawners.
              _paddingSpawners_prev.Clear();
              _paddingSpawners_next.Clear();

              for (int a = 0; a < spawnerRootRects_prev.Length; ++a)
              {
                PoolObjectSpawner spawner = Util.GetOrAddComponent<PoolObjectSpawner>(spawnerRootRects_prev[a]);
                spawner.gameObject.name = elementPrefab_.Name + "_PaddingSpawner_Prev_" + (_paddingSpawners_prev.Count).ToString();
                spawner.ElementPrefab = elementPrefab_;
                spawner.ElementScale = elementScale_;
                _paddingSpawners_prev.Add(spawner);
              }

              for(int a = 0; a < spawnerRootRects_next.Length; ++a)
              {
                PoolObjectSpawner spawner = Util.GetOrAddComponent<PoolObjectSpawner>(spawnerRootRects_next[a]);
                spawner.gameObject.name = elementPrefab_.Name + "_PaddingSpawner_Next_" + (_paddingSpawners_next.Count).ToString();
                spawner.ElementPrefab = elementPrefab_;
                spawner.ElementScale = elementScale_;
                _paddingSpawners_next.Add(spawner);
              }
              break;
            }
          case ScrollType.ByRow:
            {
              break;
            }
        }
      }
    }

    protected virtual void _DestroySpawners(System.Collections.Generic.IList<PoolObjectSpawner> spawners_)
    {
      if(spawners_ == null)
      {
        return;
      }
      // Each spawner is despawned before its GameObject is destroyed; Object.Destroy takes effect
      // at the end of the frame.
      for (int a = spawners_.Count - 1; a >= 0; --a)
      {
        spawners_[a].Despawn();
        UnityEngine.Object.Destroy(spawners_[a].gameObject);
      }
      spawners_.Clear();
    }
    #endregion
    #region update methods
    // pagify refresh behaviour by viewing rect change
    protected virtual void _OnRectSizeChanged()
    {
      // Recomputed from the rect in the dynamic modes, and read back from the settings in Static
      // mode.
      int colCount = ColumnCount;
      int rowCount = RowCount;
      if (_lastColumnCount != colCount || _lastRowCount != rowCount)
      {
        _lastColumnCount = colCount;
        _lastRowCount = rowCount;

        // Captured before the rebuild, which destroys the spawners and would make IsSpawned false.
        bool isSpawned = IsSpawned;

        _GenerateSpawners(colCount, rowCount, _settings.elementMargin, _settings.defaultElementScale, _listParent.transform, _currentElementPrefab);
        // A list that has shown nothing yet, or is in the editor, gets only the empty grid and no
        // refresh.
        if (isSpawned && !Util.IsEditing())
        {
          _ClampStartingIndex();
          Refresh(_currentElementPrefab);
        }
      }
    }

    /// <summary>
    /// Rect size at the last check; LateUpdate compares against it to detect layout changes.
    /// </summary>
    [NonSerialized]
    protected UnityEngine.Vector2 _lastRectSize;
    protected override void LateUpdate()
    {
      // pagify refresh behaviour by viewing rect change      
      UnityEngine.Vector2 currentSize = rectTransform.rect.size;
      // Polling the size each frame catches layout changes from any source, such as anchors,
      // parents or screen size.
      if (currentSize != _lastRectSize)
      {
        _lastRectSize = currentSize;
        _OnRectSizeChanged();
      }


      if (_scrollbar != null && _autoToggleScrollbar)
      {
        ShowScrollbar(_data != null && _data.Count > _elementSpawners.Count);
      }

      // In the editor, setting changes are pushed to the existing spawners and respawned elements.
      // Exceptions there are swallowed so a broken spawner does not stop the editor loop.
      if (Util.IsEditing())
      {
        try
        {
          if(_last_defaultElementPrefab != _settings.defaultElementPrefab)
          {
            _last_defaultElementPrefab = _settings.defaultElementPrefab;
            for (int a = 0; a < _elementSpawners.Count; ++a)
            {
              _elementSpawners[a].ElementPrefab = _settings.defaultElementPrefab;
              if (_elementSpawners[a].IsSpawned)
              {
                _elementSpawners[a].Spawn(true);
              }
            }
          }
          if (_last_defaultElementScale != _settings.defaultElementScale)
          {
            _last_defaultElementScale = _settings.defaultElementScale;
            for (int a = 0; a < _elementSpawners.Count; ++a)
            {
              _elementSpawners[a].ElementScale = _settings.defaultElementScale;
              if (_elementSpawners[a].IsSpawned)
              {
                _elementSpawners[a].Spawn(true);
              }
            }
          }
        }
        catch
        {
        }
      }
      else
      {
        // Runs the base class's Update from here at runtime.
        base.Update();

        
        float scrollAmount = UnityEngine.Input.GetAxis("Mouse ScrollWheel");
        // Wheel up scrolls back and wheel down scrolls forward. The step multiplier is the axis
        // value times 10, truncated and at least 1, so 0.1 gives 1 and 0.3 gives 3.
        if (scrollAmount > 0f)
        {
          if (_listParentCanvasGroup == null || _listParentCanvasGroup.interactable)
          {
            if (_IsMouseInRect())
            {
              _Event_Button_Prev(Util.Max(1, (int)UnityEngine.Mathf.Abs(scrollAmount * 10f)));
            }
          }
        }
        else if (scrollAmount < 0f)
        {
          if (_listParentCanvasGroup == null || _listParentCanvasGroup.interactable)
          {
            if (_IsMouseInRect())
            {
              _Event_Button_Next(Util.Max(1, (int)UnityEngine.Mathf.Abs(scrollAmount * 10f)));
            }
          }
        }

        // Eases the list parent toward _parentPosEnd each frame, with a fraction of deltaTime
        // times the smooth-scroll speed, capped at 1 so it never overshoots.
        if(_listParent != null)
        {
          (_listParent.transform as UnityEngine.RectTransform).anchoredPosition = UnityEngine.Vector2.Lerp((_listParent.transform as UnityEngine.RectTransform).anchoredPosition, _parentPosEnd, Util.Clamp(UnityEngine.Time.deltaTime * _settings.smoothScrollSpeed, 0, 1));
          
        }
      }
    }

    /// <summary>
    /// Target anchored position that the list parent is eased toward at runtime.
    /// </summary>
    UnityEngine.Vector2 _parentPosEnd;
    /// <summary>
    /// Tests the pointer against this object's own rect, not the list parent's.
    /// </summary>
    protected bool _IsMouseInRect()
    {
      // With no UI camera (a screen-space overlay canvas has no worldCamera) the hit test takes
      // the mouse position as it is on the screen.
      return UnityEngine.RectTransformUtility.RectangleContainsScreenPoint(rectTransform, UnityEngine.Input.mousePosition, _UICamera);
    }
    #endregion //update methods

    #region Miscellaneous

    /// <summary>
    /// In Static mode a zero row or column count logs a warning and leaves the grid untouched. In
    /// the editor every descendant of the list parent is destroyed at once before the grid is
    /// rebuilt with the current prefab, or the default one if the current is invalid.
    /// </summary>
    protected virtual void _GenerateSpawners()
    {
      if(_settings.rowColumnMode == RowColumnMode.Static)
      {
        if(_settings.static_rowCount == 0 || _settings.static_columnCount == 0)
        {
          UnityEngine.Debug.LogWarning("Could not generate spawners of zero row/column count");
          return;
        }
      }



      if (Util.IsEditing())
      {
        if (_elementSpawners == null)
        {
          _elementSpawners = new List<PoolObjectSpawner>();
        }
        if (_paddingSpawners_prev == null)
        {
          _paddingSpawners_prev = new List<PoolObjectSpawner>();
        }
        if (_paddingSpawners_next == null)
        {
          _paddingSpawners_next = new List<PoolObjectSpawner>();
        }
        // Only the list references are cleared here; the spawner objects go with the descendant
        // sweep below.
        _elementSpawners.Clear();
        _paddingSpawners_prev.Clear();
        _paddingSpawners_next.Clear();
          

        // Destroy the element list (we don't want to keep the elements around)
        try
        {

          if (_listParent == null)
          {
            _CreateParent();
          }
        }
        catch // in case _listParent refers to a destroyed gameobject
        {
          _listParent = null;
          _CreateParent();
        }

        UnityEngine.Transform go;

        // GetComponentsInChildren includes the list parent itself, so both this object and the
        // list parent are skipped and only their contents are destroyed.
        UnityEngine.Transform[] allTrans = _listParent.GetComponentsInChildren<UnityEngine.Transform>();
        for (int a = 0; a < allTrans.Length; ++a)
        {
          go = allTrans[a];
          try
          {
            if (go.GetInstanceID() != transform.GetInstanceID())
            {
              if (_listParent == null || go.GetInstanceID() != _listParent.transform.GetInstanceID())
              {
                UnityEngine.Object.DestroyImmediate(go.gameObject);
              }
            }
          }
          catch
          {
            // its ok
          }
        }
      }
      _GenerateSpawners(ColumnCount, RowCount, _settings.elementMargin, _settings.defaultElementScale, _listParent.transform, (_currentElementPrefab.IsValid ? _currentElementPrefab : _settings.defaultElementPrefab));
    }

    protected void _Event_SetScrollPercentage(float percent_)
    {
      // Without data the window just returns to item 0.
      if (_data == null || _data.Count == 0)
      {
        SetStartingIndex(0);
      }
      else
      {
        // Maps the bar fraction onto the range of starting indices, as Refresh maps the index back
        // onto the bar: 1.0 lands on LastStartingIndex. SetStartingIndex then clamps and snaps it.
        SetStartingIndex((int)(LastStartingIndex * percent_));
      }
    }
    #endregion
    #endregion
    #endregion
  }
}
