/*
 * Checks the geo-location lookup against loopback HTTP servers that the GeoLocationUrl setting
 * points at. A failing answer gives no location, and a good JSON answer is parsed into the
 * location's fields. Once found, the location is returned again without another request.
 * GeoLocation keeps its result in a static field, so Dispose clears that field and restores the
 * setting, leaving later tests free to look the location up afresh.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using VPDWX.Properties;
using VPDWX.SelbeRa.Utilities;
using Xunit;

namespace VPDWX.Tests
{
    /// <summary>
    /// The geo-location that VmMainWindow.Initialize looks up, from a service on loopback that the
    /// GeoLocationUrl setting names.
    /// </summary>
    [Collection(NativeControllers.SimulatedMachine.Setting)]
    public class GeoLocationTests : IDisposable
    {
        /// <summary>
        /// Made in the field initializer, so the setting's value is saved before the test changes
        /// it.
        /// </summary>
        private readonly SettingsKept _settings = new SettingsKept(nameof(Settings.GeoLocationUrl));

        /// <summary>The setting gets its value back, and the location found, kept for the program's life, is forgotten.</summary>
        public void Dispose()
        {
            _settings.Dispose();
            // The field is static, so null is passed as the target object.
            typeof(GeoLocation).GetField("_currentLocation", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        [Fact]
        public async Task TheLocationIsReadFromTheServiceAndKeptOnceFound()
        {
            using (var failing = new LoopbackHttpServer(503, string.Empty))
            {
                Settings.Default.GeoLocationUrl = failing.Url;
                // A 503 answer gives null, and nothing is kept: the second server is still asked
                // below.
                Assert.Null(await GeoLocation.Instance.GetLocation());
            }

            const string answer = "{\"ip\":\"127.0.0.1\",\"country\":\"Japan\",\"region_name\":\"Shizuoka\",\"city\":\"Hamamatsu\",\"zip_code\":\"431-2103\",\"latitude\":34.7108,\"longitude\":137.7261}";
            using (var server = new LoopbackHttpServer(200, answer))
            {
                // The path is added to the URL so that the request path can be checked below.
                Settings.Default.GeoLocationUrl = server.Url + "json";
                var location = await GeoLocation.Instance.GetLocation();

                Assert.Equal("Japan", location.Country);
                Assert.Equal("Shizuoka", location.Region);
                Assert.Equal("Hamamatsu", location.City);
                Assert.Equal("431-2103", location.ZipCode);
                // Latitude and longitude come back as strings holding the text of the JSON
                // numbers.
                Assert.Equal("34.7108", location.Latitude);
                Assert.Equal("137.7261", location.Longitude);

                // A second call returns the same object without a request, so the server's list
                // holds one path.
                Assert.Same(location, await GeoLocation.Instance.GetLocation());
                Assert.Equal(new[] { "/json" }, server.Requests.Select(request => request.Path));
            }
        }
    }
}
