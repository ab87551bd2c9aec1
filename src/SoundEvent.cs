/*
 * Animation event handler that plays the event's string parameter as a 3D sound at this transform,
 * only once a night exists and its timeOfNight has reached 1.
 */
using DALVERO.Core;
using UnityEngine;
using SharedCore.Util;

public class SoundEvent : MonoBehaviour {
    void PlaySound(AnimationEvent e) {
        if (Progression.instance == false) { return; }
        if (Progression.instance.GetNight() == null) { return; }
        if (Progression.instance.GetNight().timeOfNight < 1f) { return; }
        HouseAudio.instance.Play3dSound(e.stringParameter, transform);
    }
}
