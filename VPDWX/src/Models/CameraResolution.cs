/*
 * Serializable copy of an ICameraResolution: the copy constructor takes its four values, and
 * Json.NET can restore them through the private setters.
 */
using RALTEMEX;
using Newtonsoft.Json;

namespace VPDWX.Models
{
    public class CameraResolution : ICameraResolution
    {
        /// <summary>
        /// JsonProperty lets Json.NET write these values even though their setters are private.
        /// </summary>
        [JsonProperty]
        public string FourCC
        {
            get;
            private set;
        }

        [JsonProperty]
        public long Fps
        {
            get;
            private set;
        }

        [JsonProperty]
        public long Height
        {
            get;
            private set;
        }

        [JsonProperty]
        public long Width
        {
            get;
            private set;
        }

        public CameraResolution(ICameraResolution resolution)
        {
            this.FourCC = resolution.FourCC;
            this.Fps    = resolution.Fps;
            this.Height = resolution.Height;
            this.Width  = resolution.Width;
        }

        public CameraResolution(){}
    }
}
