/*
 * Defines the application's palette as RGB colors, each exposed both as a Color property and as a
 * SolidColorBrush built from it once when the class initializes. Every other color class in this
 * namespace reads from here, so editing one value here changes all of them. The brushes are single
 * shared instances held in static readonly fields, so every caller gets the same object.
 */
using System.Windows.Media;

namespace VPDWX.Utilities.ColorDefinitions
{
    public static class VPanelColors
    {
        /// <summary>
        /// Static initializers run in declaration order, so each private color must stay above the
        /// brush built from it; moved below, the brush would be constructed from default(Color)
        /// instead.
        /// </summary>
        private static readonly Color _gray = Color.FromRgb(151, 153, 156);
        /// <summary>
        /// The property returns a copy of the Color struct, so callers cannot alter the palette
        /// value through it.
        /// </summary>
        public static Color Gray => _gray;
        /// <summary>
        /// Readonly stops the field being replaced, not the brush being changed: setting Color on
        /// this shared instance would recolor every element that uses it.
        /// </summary>
        public static readonly SolidColorBrush GrayColorBrush = new SolidColorBrush(_gray);

        private static readonly Color _darkGray = Color.FromRgb(114, 113, 113);
        public static Color DarkGray => _darkGray;
        public static readonly SolidColorBrush DarkGrayColorBrush = new SolidColorBrush(_darkGray);

        private static readonly Color _lightGray = Color.FromRgb(192, 197, 203);
        public static Color LightGray => _lightGray;
        public static readonly SolidColorBrush LightGrayColorBrush = new SolidColorBrush(_lightGray);

        private static readonly Color _red = Color.FromRgb(255, 0, 0);
        public static Color Red => _red;
        public static readonly SolidColorBrush RedColorBrush = new SolidColorBrush(_red);

        private static readonly Color _lightRed = Color.FromRgb(255, 135, 135);
        public static Color LightRed => _lightRed;
        public static readonly SolidColorBrush LightRedColorBrush = new SolidColorBrush(_lightRed);

        private static readonly Color _orange = Color.FromRgb(255, 126, 0);
        public static Color Orange => _orange;
        public static readonly SolidColorBrush OrangeColorBrush = new SolidColorBrush(_orange);

        private static readonly Color _lightOrange = Color.FromRgb(255, 190, 63);
        public static Color LightOrange => _lightOrange;
        public static readonly SolidColorBrush LightOrangeColorBrush = new SolidColorBrush(_lightOrange);

        private static readonly Color _yellow = Color.FromRgb(255, 226, 0);
        public static Color Yellow => _yellow;
        public static readonly SolidColorBrush YellowColorBrush = new SolidColorBrush(_yellow);

        private static readonly Color _lightYellow = Color.FromRgb(255, 255, 0);
        public static Color LightYellow => _lightYellow;
        public static readonly SolidColorBrush LightYellowColorBrush = new SolidColorBrush(_lightYellow);

        /// <summary>
        /// Blue feeds the active long-lifetime arc, the Finish status in all three status sets and
        /// the hyperlink hover, so changing it touches all of them.
        /// </summary>
        private static readonly Color _blue = Color.FromRgb(0, 160, 233);
        public static Color Blue => _blue;
        public static readonly SolidColorBrush BlueColorBrush = new SolidColorBrush(_blue);

        private static readonly Color _lightBlue = Color.FromRgb(150, 210, 255);
        public static Color LightBlue => _lightBlue;
        public static readonly SolidColorBrush LightBlueColorBrush = new SolidColorBrush(_lightBlue);

        private static readonly Color _darkBlue = Color.FromRgb(5, 57, 152);
        public static Color DarkBlue => _darkBlue;
        public static readonly SolidColorBrush DarkBlueColorBrush = new SolidColorBrush(_darkBlue);

        /// <summary>
        /// BrightGreen backs the Ready state in all three machine status sets.
        /// </summary>
        private static readonly Color _brightGreen = Color.FromRgb(0, 221, 120);
        public static Color BrightGreen => _brightGreen;
        public static readonly SolidColorBrush BrightGreenColorBrush = new SolidColorBrush(_brightGreen);

        private static readonly Color _black = Color.FromRgb(4, 0, 0);
        public static Color Black => _black;
        public static readonly SolidColorBrush BlackColorBrush = new SolidColorBrush(_black);

        private static readonly Color _ivoryBlack = Color.FromRgb(50, 62, 72);
        public static Color IvoryBlack => _ivoryBlack;
        public static readonly SolidColorBrush IvoryBlackColorBrush = new SolidColorBrush(_ivoryBlack);

        private static readonly Color _white = Color.FromRgb(255, 255, 255);
        public static Color White => _white;
        public static readonly SolidColorBrush WhiteColorBrush = new SolidColorBrush(_white);
    }
}
