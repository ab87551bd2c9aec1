/*
 * Instantiates DynamicSoundGroupCreator prefabs loaded through AssetManager under a shared
 * "SoundGroups" scene object, skipping any already present there, and lets callers check whether
 * MasterAudio returns a group for a name.
 */
using System;
using DarkTonic.MasterAudio;
using DarkTonic;
using UnityEngine;

namespace DALVERO.Core 
{
    public static class MasterAudioIntegration
    {
        private static readonly log4net.ILog logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        static Transform dynamicSoundAnchor;
        /// <summary>
        /// Found by name or created on first use; Unity's null check on a destroyed object makes it
        /// look again.
        /// </summary>
        static Transform DynamicSoundAnchor 
        {
            get
            {
                if(dynamicSoundAnchor == null)
                {
                    var soundAnchor = GameObject.Find("SoundGroups");
                    if(soundAnchor == null)
                       soundAnchor = new GameObject("SoundGroups");
                    dynamicSoundAnchor = soundAnchor.transform;
                }
                return dynamicSoundAnchor;
            }
        }

        public static bool SoundGroupIsLoaded(string sound)
        {
            return MasterAudio.GrabGroup(sound, false) != null;
        }

        public static void LoadSoundGroupCreator(SharedCore.AssetManagerRef assetRef)
        {
            if(!assetRef.IsValid)
                return;

            // Drops the first char of the asset name. Matching by Contains rather than equality
            // lets a child name with extra text, such as Unity's "(Clone)" suffix, still count.
            var groupName = assetRef.Name.Remove(0, 1);
            foreach (Transform child in DynamicSoundAnchor)
            {
                if (child.name.Contains(groupName))
                    return;
            }

            var soundCreator = AssetManager.instance.Get<DynamicSoundGroupCreator>(assetRef);
            // Logged at error level and skipped; nothing is instantiated.
            if (soundCreator == null)
            {
                if(logger.IsErrorEnabled)
                {
                    logger.Error("failed to find DynamicSoundGroupCreator for asset(" + assetRef + ")");
                }
                return;
            }

            var creatorInstance = UnityEngine.Object.Instantiate(soundCreator.gameObject);
            creatorInstance.transform.parent = DynamicSoundAnchor;
        }
    }
}
