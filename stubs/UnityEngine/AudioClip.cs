// Stand-in for the Unity engine's AudioClip: a sound asset.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
