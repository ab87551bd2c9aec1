// Stand-in for the Unity engine's UnityEngine.VR namespace, which the game's files import.
namespace UnityEngine.VR
{
}
