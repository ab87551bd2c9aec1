using System.Globalization;
using System.Runtime.CompilerServices;
using Xunit;

// The stand-in engine is one global world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestCulture
{
    /// <summary>
    /// The tests read English texts and numbers: whatever the machine's language, the device they play on is an
    /// English one.
    /// </summary>
    [ModuleInitializer]
    internal static void English()
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.GetCultureInfo("en-US");
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
    }
}
