using System.Globalization;

namespace VPDWX.Utilities
{
    public static class CultureCollection
    {
        /// <summary>
        /// True when the user interface runs in Japanese (ja-JP), as the Japanese pages and texts are chosen.
        /// </summary>
        public static bool IsCurrentUICulture_JP
        {
            get { return CultureInfo.CurrentUICulture.Name == "ja-JP"; }
        }
    }
}
