using JalreTra.Cloud.Azure;
using Microsoft.Win32;

namespace VPDWX.Tests
{
    /// <summary>
    /// Runs once, as the test assembly loads: the program's telemetry (whose key follows the Windows
    /// region, a registry value every Windows user has and Mono lacks) sends nothing from the tests.
    /// </summary>
    internal static class TestSetup
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void TurnTelemetryOff()
        {
            if (Registry.CurrentUser.OpenSubKey(@"Control Panel\International\Geo") == null)
                Registry.CurrentUser.CreateSubKey(@"Control Panel\International\Geo").SetValue("Nation", "244");
            ApplicationInsightsTelemetry.Enabled = false;
        }
    }
}

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
