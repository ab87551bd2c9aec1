/*
 * Three action kinds, SEND, ASKFOR and TURN, numbered 0 to 2.
 */
namespace Facebook.Unity
{
    public enum OGActionType
    {
        SEND,
        ASKFOR,
        TURN
    }
}
