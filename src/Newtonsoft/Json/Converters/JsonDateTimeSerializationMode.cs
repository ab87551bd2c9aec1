/*
 * Date conversion modes: Local, Utc, Unspecified or RoundtripKind, numbered 0 to 3.
 */
namespace Newtonsoft.Json.Converters
{
    public enum JsonDateTimeSerializationMode
    {
        Local = 0,
        Utc = 1,
        Unspecified = 2,
        RoundtripKind = 3
    }
}
