/*
 * A menu entry that cycles through a list of localized labels and reports the chosen index, or a
 * fixed integer, to LevelLogic under the message name in msg. Awake caches components and shows
 * the default label. Fire advances the index and sends it. Update drives gaze or mouse activation
 * by raycasting against the box collider while a timer fills the reticle. Touched applies the same
 * hit test to a supplied screen point.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

using DALVERO.Core;
using DALVERO.SharedCore.Attributes;
using DALVERO.SharedCore;

public class MenuButton : MonoBehaviour
{
    public string msg;
    public int integer;
    BoxCollider box;

    [RequireType(typeof (LocalizedStringEntry))]
    public List<ManagedEntryRef> selections;
    public int defaultSelection = 0;
    int selection;

    TextMesh textMesh;
    Text uiText;
    LensFlare flare;

    bool initialized = false;
    float timer = 0.0f;

    [System.NonSerialized]
    internal int skipMe = -1;

    void Awake()
    {
        box = GetComponent<BoxCollider>();
        textMesh = GetComponent<TextMesh>();
        flare = GetComponent<LensFlare>();
        uiText = GetComponentInChildren<Text>();
        Init(defaultSelection);
    }

    void Init( int s )
    {
        selection= s;
        // With an empty list no label is shown, but selection still stores s. Otherwise s must lie
        // in 0..selections.Count-1, since it indexes the list directly.
        if( selections.Count > 0 )
        {
            if( uiText == null )
            {
                Text[] texts = GetComponentsInChildren<Text>(true);
                if( texts.Length > 0 )
                {
                    uiText = texts[ 0 ];
                }
                else
                {
                    Debug.LogError( "Cannot find text component.",this );
                }
            }
            if( uiText != null )
            {
                uiText.text = Util.As<LocalizedStringEntry>( selections[ selection ] ).GetLocalizedString();
            }
        }
    }

    public void SetSelection( int s )
    {
        Init( s ); 
    }

    void Update()
    {
        // Manual fix for a crash: if the button is still active while the level is loading,
        //  we can do things that crash the game server side, such as calling DLC unlock after the user data is unset. D'oh.
        if( uiText != null )
        {
            // A button that has a UI Text label skips all of the pointer handling below; only
            // buttons without one reach the loading check and the raycast.
            return;
        }

        if( Application.isLoadingLevel )
        {
             gameObject.SetActive( false );
             return;
        }

        // A negative timer is a cooldown: Fire sets it to -1 and it climbs back by frame time, so
        // about a second passes before the button can fire again.
        if( timer < 0.0f )
        {
            timer += Time.deltaTime;
        }
        else if( LevelLogic.instance.mode == CameraController.Mode.VR || Input.GetMouseButton( 0 ) || Input.GetMouseButtonUp( 0 ) )
        {
            // In VR the gaze point is the screen centre; other modes replace it with the mouse
            // position.
            Vector3 pos = new Vector2(Screen.width / 2,Screen.height / 2);
            if( LevelLogic.instance.mode != CameraController.Mode.VR )
            {
                pos = Input.mousePosition;
            }

            Ray ray = Camera.main.ScreenPointToRay(pos);
            RaycastHit hit;

            if( !box.Raycast(ray, out hit, 100f) )
            {
                // Pointing or looking away from the collider restarts the dwell from zero.
                timer = 0.0f;
                return;
            }

            timer += Time.deltaTime;

            ReticleFiller.Color = Color.yellow;
            // Fill reaches 1.0 at timer 0.5, the same point at which the button fires.
            ReticleFiller.Fill = timer * 2.0f;


            // In VR only the half-second dwell fires the button. With a mouse, releasing the
            // button over it fires at once.
            if( timer >= 0.5f || ( LevelLogic.instance.mode != CameraController.Mode.VR && Input.GetMouseButtonUp( 0 ) ) )
            {
                Fire();
                timer = -1.0f;
            }
        }
        else
        {
            timer = 0.0f;
        }
    }

    public void Touched( Vector3 pos )
    {
        Ray ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit hit;

        if( !box.Raycast(ray, out hit, 100f) )
        {
            return;
        }

        Fire();
    }

    public void ShowOptions()
    {
    }

    public void Fire()
    {
        if( selections.Count > 0 )
        {
            // Example: with three entries, index 2 wraps to 0; if skipMe is 0, it moves on to 1.
            // Only one step is skipped, and the default skipMe of -1 never matches an index.
            selection++;
            selection %= selections.Count;
            if( selection == skipMe )
            {
                selection ++;
                selection %= selections.Count;
            }

            if( uiText != null )
            {
                uiText.text = Util.As<LocalizedStringEntry>( selections[ selection ] ).GetLocalizedString();
            }
        }
        // The index is sent even with an empty list; in that case it is the unchanged selection.
        LevelLogic.instance.SendMessage( msg, selection ); 
    }

    public void FireWithInt()
    {
        // Sends the fixed integer instead of the selection and leaves the label as it is.
        LevelLogic.instance.SendMessage( msg, integer ); 
    }
}
