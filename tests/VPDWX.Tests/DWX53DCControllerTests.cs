using System;
using System.Collections.Generic;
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
        private readonly DWX53DCControlAPI _api = new DWX53DCControlAPI();
        private readonly DWX53DCController _controller;

        public DWX53DCControllerTests()
        {
            _controller = (DWX53DCController)_api.CreateController("Simulator");
        }

        private void Poll()
        {
            Assert.True(_controller.GetUpdateCount(out _));
        }

        [Fact]
        public void StatusesMapFromIdleThroughMillingToPause()
        {
            Assert.True(_controller.GetSimpleStatus(out SimpleStatus simple));
            Assert.True(_controller.GetOperationStatus(out OperationStatus operation));
            Assert.Equal(SimpleStatus.READY, simple);
            Assert.Equal(OperationStatus.READY, operation);

            _controller.OutputFile(MillingMachineTests.MillingFile("crown.nc"));
            for (int i = 0; i < 3; i++)
                Poll();
            Assert.True(_controller.GetMachineStatus(out MachineStatus status));
            _controller.GetSimpleStatus(out simple);
            Assert.Equal(SimpleStatus.BUSY, simple);
            Assert.Equal(OperationStatus.MILLING, status.OperationStatus);
            Assert.True(status.IsMilling);

            Assert.True(_controller.PauseJob());
            _controller.GetMachineStatus(out status);
            _controller.GetSimpleStatus(out simple);
            Assert.Equal(SimpleStatus.PAUSE, simple);
            Assert.Equal(OperationStatus.PAUSE, status.OperationStatus);
            Assert.Equal(PauseStatus.PAUSE, status.PauseStatus);
        }

        [Fact]
        public void OutputJobPreprocessesThenRunsToComplete()
        {
            Assert.True(_controller.OutputFile(MillingMachineTests.MillingFile("bridge.nc")));
            bool isCompleted;
            while (_controller.GetIsPreprocessCompleted(out isCompleted) && !isCompleted) { }
            Assert.True(_controller.GetProcessingJobInfo(0, out JobInfo job));
            Assert.Equal(JobState.PREPROCESSED, job.JobState);
            Assert.Equal("bridge.nc", job.JobName);
            Assert.Equal(6, job.AdapterIds.Length);

            var states = new List<JobState>();
            while (job.JobState != JobState.COMPLETE && states.Count < 10)
            {
                Poll();
                _controller.GetProcessingJobInfo(0, out job);
                states.Add(job.JobState);
            }
            Assert.Equal(new[] { JobState.OUTPUTTING, JobState.OUTPUTTED, JobState.MILLING, JobState.COMPLETE }, states.ToArray());
            Assert.Equal(0u, job.RemainingSec);
            Assert.True(_controller.GetCurrentJobIndex(out int index));
            Assert.Equal(-1, index);
        }

        [Fact]
        public void ColletMaintenanceStepsThroughToSuccess()
        {
            Assert.True(_controller.BeginColletMaintenance());
            var steps = new List<ColletMaintenanceStep_53DC>();
            MaintenanceResult result;
            do
            {
                _controller.GetColletMaintenanceStep(out ColletMaintenanceStep_53DC step);
                steps.Add(step);
                Assert.True(_controller.GetCurrentSequence(out MaintenanceId id, out MaintenanceState state));
                Assert.Equal(MaintenanceId.COLLET_MAINTENANCE, id);
                Assert.True(_controller.GetLastColletMaintenanceResult(out result));
                Assert.Equal(state == MaintenanceState.COMPLETED ? MaintenanceResult.SUCCESS : MaintenanceResult.NOT_COMPLETED, result);
                Poll();
            } while (result == MaintenanceResult.NOT_COMPLETED && steps.Count < 10);

            Assert.Equal(new[] { ColletMaintenanceStep_53DC.MOVING, ColletMaintenanceStep_53DC.WAIT_FOR_COVER_OPEN, ColletMaintenanceStep_53DC.WAIT_FOR_COVER_CLOSE, ColletMaintenanceStep_53DC.NOT_EXECUTING }, steps.ToArray());
        }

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

        [Fact]
        public void JobIndexPastTheQueueFails()
        {
            _controller.OutputFile(MillingMachineTests.MillingFile("inlay.nc"));

            Assert.False(_controller.GetProcessingJobInfo(1, out JobInfo job));
            Assert.NotNull(job);
            Assert.False(_controller.DeleteProcessingJob(1));
            Assert.True(_controller.DeleteProcessingJob(0));
            Assert.True(_controller.GetProcessingJobCount(out uint count));
            Assert.Equal(0u, count);
        }

        [Fact]
        public void OnlySimulatorAndTheListedMachinesOpen()
        {
            var setting = NativeControllers.SimulatedMachine.Setting;
            Environment.SetEnvironmentVariable(setting, "DWX-53DC:Lab 1;DWX-52D:Bench");
            try
            {
                Assert.Equal(1, _api.EnumMachines());
                string name = null;
                Assert.True(_api.GetMachineName(0, ref name));
                Assert.Equal("Lab 1", name);
                Assert.False(_api.GetMachineName(1, ref name));
                Assert.True(_api.IsValidMachineName("Lab 1"));
                Assert.True(_api.DeleteController(_api.CreateController("Lab 1")));

                Assert.False(_api.IsValidMachineName("Bench"));
                Assert.False(_api.DeleteController(_api.CreateController("Bench")));
            }
            finally
            {
                Environment.SetEnvironmentVariable(setting, null);
            }
        }
    }
}
