namespace VPDWX.Models.ManualCorrection
{
    /// <summary>
    /// The sizes measured on one block of the manual correction's step 2, in micrometres: the
    /// step's width and the block's width along X (X1, X2), the step's width and the block's depth
    /// at its two sides along Y (Y1, Y2, Y3), the step's and the block's height (Z1, Z2). Each is
    /// valid within the tolerance of its design value
    /// (<see cref="ManualCorrectionBlockDesignSpecDimension"/>).
    /// </summary>
    public sealed class ManualCorrectionBlockDimension
    {
        /// <summary>
        /// Every size starts at the value given (0 until measured).
        /// </summary>
        public ManualCorrectionBlockDimension(int value)
        {
            X1 = X2 = Y1 = Y2 = Y3 = Z1 = Z2 = value;
        }

        public int X1 { get; set; }

        public int X2 { get; set; }

        public int Y1 { get; set; }

        public int Y2 { get; set; }

        public int Y3 { get; set; }

        public int Z1 { get; set; }

        public int Z2 { get; set; }

        public bool IsValidX1 => ManualCorrectionMeasurement.IsValid(X1, ManualCorrectionBlockDesignSpecDimension.X1);

        public bool IsValidX2 => ManualCorrectionMeasurement.IsValid(X2, ManualCorrectionBlockDesignSpecDimension.X2);

        public bool IsValidY1 => ManualCorrectionMeasurement.IsValid(Y1, ManualCorrectionBlockDesignSpecDimension.Y1);

        public bool IsValidY2 => ManualCorrectionMeasurement.IsValid(Y2, ManualCorrectionBlockDesignSpecDimension.Y2);

        public bool IsValidY3 => ManualCorrectionMeasurement.IsValid(Y3, ManualCorrectionBlockDesignSpecDimension.Y3);

        public bool IsValidZ1 => ManualCorrectionMeasurement.IsValid(Z1, ManualCorrectionBlockDesignSpecDimension.Z1);

        public bool IsValidZ2 => ManualCorrectionMeasurement.IsValid(Z2, ManualCorrectionBlockDesignSpecDimension.Z2);

        public bool IsValidAll => IsValidX1 && IsValidX2 && IsValidY1 && IsValidY2 && IsValidY3 && IsValidZ1 && IsValidZ2;
    }
}
