/*
 * Checks the controllers that the DWX-52DC and DWX-52DCi ControlAPI types create for the
 * simulator, plus the DWX-53DC's for its disc changer, through the controller calls the program
 * makes. Each theory creates its API by reflection from the given type and opens the controller
 * named "Simulator". It then starts an operation, polls with PollUntil until a result appears, and
 * asserts the outcome afterwards.
 */
using System;
using VPDWX.Models;
using Xunit;

namespace VPDWX.Tests
{
    /// <summary>
    /// The 52DC and 52DCi chains as the program joins them (the 52D's is followed through its model
    /// in the other tests, and the 53DC's disc changer beside theirs): each model's ControlAPI opens
    /// "Simulator" and that model's own controller maps the machine's answers into the program's types.
    /// </summary>
    [Collection(NativeControllers.SimulatedMachine.Setting)]
    public class DWX52ControllerTests
    {
        /// <summary>
        /// Polls up to 10 times through GetUpdateCount and stops as soon as done holds; it asserts
        /// nothing about done, so a run that did not finish fails at the caller's asserts.
        /// </summary>
        private static void PollUntil(RemoteController controller, Func<bool> done)
        {
            for (int polls = 0; !done() && polls < 10; polls++)
                Assert.True(controller.GetUpdateCount(out _));
        }

        [Theory]
        [InlineData(typeof(DWX52DCControlAPI))]
        [InlineData(typeof(DWX52DCiControlAPI))]
        public void JobRunsToCompleteAndTheDryModelsRunInToSuccess(Type apiType)
        {
            var api = (ControllerAPI)Activator.CreateInstance(apiType);
            var controller = api.CreateController("Simulator");

            Assert.True(controller.OutputFile(MillingMachineTests.MillingFile("crown.nc")));
            JobInfo job = null;
            // job is assigned inside the lambda, so after polling it holds the last job read at
            // queue index 0.
            PollUntil(controller, () => controller.GetProcessingJobInfo(0, out job) && job.JobState == JobState.COMPLETE);
            Assert.Equal(JobState.COMPLETE, job.JobState);
            Assert.Equal("crown.nc", job.JobName);

            // The dry models' callers ask for and begin the NORMAL run-in.
            Assert.True(controller.GetSpindleRunInRequirement(SpindleRunInType.NORMAL, out _));
            Assert.True(controller.BeginSpindleRunIn(SpindleRunInType.NORMAL));
            var result = MaintenanceResult.NOT_COMPLETED;
            PollUntil(controller, () => controller.GetLastSpindleRunInResult(out result) && result != MaintenanceResult.NOT_COMPLETED);
            Assert.Equal(MaintenanceResult.SUCCESS, result);
            Assert.True(controller.GetCurrentSequence(out MaintenanceId id, out MaintenanceState state));
            Assert.Equal(MaintenanceId.SPINDLE_RUN_IN, id);
            Assert.Equal(MaintenanceState.COMPLETED, state);
            // Releases the controller from the API that created it.
            Assert.True(api.DeleteController(controller));
        }

        [Theory]
        [InlineData(typeof(DWX52DCControlAPI), "-", "A,B,C,D,E,F")]
        [InlineData(typeof(DWX52DCiControlAPI), "-", "A,B,C,D,E,F")]
        [InlineData(typeof(DWX53DCControlAPI), "0", "1,2,3,4,5,6")]
        public void TheChangersAdaptersShowTheirIdsOnceACheckHasReadThem(Type apiType, string none, string adapterIds)
        {
            var api = (ControllerAPI)Activator.CreateInstance(apiType);
            var controller = (DiscChangerDryModelRemoteController)api.CreateController("Simulator");

            Assert.True(controller.GetAdapterInfo(out AdapterInfo info));
            // Before any check the main clamp has no home stocker, reported as −1, and all six
            // slots show the no-adapter value.
            Assert.Equal(-1, info.MainClampHomeStockerIndex);
            Assert.Equal(none, info.MainClampId);
            Assert.Equal(6, info.AdapterIds.Count);
            Assert.All(info.AdapterIds, adapterId => Assert.Equal(none, adapterId));
            Assert.False(info.NumberOfAdaptersMoreThanPermitted);

            // The panel's check of the disc adapters.
            Assert.True(controller.BeginCheckDiscAdapter());
            var result = MaintenanceResult.NOT_COMPLETED;
            PollUntil(controller, () => controller.GetLastCheckDiscAdapterResult(out result) && result != MaintenanceResult.NOT_COMPLETED);
            Assert.Equal(MaintenanceResult.SUCCESS, result);
            Assert.True(controller.GetAdapterInfo(out info));
            Assert.Equal(none, info.MainClampId);
            // After the check the six ids read in slot order, while the main clamp still shows
            // none.
            Assert.Equal(adapterIds, string.Join(",", info.AdapterIds));
            Assert.False(info.NumberOfAdaptersMoreThanPermitted);
        }

        [Fact]
        public void DataBufferingShowsOnlyTheEnableBitOnceEnabled()
        {
            // Cast to the 52DC's own controller type, which carries the data-buffering calls.
            var controller = (DWX52DCController)new DWX52DCControlAPI().CreateController("Simulator");

            Assert.True(controller.GetEnableDataBuffering(out DataBufferingEnableState state));
            Assert.Equal(DataBufferingEnableState.NONE, state);
            Assert.True(controller.SetEnableDataBuffering(true));
            Assert.True(controller.GetEnableDataBuffering(out state));
            // Enabling sets only ENABLE_BIT in the state read back.
            Assert.Equal(DataBufferingEnableState.ENABLE_BIT, state);
        }
    }
}
