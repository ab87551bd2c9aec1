/*
 * Base for debug menu panels. Initialize links the panel to its parent menu and the shared data.
 * On its first call only, it also builds a half-transparent black background and a top-left Back
 * button that despawns the panel. Subclasses request navigation through _GotoPanel and _AddPanel,
 * which only raise Event_GotoPanel or Event_AddPanel with a panel type and do nothing when no
 * handler is set.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

namespace DALVERO.Core.UI
{
  public abstract class DebugMenu_Panel_Base : MonoBehaviour, IDespawnable
  {
    public Action<Type> Event_GotoPanel;

    public Action<Type> Event_AddPanel;

    public virtual Action Event_OnDespawn { get; set; }

    /// <summary>
    /// Accessor for whether a despawn should be in progress.
    /// </summary>
    public bool IsAsyncDespawning { get { return _asyncDespawnRoutine != null && !_asyncDespawnRoutine.IsDone; } }

    [NonSerialized]
    protected DebugMenu _parent;
    [NonSerialized]
    protected DebugMenuData _data;

    [NonSerialized]
    protected Image _backgroundImage = null;
    [NonSerialized]
    protected UIButton _backButton = null;

    private AsynchronousResult _asyncDespawnRoutine = null;

    private RectTransform _rectTransform = null;
    public RectTransform rectTransform
    {
      get
      {
        if( _rectTransform == null )
        {
          _rectTransform = Util.GetOrAddComponent<RectTransform>( this );
        }
        return _rectTransform;
      }
    }

    protected bool _hasInit = false;

    public virtual void Initialize( DebugMenu parent_, DebugMenuData data_ )
    {
      _parent = parent_;
      _data = data_;

      // Parent and data are updated on every call, but the UI is built once; building it again
      // would stack a second background and Back button on this panel.
      if( _hasInit ) { return; }
      _hasInit = true;

      // Static background for any panel under us
      _backgroundImage = new GameObject( "imgBg" ).AddComponent<Image>();
      Util.ResetAnchors( _backgroundImage.rectTransform, transform, Util.AnchorPreset.FullStretchXY );
      // Black at 50% alpha, stretched over the whole panel so content behind it stays faintly
      // visible.
      _backgroundImage.color = new Color( 0f, 0f, 0f, 0.5f );

      // Back button
      _backButton = DebugMenu._CreateDefaultButton( Util.GetOrAddComponent<RectTransform>( this ), Util.AnchorPreset.TopLeft );
      _backButton.rectTransform.sizeDelta = new Vector2( 90, 20f );
      // Offsets the button by half its size, which is (45, -10) for a 90 by 20 button, moving it
      // right and down from the top-left anchor.
      _backButton.rectTransform.anchoredPosition = Vector2.Scale( new Vector2( .5f, -0.5f ), _backButton.rectTransform.sizeDelta );

      Text label = DebugMenu._CreateDefaultText( _backButton.rectTransform, Util.AnchorPreset.FullStretchXY, true );
      label.text = "Back";
      // Overflow lets the label draw past the 90 by 20 button instead of being clipped.
      label.horizontalOverflow = HorizontalWrapMode.Overflow;
      label.verticalOverflow = VerticalWrapMode.Overflow;

      // Clicking Back runs Despawn, so Event_OnDespawn fires and the panel's GameObject is
      // destroyed.
      _backButton.SetClickEvent( Despawn );
    }

    /// <summary>
    /// Despawn this panel and report the result.
    /// </summary>
    public virtual IAsynchronousResult AsyncDespawn()
    {
      // When no despawn is running, the panel is destroyed synchronously and an already-succeeded
      // result is returned; otherwise the shared Failure result is returned.
      if( !IsAsyncDespawning )
      {
        AsynchronousResult result = new AsynchronousResult();
        result.Succeed();
        Despawn();
        return result;
      }
      return AsynchronousResult.Failure;
    }

    public virtual void Despawn()
    {
      // The callback runs before Destroy; Unity defers destruction to the end of the frame, so the
      // object is still present while handlers run.
      if( Event_OnDespawn != null ) { Event_OnDespawn(); }
      Destroy( base.gameObject );
    }

    protected void _GotoPanel( Type t )
    { 
      if( Event_GotoPanel != null ) { Event_GotoPanel( t ); }
    }

    protected void _GotoPanel<T>() where T : DebugMenu_Panel_Base
    {
      if( Event_GotoPanel != null ) { Event_GotoPanel( typeof( T ) ); }
    }

    protected void _AddPanel( Type t )
    { 
      if( Event_AddPanel != null ) { Event_AddPanel( t ); }
    }

    protected void _AddPanel<T>() where T : DebugMenu_Panel_Base
    {
      if( Event_AddPanel != null ) { Event_AddPanel( typeof( T ) ); }
    }
  }
}
