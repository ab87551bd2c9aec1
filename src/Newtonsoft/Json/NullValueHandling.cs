/*
 * Whether null values are included or ignored when reading and writing.
 */
namespace Newtonsoft.Json
{
    public enum NullValueHandling
    {
        Include,
        Ignore
    }
}
