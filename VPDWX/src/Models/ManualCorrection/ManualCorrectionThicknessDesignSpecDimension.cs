namespace VPDWX.Models.ManualCorrection
{
    /// <summary>
    /// Design-spec thickness dimensions for manual correction; all four constants are 12000, the
    /// same as Z2 in the block dimensions.
    /// </summary>
    public static class ManualCorrectionThicknessDesignSpecDimension
    {
        public const int ZX1 = 12000;

        public const int ZX2 = 12000;

        public const int ZY1 = 12000;

        public const int ZY2 = 12000;
    }
}
