// Stand-in for the namespace of Unity's standard image effects, which the game's files import.
namespace UnityStandardAssets.ImageEffects
{
}
