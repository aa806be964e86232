using System.Linq;
using Spec = VPDWX.Models.ManualCorrection.ManualCorrectionBlockDesignSpecDimension;

namespace VPDWX.Models.ManualCorrection
{
    /// <summary>
    /// Step 2 of a 53DC's manual correction: the X, Y and Z corrections from the four blocks
    /// milled at the top, right, bottom and left of the disc. A block's outline (X2, Y2 and Y3,
    /// Z2) is milled from the front, so a length error scales it; its step (X1, Y1, Z1) is milled
    /// from the back, after the disc is turned over, so an origin error moves it. Over the four
    /// blocks, each axis's user length correction moves by the mean deviation of its outline
    /// sizes as a share of the design, and its user origin correction (micrometres) by the mean
    /// deviation of its step, both from the values the blocks were milled with, kept by
    /// <see cref="BackupManualCorrectionValues"/>; the A and B corrections stay as they are. A
    /// positive X or Y correction makes the dimension smaller, a positive Z correction larger.
    /// </summary>
    public sealed class ManualCorrectionBlock_53DC
    {
        private readonly DWX53DC _machine;
        private int _lengthX;
        private int _lengthY;
        private int _lengthZ;
        private int _originX;
        private int _originY;
        private int _originZ;

        public ManualCorrectionBlock_53DC(DWX53DC machine)
        {
            _machine = machine;
        }

        /// <summary>
        /// The measured sizes of each block, which the measuring views edit.
        /// </summary>
        public ManualCorrectionBlockDimension TopBlockDimension { get; } = new ManualCorrectionBlockDimension(0);

        public ManualCorrectionBlockDimension RightBlockDimension { get; } = new ManualCorrectionBlockDimension(0);

        public ManualCorrectionBlockDimension BottomBlockDimension { get; } = new ManualCorrectionBlockDimension(0);

        public ManualCorrectionBlockDimension LeftBlockDimension { get; } = new ManualCorrectionBlockDimension(0);

        /// <summary>
        /// Keeps the machine's X, Y and Z length and origin corrections; false when they cannot
        /// be read.
        /// </summary>
        public bool BackupManualCorrectionValues()
        {
            return _machine.GetUserLengthCorrection(out _lengthX, out _lengthY, out _lengthZ)
                && _machine.GetUserOriginCorrection(out _originX, out _originY, out _originZ, out _, out _);
        }

        public bool ApplyXYZAxisCorrection()
        {
            var blocks = new[] { TopBlockDimension, RightBlockDimension, BottomBlockDimension, LeftBlockDimension };
            return SetXYZAxisCorrection(
                _lengthX + ManualCorrectionMeasurement.Scaling(blocks.Select(block => (Spec.X2, block.X2)).ToArray()),
                _lengthY + ManualCorrectionMeasurement.Scaling(blocks.SelectMany(block => new[] { (Spec.Y2, block.Y2), (Spec.Y3, block.Y3) }).ToArray()),
                _lengthZ - ManualCorrectionMeasurement.Scaling(blocks.Select(block => (Spec.Z2, block.Z2)).ToArray()),
                _originX + ManualCorrectionMeasurement.Offset(blocks.Select(block => (Spec.X1, block.X1)).ToArray()),
                _originY + ManualCorrectionMeasurement.Offset(blocks.Select(block => (Spec.Y1, block.Y1)).ToArray()),
                _originZ - ManualCorrectionMeasurement.Offset(blocks.Select(block => (Spec.Z1, block.Z1)).ToArray()));
        }

        /// <summary>
        /// Puts the kept length and origin corrections back.
        /// </summary>
        public bool RestoreManualCorrectionValues()
        {
            return SetXYZAxisCorrection(_lengthX, _lengthY, _lengthZ, _originX, _originY, _originZ);
        }

        private bool SetXYZAxisCorrection(int lengthX, int lengthY, int lengthZ, int originX, int originY, int originZ)
        {
            return _machine.SetUserLengthCorrection(lengthX, lengthY, lengthZ)
                && _machine.GetUserOriginCorrection(out _, out _, out _, out int a, out int b)
                && _machine.SetUserOriginCorrection(originX, originY, originZ, a, b);
        }
    }
}
