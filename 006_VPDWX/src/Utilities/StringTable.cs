using System.Collections;
using System.Linq;
using System.Windows;

namespace VPDWX.Utilities
{
    public static class StringTable
    {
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
