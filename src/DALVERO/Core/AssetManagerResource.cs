/*
 * Unity asset wrapping a single reference to any Unity object.
 */
using System;
using UnityEngine;

namespace DALVERO.Core
{
    [Serializable]
    public class AssetManagerResource : ScriptableObject
    {
        public UnityEngine.Object obj;
    }
}
