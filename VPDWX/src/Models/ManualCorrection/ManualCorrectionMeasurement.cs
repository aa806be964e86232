using System;
using System.Linq;

namespace VPDWX.Models.ManualCorrection
{
    /// <summary>
    /// The rules a manual correction applies to the sizes measured on its test pieces, all in
    /// micrometres as the design spec dimensions are: which measured value is taken, and the
    /// corrections that bring the milled sizes back to the design.
    /// </summary>
    internal static class ManualCorrectionMeasurement
    {
        /// <summary>
        /// A measured value may stand at most this share (percent) off its design value: the span
        /// of the 53DC's length adjustment (95 % to 105 %). A value further off is a misreading or
        /// a slip of the hand and is refused.
        /// </summary>
        private const int TolerancePercent = 5;

        /// <summary>
        /// True when the measured value is within the tolerance of its design value, both ends
        /// included; for a design of 12000, 11400 to 12600.
        /// </summary>
        public static bool IsValid(int measured, int design)
        {
            return Math.Abs((long)measured - design) * 100 <= (long)design * TolerancePercent;
        }

        /// <summary>
        /// The origin correction, in micrometres: the mean of measured less design over the
        /// pairs, rounded half away from zero. A piece milled too large gives a positive value:
        /// the 53DC's X, Y, A and B corrections make their dimension smaller by a positive value,
        /// its Z correction larger, so Z takes the value negated.
        /// </summary>
        public static int Offset(params (int Design, int Measured)[] pairs)
        {
            return (int)Math.Round(pairs.Average(pair => (double)pair.Measured - pair.Design), MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// The length correction, in the unit of the machine's length correction (1 = 0.0001 %,
        /// one part in a million): the mean of measured less design as a share of the design,
        /// rounded half away from zero, signed as <see cref="Offset"/>. 20010 measured for 20000
        /// designed gives 500.
        /// </summary>
        public static int Scaling(params (int Design, int Measured)[] pairs)
        {
            return (int)Math.Round(pairs.Average(pair => ((double)pair.Measured - pair.Design) * 1000000 / pair.Design), MidpointRounding.AwayFromZero);
        }
    }
}
