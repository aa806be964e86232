/*
 * Turns an array of strings into one comma-terminated row and passes it to the inherited string
 * Write.
 */
namespace VPDWX.Models
{
    class CsvLogger : Logger
    {
        public CsvLogger() : base() { }
        public CsvLogger(string path) : base(path)
        {
        }

        public CsvLogger(string logFileName, string path) : base(logFileName, path)
        {
        }

        public void Write(string[] items)
        {
            // CSVに変換して書き込み
            string row = string.Empty;
            foreach (string item in items)
            {
                // Every item, the last included, gets a trailing comma, so {"a","b"} becomes
                // "a,b,", and an empty array writes an empty string.
                row = row + item + ",";
            }
            Write(row);
        }
    }
}
