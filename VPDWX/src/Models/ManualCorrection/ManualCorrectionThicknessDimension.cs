namespace VPDWX.Models.ManualCorrection
{
    /// <summary>
    /// The thicknesses measured on the test piece of the manual correction's step 1, in
    /// micrometres: ZX1 and ZX2 at the two points taken along X, ZY1 and ZY2 at the two along Y.
    /// Each is valid within the tolerance of its design value
    /// (<see cref="ManualCorrectionThicknessDesignSpecDimension"/>).
    /// </summary>
    public sealed class ManualCorrectionThicknessDimension
    {
        /// <summary>
        /// Every thickness starts at the value given (0 until measured).
        /// </summary>
        public ManualCorrectionThicknessDimension(int value)
        {
            ZX1 = ZX2 = ZY1 = ZY2 = value;
        }

        public int ZX1 { get; set; }

        public int ZX2 { get; set; }

        public int ZY1 { get; set; }

        public int ZY2 { get; set; }

        public bool IsValidZX1 => ManualCorrectionMeasurement.IsValid(ZX1, ManualCorrectionThicknessDesignSpecDimension.ZX1);

        public bool IsValidZX2 => ManualCorrectionMeasurement.IsValid(ZX2, ManualCorrectionThicknessDesignSpecDimension.ZX2);

        public bool IsValidZY1 => ManualCorrectionMeasurement.IsValid(ZY1, ManualCorrectionThicknessDesignSpecDimension.ZY1);

        public bool IsValidZY2 => ManualCorrectionMeasurement.IsValid(ZY2, ManualCorrectionThicknessDesignSpecDimension.ZY2);

        public bool IsValidAll => IsValidZX1 && IsValidZX2 && IsValidZY1 && IsValidZY2;
    }
}
