/*
 * Copies the string entries of a ResourceDictionary found by name in the application resources
 * into this collection as key/value pairs sorted by key, for callers that search it with LINQ.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace VPDWX.Utilities
{
    public class StringTableHolder : ObservableCollection<StringTableStructure>
    {
        public StringTableHolder(string tableName)
        {
            var s = new ObservableCollection<StringTableStructure>();
            var rd = Application.Current.Resources[tableName] as ResourceDictionary;
            foreach(DictionaryEntry d in rd){
                if (this.Count == 0 || string.Compare(this.Last().Key, d.Key as string, StringComparison.Ordinal) < 0)
                {
                    s.Add(new StringTableStructure(d.Key as string, d.Value as string));
                }
            }

            // OrderBy uses the default culture-aware string comparer, not the ordinal comparison
            // in the filter above.
            var sorted = s.OrderBy(x => x.Key);
            if (sorted.Count() == 0)
            {
                return;
            }
            foreach (var c in sorted)
            {
                Add(c);
            }
        }
    }
}
