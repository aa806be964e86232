using System.Collections;
using System.Linq;
using System.Windows;

namespace VPDWX.Utilities
{
    /// <summary>
    /// A string table named by its file; StringTable.Get reads the table it is held under.
    /// </summary>
    public enum StringTableFileType { Main, Maintenance, SoftwareUpdate }

    public static class StringTable
    {
        /// <summary>
        /// A string table named by type; each name is the table's key in the application resources.
        /// </summary>
        public enum TableType { MainTable, MaintenanceTable, SettingsTable, CleaningSupportTable, CustomAdjustmentTable }

        private static readonly string[] FileTableNames = { "MainTable", "MaintenanceTable", "SoftwareUpdate" };

        public static string Get(TableType table, string key) => Get(table.ToString(), key);

        public static string Get(StringTableFileType file, string key) => Get(FileTableNames[(int)file], key);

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
