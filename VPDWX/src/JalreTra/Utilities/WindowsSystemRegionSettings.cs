/*
 * Reads the user's Windows home region from the Geo key under the current user's International
 * settings and compares it with a few known GeoId numbers. Each property opens the registry again
 * when accessed, so a region change is seen on the next read. The numeric Nation value is parsed
 * from its stored string, and Name is returned as stored.
 */
using Microsoft.Win32;

namespace JalreTra.Utilities
{
    internal class WindowsSystemRegionSettings
    {
        // GEOID numbers is based on https://support.microsoft.com/en-us/office/country-region-codes-for-windows-10-4be02a1c-66eb-6dbf-17ec-f963555043b7
        private enum GeoId
        {
            China = 45,
            CzechRepublic = 75,
            France = 84,
            HongKongSAR = 104,
            Italy = 118,
            Japan = 122,
            MacaoSAR = 151,
            Spain = 217,
            UK = 242,
            US = 244
        }

        /// <summary>
        /// The Nation value is stored as a string, so it is cast and parsed; for example "122"
        /// gives 122.
        /// </summary>
        public static int SystemRegionGeoId => int.Parse((string)Registry.CurrentUser.OpenSubKey(@"Control Panel\International\Geo")
                                                                         .GetValue("Nation"));

        public static string SystemRegionTwoLetterISOName => (string)Registry.CurrentUser.OpenSubKey(@"Control Panel\International\Geo")
                                                                             .GetValue("Name");

        /// <summary>
        /// Each flag reads the region again and compares it with one enum value; a Nation of "122"
        /// makes only IsSystemRegionJapan true.
        /// </summary>
        public static bool IsSystemRegionJapan => SystemRegionGeoId == (int)GeoId.Japan;

        public static bool IsSystemRegionChina => SystemRegionGeoId == (int)GeoId.China;

        public static bool IsSystemRegionHongKongSAR => SystemRegionGeoId == (int)GeoId.HongKongSAR;

        public static bool IsSystemRegionMacaoSAR => SystemRegionGeoId == (int)GeoId.MacaoSAR;

        public static bool IsSystemRegionUS => SystemRegionGeoId == (int)GeoId.US;

        public static bool IsSystemRegionItaly => SystemRegionGeoId == (int)GeoId.Italy;

        public static bool IsSystemRegionFrance => SystemRegionGeoId == (int)GeoId.France;

        public static bool IsSystemRegionSpain => SystemRegionGeoId == (int)GeoId.Spain;

        public static bool IsSystemRegionUK => SystemRegionGeoId == (int)GeoId.UK;

        public static bool IsSystemRegionCzechRepublic => SystemRegionGeoId == (int)GeoId.CzechRepublic;
    }
}
