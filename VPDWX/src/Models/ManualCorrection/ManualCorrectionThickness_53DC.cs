using Spec = VPDWX.Models.ManualCorrection.ManualCorrectionThicknessDesignSpecDimension;

namespace VPDWX.Models.ManualCorrection
{
    /// <summary>
    /// Step 1 of a 53DC's manual correction: the A and B axis corrections from the thicknesses of
    /// the test piece, which is milled from its front and, turned over, from its back. The A axis
    /// turns about X, so its error shows in the thicknesses taken along Y (ZY1, ZY2); the B axis's
    /// in those along X (ZX1, ZX2). Each axis's user origin correction (micrometres) moves by the
    /// mean deviation of its two thicknesses (measured less design: a positive value makes the
    /// front-side dimension smaller) from the value the piece was milled with, kept by <see cref="BackupManualCorrectionValues"/>; X, Y and Z stay as they are.
    /// </summary>
    public sealed class ManualCorrectionThickness_53DC
    {
        private readonly DWX53DC _machine;
        private int _backupA;
        private int _backupB;

        public ManualCorrectionThickness_53DC(DWX53DC machine)
        {
            _machine = machine;
        }

        /// <summary>
        /// The measured thicknesses, which the measuring view edits.
        /// </summary>
        public ManualCorrectionThicknessDimension ThicknessDimension { get; } = new ManualCorrectionThicknessDimension(0);

        /// <summary>
        /// Keeps the machine's A and B corrections; false when they cannot be read.
        /// </summary>
        public bool BackupManualCorrectionValues()
        {
            return _machine.GetUserOriginCorrection(out _, out _, out _, out _backupA, out _backupB);
        }

        public bool ApplyABAxisCorrection()
        {
            var measured = ThicknessDimension;
            int a = ManualCorrectionMeasurement.Offset((Spec.ZY1, measured.ZY1), (Spec.ZY2, measured.ZY2));
            int b = ManualCorrectionMeasurement.Offset((Spec.ZX1, measured.ZX1), (Spec.ZX2, measured.ZX2));
            return SetABAxisCorrection(_backupA + a, _backupB + b);
        }

        /// <summary>
        /// Puts the kept A and B corrections back.
        /// </summary>
        public bool RestoreManualCorrectionValues()
        {
            return SetABAxisCorrection(_backupA, _backupB);
        }

        private bool SetABAxisCorrection(int a, int b)
        {
            return _machine.GetUserOriginCorrection(out int x, out int y, out int z, out _, out _)
                && _machine.SetUserOriginCorrection(x, y, z, a, b);
        }
    }
}
