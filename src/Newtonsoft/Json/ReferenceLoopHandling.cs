/*
 * What to do on a self-referencing loop: throw, skip it, or serialize it anyway.
 */
namespace Newtonsoft.Json
{
    public enum ReferenceLoopHandling
    {
        Error,
        Ignore,
        Serialize
    }
}
