/*
 * Flags enum in which IgnoreAndPopulate equals 3, combining Ignore (1) and Populate (2).
 */
using System;

namespace Newtonsoft.Json
{
    [Flags]
    public enum DefaultValueHandling
    {
        Include = 0,
        Ignore = 1,
        Populate = 2,
        IgnoreAndPopulate = Populate | Ignore
    }
}
