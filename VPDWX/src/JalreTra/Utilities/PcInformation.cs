/*
 * Reads hardware and operating system details through WMI queries on Win32_ComputerSystemProduct
 * and Win32_OperatingSystem. Every property read runs a new query and takes the named property
 * from the first instance returned, with no caching. UUID parses the product UUID string into a
 * Guid, so a value that is not in Guid format throws FormatException.
 */
using System;
using System.Management;

namespace JalreTra.Utilities
{
    internal static class PcInformation
    {
        /// <summary>
        /// Universally Unique Identifier
        /// </summary>
        public static Guid UUID => Guid.Parse(GetProductInfo(propertyName: "UUID"));

        public static string ModelName => GetProductInfo(propertyName: "Name");

        public static string WindowsEdition => GetOperatingSystemInfo(propertyName: "Caption");

        public static string WindowsVersion => GetOperatingSystemInfo(propertyName: "Version");

        /// <summary>
        /// Win32_OperatingSystem reports this as text such as "64-bit".
        /// </summary>
        public static string SystemType => GetOperatingSystemInfo(propertyName: "OSarchitecture");

        /// <summary>
        /// Returns the property of the first instance and stops there; if the class returns no
        /// instances the result is an empty string.
        /// </summary>
        private static string GetProductInfo(string propertyName)
        {
            var mc = new ManagementClass(path: "Win32_ComputerSystemProduct");
            var mo = mc.GetInstances();
            foreach (ManagementObject o in mo)
            {
                return o.Properties[propertyName].Value.ToString();
            }

            return string.Empty;
        }

        private static string GetOperatingSystemInfo(string propertyName)
        {
            var mc = new ManagementClass(path: "Win32_OperatingSystem");
            var mo = mc.GetInstances();

            foreach (ManagementObject o in mo)
            {
                return o.Properties[propertyName].Value.ToString();
            }

            return string.Empty;
        }
    }
}
