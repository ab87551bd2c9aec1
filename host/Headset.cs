// The headset's part of the level scene, made in code: the camera rig of the headset mode and the hand that a
// connected controller points with. The headset SDK finds its parts by name: the eye cameras (MergeCameraLeft*,
// MergeCameraRight*) get their halves of the screen; the gaze camera (CameraRaycast) is the pointer for the UI, with
// the cursor (MergeCursor) on its axis; the hand (ControllerNull), the pivot that turns as the handheld controller
// turns, takes the gaze camera when a controller connects.
using UnityEngine;

public static class Headset
{
    /// <summary>
    /// Builds the headset rig under the chair (CameraController.dualCamParent): the gaze camera, which is the main
    /// camera while the rig is on and whose centre is where the player looks, the cursor and the two eyes; and the
    /// hand, pivoting at the head. CameraController switches the rig on in the headset mode.
    /// </summary>
    public static Transform BuildRig(Transform chair)
    {
        var rig = new GameObject("Headset Cameras").transform;
        rig.SetParent(chair, false);
        var gaze = new GameObject("CameraRaycast") { tag = "MainCamera" }.AddComponent<Camera>();
        gaze.transform.SetParent(rig, false);
        var cursor = new GameObject("MergeCursor");
        cursor.AddComponent<Animator>();
        cursor.transform.SetParent(gaze.transform, false);
        cursor.transform.localScale = Vector3.one * 0.05f;
        foreach (var eye in new[] { "MergeCameraLeft", "MergeCameraRight" })
        {
            var camera = new GameObject(eye).AddComponent<Camera>();
            camera.transform.SetParent(rig, false);
            camera.transform.localPosition = new Vector3(eye == "MergeCameraLeft" ? -0.032f : 0.032f, 0, 0);
        }
        var hand = new GameObject("ControllerNull").transform;
        hand.SetParent(chair, false);
        return rig;
    }
}
