using System;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DALVERO.Core.UI
{
  /// <summary>
  /// UI Button with text label.
  /// </summary>
  [RequireComponent( typeof( RectTransform ) )]
  public class DebugMenuButton : MonoBehaviour, IPoolObject, IClickableDataElement, IClickableElement, IDespawnable, ITooltip, ISetTooltip, ITooltipTarget, _ISetDataBase, IClickable, IScrollingListObject
  {
    /// <summary>
    /// Poolable object callback when despawning.
    /// </summary>
    public virtual Action Event_OnDespawn { get; set; }

    /// <summary>
    /// Data element getter.
    /// </summary>
    public String Data { get { return _data; } }

    /// <summary>
    /// Reference to this object's transform.
    /// </summary>
    public new Transform Transform { get { return base.transform; } }

    /// <summary>
    /// Reference to this object's GameObject.
    /// </summary>
    public new GameObject GameObject { get { return base.gameObject; } }

    /// <summary>
    /// Extents are built lazily from the RectTransform size on first read, centred at the origin;
    /// later size changes are not picked up unless a new value is assigned.
    /// </summary>
    public PoolObjectExtents Extents
    {
      get
      {
        if( _extents == null )
        {
          _extents = new PoolObjectExtents();
          RectTransform rt = base.transform as RectTransform;
          // Assumes the transform is a RectTransform, which the RequireComponent attribute
          // guarantees; sizeDelta only equals the real size when anchors coincide.
          _extents.Bounds = new Bounds( Vector3.zero, rt.sizeDelta );
        }
        return _extents;
      }
      set { _extents = value; }
    }

    /// <summary>
    /// Accessor for whether a despawn should be in progress.
    /// </summary>
    public bool IsAsyncDespawning { get { return _asyncDespawnRoutine != null && !_asyncDespawnRoutine.IsDone; } }

    [NonSerialized] protected String             _data;
    [NonSerialized] protected Action             _event;
    [NonSerialized] protected UIButton           _button;
    [NonSerialized] protected Text               _text;
    [NonSerialized] protected PoolObjectExtents  _extents;

    private AsynchronousResult _asyncDespawnRoutine = null;
    [NonSerialized] protected bool _hasInit = false;

    /// <summary>
    /// Data element getter. Attempts to cast the data_ as type T
    /// </summary>
    public T GetData<T>()
    {
      // Throws if data has never been set, since _data is then null; T must be string or a base of
      // it to get a value, otherwise default(T) is returned.
      if( typeof( T ).IsAssignableFrom( _data.GetType() ) )
      {
        return (T)(object)_data;
      }
      return default( T );
    }

    /// <summary>
    /// Data element setter. Ultimately, all data values will be set through the SetData_( String ) method, 
    /// but doesn't need to be completely cast to a string before being passed in.
    /// </summary>
    /// <param name="data_"></param>
    public void SetData( object data_ )
    {
      // Null maps to an empty string, so the label shows nothing instead of failing.
      SetData( data_ == null ? String.Empty : data_.ToString() );
    }

    /// <summary>
    /// DataElement setter. 
    /// </summary>
    public virtual void SetData( String data_ )
    {
      _data = data_;
      // Before Awake has built the label, only the stored string is updated; the label is not
      // refreshed later from _data.
      if( _text != null )
      {
        _text.text = data_;
      }
    }

    /// <summary>
    /// Setter for button's tooltip handler.
    /// </summary>
    public void SetTooltipHandler(ITooltipHandler handler_) { }

    /// <summary>
    /// Accessor for tooltip.
    /// </summary>
    public String Tooltip { get; set; }

    /// <summary>
    /// Monobehaviour Awake callback.
    /// </summary>
    protected virtual void Awake()
    {
      //RectTransform
      RectTransform rectTransform = Util.GetOrAddComponent<RectTransform>( this );
      // Anchors stretch over the full parent with zero size delta, so the button fills whatever
      // slot it is placed in.
      rectTransform.anchorMin = Vector2.zero;
      rectTransform.anchorMax = Vector2.one;
      rectTransform.sizeDelta = Vector2.zero;

      // Button
      _button = DebugMenu._CreateDefaultButton( rectTransform, Util.AnchorPreset.FullStretchXY );
      // A -2 height inset leaves a one-pixel gap above and below, so stacked buttons stay visually
      // separate.
      _button.rectTransform.sizeDelta = new Vector2( 0f, -2f );

      // Text
      _text = DebugMenu._CreateDefaultText( _button.rectTransform, Util.AnchorPreset.FullStretchXY, true );
    }

    /// <summary>
    /// Mark the button as initialized.
    /// </summary>
    virtual protected void _Initialize()
    {
      if( !_hasInit )
      {
        _hasInit = true;
      }
    }

    /// <summary>
    /// Set generic button event.
    /// </summary>
    public virtual void SetClickEvent( Action event_, PointerEventData.InputButton inputButton_ = PointerEventData.InputButton.Left )
    {
      _event = event_;
      if (_button != null)
      {
        // The requested input button is ignored; clicks are always bound to the left mouse button.
        _button.SetClickEvent( event_, PointerEventData.InputButton.Left );
      }
    }

    /// <summary>
    /// Despawn the button and report the result.
    /// </summary>
    public virtual IAsynchronousResult AsyncDespawn()
    {
      // Despawn is immediate, so the result is already succeeded when returned; a second call
      // while a routine is pending returns the shared failure result.
      if( !IsAsyncDespawning )
      {
        AsynchronousResult result = new AsynchronousResult();
        result.Succeed();
        Despawn();
        return result;
      }
      return AsynchronousResult.Failure;
    }
        
    /// <summary>
    /// Despawn the button.
    /// </summary>
    public virtual void Despawn()
    {
      // Destroy is deferred to the end of the frame, so listeners run here while the object still
      // exists.
      Destroy( base.gameObject );
      if( Event_OnDespawn != null ) { Event_OnDespawn(); }
    }

    // IPoolObject methods
    T IPoolObject.GetComponent<T>() { return base.GetComponent<T>(); }
    T IPoolObject.GetComponentInChildren<T>() { return base.GetComponentInChildren<T>(); }
    T[] IPoolObject.GetComponents<T>() { return base.GetComponents<T>(); }
    T[] IPoolObject.GetComponentsInChildren<T>() { return base.GetComponentsInChildren<T>(); }

    Component IPoolObject.GetComponent(Type t) { return base.GetComponent(t); }
    Component IPoolObject.GetComponentInChildren(Type t) { return base.GetComponentInChildren(t); }
    Component[] IPoolObject.GetComponents(Type t) { return base.GetComponents(t); }
    Component[] IPoolObject.GetComponentsInChildren(Type t) { return base.GetComponentsInChildren(t); }
  }
}
