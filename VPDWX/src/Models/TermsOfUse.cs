/*
 * Builds the address of the terms-of-use text by joining a fixed base with a language-specific
 * relative path.
 */
using System;
using System.Globalization;

namespace VPDWX.Models
{
    internal static class TermsOfUse
    {
        private static readonly Uri _baseUri = new Uri("https://storage.example");
        private static readonly Uri _relativeUriEN = new Uri("terms-of-use/termsofuse-en.txt", UriKind.Relative);
        private static readonly Uri _relativeUriJP = new Uri("terms-of-use/termsofuse-jp.txt", UriKind.Relative);

        public static Uri Uri
        {
            get 
            {
                // Only the exact culture name ja-JP selects the Japanese file; every other
                // culture, including plain ja, gets English.
                if (CultureInfo.CurrentCulture.Name == "ja-JP")
                {
                    return new Uri(_baseUri, _relativeUriJP); 
                }

                return new Uri(_baseUri, _relativeUriEN);
            }
        }
    }
}
