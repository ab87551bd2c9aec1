using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// <para>This script can be placed on a panel/image in Unity, as long as it has an actual Image component marked as raycast target.
/// The result will be that all clicks on this image are ignored.
/// </para>
/// </summary>
public class UiIgnoreRaycast : MonoBehaviour, ICanvasRaycastFilter {
    /// <summary>
    /// Rejecting every point makes the graphic invisible to raycasts, so input reaches whatever
    /// lies beneath.
    /// </summary>
    public bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera) {
        return false;
    }
}
