// Stand-in for the namespace of the tweening library that the game's files import and take nothing from.
namespace Tweening
{
}
