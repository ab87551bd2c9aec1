using System;
using UnityEngine;
using DALVERO.SharedCore;
using DALVERO.SharedCore.Attributes;

namespace DALVERO.Core
{
    /// <summary>
    /// One scene's build-settings entry. New entries start included in the build with order 1.
    /// </summary>
    [Serializable]
    [GenerateUnityWrapper(false)]
    public class SceneToBuildEntry : ManagedEntry
    {
        public SceneRef scene;

        public bool bundle;

        public bool includedInBuild = true;

        /// <summary>
        /// The order determines the index of the scene in the build settings file.
        /// Setting to zero puts the scene at the beginning.
        /// Setting to a negative number signals that the game will not call
        /// LoadLevel until some point further into the game.
        /// </summary>
        public int order = 1;
    }

}
