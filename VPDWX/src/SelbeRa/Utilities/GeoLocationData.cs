/*
 * Holds location fields read from JSON with snake_case names such as region_name and zip_code.
 * Each starts as an empty string, and latitude and longitude are kept as text.
 */
using Newtonsoft.Json;

namespace VPDWX.SelbeRa.Utilities
{
    internal class GeoLocationData
    {
        [JsonProperty("country")] public string Country { get; set; } = string.Empty;
        [JsonProperty("region_name")] public string Region { get; set; } = string.Empty;
        [JsonProperty("city")] public string City { get; set; } = string.Empty;
        [JsonProperty("zip_code")] public string ZipCode { get; set; } = string.Empty;
        [JsonProperty("latitude")] public string Latitude { get; set; } = string.Empty;
        [JsonProperty("longitude")] public string Longitude { get; set; } = string.Empty;
    }
}
