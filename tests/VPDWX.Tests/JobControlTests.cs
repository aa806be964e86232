using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Livet.EventListeners;
using NativeControllers;
using VPDWX.Models;
using Xunit;
using static VPDWX.Tests.MillingMachineTests;
using Result = VPDWX.Models.MillingDataInfo.JobResultEnum;

namespace VPDWX.Tests
{
    /// <summary>
    /// Output milling files and their jobs below the windows' commands (which ask and answer with
    /// WPF message boxes): the output file window's OutputFiles as it hands its list to the job
    /// manager, the machine panels' skip, cancel and reset once confirmed, and the requirements
    /// that keep the main window from opening the output file window.
    /// </summary>
    [Collection(SimulatedMachine.Setting)]
    public class JobControlTests
    {
        [Theory]
        // V2: the 53DC refuses the file as it is given, and the index names it in the list.
        [InlineData(typeof(DWX53DC), "", OutputError.EmptyFile, 1u)]
        [InlineData(typeof(DWX53DC), null, OutputError.FileNotFound, 1u)]
        // V1: the 52D takes every file (the index counts them all) and tells of the one it could not
        // open once preprocessing ends.
        [InlineData(typeof(DWX52D), null, OutputError.FileOpenFailed, 2u)]
        public void AFileTheMachineCannotReadGivesItsOutputErrorAndNoJob(Type model, string text, OutputError error, uint errorFileIndex)
        {
            var machine = Simulated(model);
            Assert.True(machine.Update());
            string unread = text == null ? Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".nc") : MillingFile("empty.nc", text);

            Assert.Equal(error, machine.JobManager.Output(new List<string> { MillingFile("crown.nc"), unread }, out uint index, out _));
            Assert.Equal(errorFileIndex, index);
            Assert.True(machine.Update());
            Assert.Equal("crown.nc", Assert.Single(machine.JobManager.JobList).Name);
        }

        internal static MillingMachine MillingTheFirstOf(Type model, params string[] names)
        {
            var machine = Simulated(model);
            Assert.True(machine.Update());
            Assert.Equal(OutputError.None, machine.JobManager.Output(names.Select(name => MillingFile(name)).ToList(), out _, out _));
            UpdateUntil(machine, () => machine.JobManager.JobList.FirstOrDefault()?.State == JobState.MILLING);
            return machine;
        }

        [Fact]
        public void SkippingTheJobAnErrorStoppedEndsItAndAResetLetsTheNextOneRun()
        {
            var machine = MillingTheFirstOf(typeof(DWX53DC), "crown.nc", "inlay.nc");
            var jobs = machine.JobManager.JobList;
            Assert.True(SimulatedMachine.Fail("DWX-53DC", 0x1006, 3, CYNEVIA.DWX53DC.CControllerWrapper.ErrorType.RECOVERABLE));
            Assert.True(machine.Update());

            Assert.True(machine.JobManager.Skip());
            Assert.True(machine.Update());
            Assert.Equal(JobState.SKIPPED, jobs[0].State);
            Assert.Equal(Result.Canceled | Result.Error, jobs[0].JobResult);
            Assert.Equal(JobState.PREPROCESSED, jobs[1].State);

            Assert.True(machine.ResetMachineCondition());
            UpdateUntil(machine, () => jobs[1].State == JobState.COMPLETE);
            Assert.Equal(JobState.COMPLETE, jobs[1].State);
        }

        [Fact]
        public void CancelingEndsTheJobInProgressAndIsRefusedWhenNoneIs()
        {
            var idle = Simulated(typeof(DWX52D));
            Assert.True(idle.Update());
            Assert.False(idle.JobManager.Cancel());

            var machine = MillingTheFirstOf(typeof(DWX52D), "crown.nc", "inlay.nc");
            var jobs = machine.JobManager.JobList;
            Assert.False(machine.IsOperationStatusMaintenance);
            Assert.True(machine.JobManager.Cancel());
            Assert.True(machine.Update());
            Assert.Equal(JobState.CANCELED, jobs[0].State);
            Assert.Equal(Result.Canceled, jobs[0].JobResult);
            Assert.True(machine.IsMillingCanceled);
        }

        [Fact]
        public void ASlotsCancelAndResetFollowTheMachineAfterEachPoll()
        {
            var machine = Simulated(typeof(DWX53DC));
            var slot = (Cancel: false, Reset: false);
            // As the main window subscribes: the slot takes the machine's Cancel and Reset when its
            // operation status or its job manager's cancel right (taken a poll later) changes.
            PropertyChangedEventHandler copy = (sender, e) => slot = (machine.CanCancelOperation, machine.CanResetMachineCondition);
            void PollUntil(Func<bool> done) => UpdateUntil(machine, () =>
            {
                Assert.Equal((machine.CanCancelOperation, machine.CanResetMachineCondition), slot);
                return done();
            });
            using (new PropertyChangedEventListener(machine) { { () => machine.OperationStatus, copy } })
            using (new PropertyChangedEventListener(machine.JobManager) { { () => machine.JobManager.CanCancel, copy } })
            {
                machine.RemoteController.OutputFile(MillingFile("crown.nc"));
                PollUntil(() => slot.Cancel);
                Assert.Equal((OperationStatus.MILLING, false), (machine.OperationStatus, slot.Reset));

                Assert.True(SimulatedMachine.Fail("DWX-53DC", 0x1006, 3, CYNEVIA.DWX53DC.CControllerWrapper.ErrorType.RECOVERABLE));
                PollUntil(() => machine.IsOperationStatusError);
                Assert.Equal((true, false), slot);
                // Once the stopped job is cancelled, the machine may be reset while it stays in error.
                Assert.True(machine.JobManager.Cancel());
                PollUntil(() => slot.Reset);
                Assert.Equal((OperationStatus.ERROR, false), (machine.OperationStatus, slot.Cancel));
            }
        }

        [Fact]
        public void The53DCsRequirementsThatBlockOutputAreReadOnEachPoll()
        {
            var machine = (DWX53DC)Simulated(typeof(DWX53DC));
            Assert.True(machine.Update());
            Assert.False(machine.IsAutomaticCorrectionRequired || machine.NeedsTemperatureChangeCorrection || machine.IsDiscChangerRunInRequired);

            var simulated = SimulatedMachine.LastOpened("DWX-53DC");
            foreach (var requirement in new[] { "AutomaticCorrectionRequirement", "SimpleAutomaticCorrectionRequirement", "ChangerAgingLRequirement" })
                simulated.Set(requirement, true);
            Assert.True(machine.Update());
            Assert.True(machine.IsAutomaticCorrectionRequired && machine.NeedsTemperatureChangeCorrection && machine.IsDiscChangerRunInRequired);
        }
    }
}
