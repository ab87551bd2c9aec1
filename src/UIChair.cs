using DALVERO.Core;
using UnityEngine;

/// <summary>
/// The in-world UI that travels with the player's chair: it is turned to the way the head faces when the view is
/// recalibrated or moved, and holds the subtitle panel.
/// </summary>
public class UIChair : MonoBehaviour
{
    static UIChair _instance;
    static UIChair instance { get { if (_instance == null) _instance = FindObjectOfType<UIChair>(); return _instance; } }

    [SerializeField]
    TextPanel subtitle;

    /// <summary>
    /// Turns the UI to the head's current yaw.
    /// </summary>
    public static void SetRotation()
    {
        if (instance == null || CameraController.instance == null)
        {
            return;
        }
        float yaw = CameraController.instance.activeCamera.rotation.eulerAngles.y;
        instance.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
    }

    /// <summary>
    /// Types the text into the subtitle panel, timeBetween seconds a character.
    /// </summary>
    public static void ShowSubtitle(LocalizedStringEntry text, float timeBetween)
    {
        if (instance == null || instance.subtitle == null)
        {
            return;
        }
        SetRotation();
        instance.subtitle.MakeActive(text, timeBetween);
    }

    public static void HideSubtitle()
    {
        if (instance == null || instance.subtitle == null)
        {
            return;
        }
        instance.subtitle.Deactivate();
    }
}
