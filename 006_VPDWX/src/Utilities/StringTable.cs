using System.Collections;
using System.Linq;
using System.Windows;

namespace VPDWX.Utilities
{
    /// <summary>
    /// String tables named by the file they come from.
    /// </summary>
    public enum StringTableFileType
    {
        Main,
        Maintenance,
        SoftwareUpdate,
    }

    public static class StringTable
    {
        /// <summary>
        /// String tables named by type; each name is the table's resource key.
        /// </summary>
        public enum TableType
        {
            CleaningSupportTable,
            CustomAdjustmentTable,
            MainTable,
            MaintenanceTable,
            SettingsTable,
        }

        public static string Get(TableType table, string key)
        {
            return Get(table.ToString(), key);
        }

        public static string Get(StringTableFileType file, string key)
        {
            switch (file)
            {
                case StringTableFileType.Main:
                    return Get("MainTable", key);
                case StringTableFileType.Maintenance:
                    return Get("MaintenanceTable", key);
                default:
                    return Get("SoftwareUpdate", key);
            }
        }

        /// <summary>
        /// First throws InvalidOperationException when the key is absent.
        /// </summary>
        public static string Get(StringTableHolder holder, string key)
        {
            return (from s in holder
                    where s.Key == key
                    select s).First().Value;
        }

        /// <summary>
        /// Linear scan of the named table. Returns an empty string when the key is absent. The
        /// table must exist as a ResourceDictionary.
        /// </summary>
        public static string Get(string tableName, string key)
        {
            string value = "";

            var rd = Application.Current.Resources[tableName] as ResourceDictionary;

            foreach (DictionaryEntry d in rd)
            {
                if (key == d.Key as string)
                {
                    value = d.Value as string;
                    break;
                }
            }

            return value;
        }
    }
}
