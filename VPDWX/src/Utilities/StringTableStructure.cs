namespace VPDWX.Utilities
{
    /// <summary>
    /// DataGrid行に対して
    /// 「キー => 値」で取得できると楽になるので、「名前 => 値」構造体を用意
    /// </summary>
    public class StringTableStructure
    {
        string _key;
        string _value;
        /// <summary>
        /// Key has only a getter, so the key set by the constructor stays fixed for the object's
        /// lifetime.
        /// </summary>
        public string Key
        {
            get
            {
                return _key;
            }
        }
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
            }
        }

        /// <summary>
        /// Both strings are stored as given, with no check for null or empty values.
        /// </summary>
        public StringTableStructure(string key,string value)
        {
            _key = key;
            _value = value;
        }
    }
}
