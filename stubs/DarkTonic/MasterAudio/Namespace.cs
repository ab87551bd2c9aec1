// Stand-in for the DarkTonic Master Audio plugin's namespaces, which the game's files import.
namespace DarkTonic.MasterAudio
{
}
