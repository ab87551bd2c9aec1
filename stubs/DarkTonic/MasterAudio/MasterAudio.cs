// Stand-in for the DarkTonic Master Audio plugin: the sound groups that DynamicSoundGroupCreators bring in, and the
// calls that play, fade and stop them. There is no sound device: each call prints what a player would hear.
using System.Collections.Generic;
using UnityEngine;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        static readonly Dictionary<string, Transform> groups = new Dictionary<string, Transform>();

        internal static void AddGroup(Transform group)
        {
            groups[group.name] = group;
        }

        internal static void RemoveGroup(Transform group)
        {
            Transform known;
            if (groups.TryGetValue(group.name, out known) && known == group)
                groups.Remove(group.name);
        }

        /// <summary>The loaded group of that name, or null.</summary>
        public static Transform GrabGroup(string sType, bool logWarning = true)
        {
            Transform group;
            if (groups.TryGetValue(sType, out group) && group != null)
                return group;
            if (logWarning)
                Debug.LogError("Could not grab Sound Group '" + sType + "' because it does not exist in this scene.");
            return null;
        }

        static bool Play(string sType, string how)
        {
            if (GrabGroup(sType, false) == null)
            {
                Debug.LogWarning("MasterAudio: could not find Sound Group '" + sType + "'.");
                return false;
            }
            Debug.Log("MasterAudio: plays " + sType + how);
            return true;
        }

        public static PlaySoundResult PlaySound(string sType)
        {
            return Play(sType, "") ? new PlaySoundResult() : null;
        }

        public static PlaySoundResult PlaySoundAtVolume(string sType, float volumePercentage, Vector3 sourcePosition,
            float? pitch = null, Transform sourceTrans = null, string variationName = null, bool attachToSource = false,
            float delaySoundTime = 0f, bool useVector3 = false, bool makePlaySoundResult = false, bool isChaining = false,
            bool isSingleSubscribedPlay = false, bool triggeredAsChildGroup = false)
        {
            var played = Play(sType, " at volume " + volumePercentage);
            return played && makePlaySoundResult ? new PlaySoundResult() : null;
        }

        public static PlaySoundResult PlaySound3DAtTransform(string sType, Transform sourceTrans, float volumePercentage)
        {
            return Play(sType, " at " + sourceTrans.name + ", volume " + volumePercentage) ? new PlaySoundResult() : null;
        }

        public static void FadeOutAllOfSound(string sType, float fadeTime)
        {
            Debug.Log("MasterAudio: fades out " + sType + " over " + fadeTime + " s");
        }

        public static void StopAllOfSound(string sType)
        {
            Debug.Log("MasterAudio: stops " + sType);
        }

        public static void TriggerPlaylistClip(string clipName)
        {
            Debug.Log("MasterAudio: playlist plays " + clipName);
        }
    }

    /// <summary>What a play call started.</summary>
    public class PlaySoundResult
    {
    }

    /// <summary>A group of custom audio events.</summary>
    public class AudioEventGroup
    {
    }

    /// <summary>
    /// Brings its child sound groups into MasterAudio while it is in the scene: each child is a group named as the
    /// child.
    /// </summary>
    public class DynamicSoundGroupCreator : MonoBehaviour
    {
        void Awake()
        {
            foreach (Transform group in transform)
                MasterAudio.AddGroup(group);
        }

        void OnDestroy()
        {
            foreach (Transform group in transform)
                MasterAudio.RemoveGroup(group);
        }
    }
}
