using VPDWX.Models;
using Xunit;

namespace VPDWX.Tests
{
    /// <summary>
    /// The 53DC chain as the program joins it: DWX53DCControlAPI opens "Simulator" and the
    /// DWX53DCController maps the machine's answers into the program's own types.
    /// </summary>
    [Collection(NativeControllers.SimulatedMachine.Setting)]
    public class DWX53DCControllerTests
    {
        private readonly DWX53DCController _controller = (DWX53DCController)new DWX53DCControlAPI().CreateController("Simulator");

        [Fact]
        public void CanceledSequenceReportsCanceled()
        {
            Assert.True(_controller.BeginDiscChangerRunIn());
            Assert.True(_controller.CancelCurrentSequence());

            Assert.True(_controller.GetLastDiscChangerRunInResult(out MaintenanceResult result));
            Assert.Equal(MaintenanceResult.CANCELED, result);
            Assert.False(_controller.CancelCurrentSequence());
        }

        [Fact]
        public void RunInOfATypeThisModelLacksIsRefused()
        {
            Assert.False(_controller.BeginSpindleRunIn(SpindleRunInType.LONG));
            Assert.True(_controller.BeginSpindleRunIn(SpindleRunInType.NORMAL));
            Assert.True(_controller.GetSpindleRunInStep(out uint step, out uint maxStep));
            Assert.Equal(1u, step);
            Assert.True(maxStep > step);
        }
    }
}
