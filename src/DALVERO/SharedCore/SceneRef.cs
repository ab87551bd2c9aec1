using System;

namespace DALVERO.SharedCore
{
    /// <summary>
    /// A scene picked in the inspector, for the build pipeline's list of scenes.
    /// </summary>
    [Serializable]
    public class SceneRef
    {
    }
}
