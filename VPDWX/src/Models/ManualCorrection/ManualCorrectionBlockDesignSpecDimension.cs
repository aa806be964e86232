namespace VPDWX.Models.ManualCorrection
{
    /// <summary>
    /// Integer design-spec dimensions for a manual correction block; X1 equals Y1, and X2, Y2 and
    /// Y3 share 20000.
    /// </summary>
    public static class ManualCorrectionBlockDesignSpecDimension
    {
        public const int X1 = 10000;

        public const int X2 = 20000;

        public const int Y1 = 10000;

        public const int Y2 = 20000;

        public const int Y3 = 20000;

        public const int Z1 = 5000;

        public const int Z2 = 12000;
    }
}
