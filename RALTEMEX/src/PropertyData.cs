/*
 * Sequential-layout struct of twenty-four doubles, one per named property, from frame rate and
 * size through image, exposure and focus settings. Fixed field order keeps each value at a set
 * offset.
 */
using System.Runtime.InteropServices;

namespace RALTEMEX
{
    [StructLayout(LayoutKind.Sequential)]
    internal struct PropertyData
    {
        public double fps;
        public double width;
        public double height;
        public double brightness;
        public double contrast;
        public double saturation;
        public double hue;
        public double gain;
        public double sharpness;
        public double gamma;
        public double backlight;
        public double color_enable;
        public double white_balance;
        public double auto_white_balance;
        public double pan;
        public double tilt;
        public double roll;
        public double iris;
        public double exposure;
        public double auto_exposure;
        public double zoom;
        public double focus;
        public double auto_focus;
        /// <summary>
        /// Even the four-character code and the auto flags are stored as doubles.
        /// </summary>
        public double fourcc;
    };
}
