/*
 * OptOut serializes members by default; OptIn requires each member to be marked explicitly.
 */
namespace Newtonsoft.Json
{
    public enum MemberSerialization
    {
        OptOut,
        OptIn
    }
}
