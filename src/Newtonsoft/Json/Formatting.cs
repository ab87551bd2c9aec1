/*
 * JSON output layout: None for compact output, Indented for readable output.
 */
namespace Newtonsoft.Json
{
    public enum Formatting
    {
        None,
        Indented
    }
}
