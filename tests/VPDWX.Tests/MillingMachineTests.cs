using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using VPDWX.Models;
using VPDWX.Properties;
using Xunit;

namespace VPDWX.Tests
{
    /// <summary>
    /// The machine models as Model builds and polls them: the simulated machine opened by
    /// CreateController(true), Initialize, then Update as the dashboard's timer calls it.
    /// </summary>
    [Collection(NativeControllers.SimulatedMachine.Setting)]
    public class MillingMachineTests
    {
        internal static MillingMachine Simulated(Type model)
        {
            var machine = (MillingMachine)Activator.CreateInstance(model);
            Assert.True(machine.CreateController(true));
            machine.Initialize();
            return machine;
        }

        internal static void UpdateUntil(MillingMachine machine, Func<bool> done)
        {
            for (int polls = 0; !done() && polls < 12; polls++)
                Assert.True(machine.Update());
        }

        [Theory]
        [InlineData(typeof(DWX53DC), "DWX-53DC", "CYNEVIA DWX-53DC")]
        [InlineData(typeof(DWX52D), "DWX-52D", "CYNEVIA DWX-52D")]
        public async Task UpdateShowsTheSimulatedMachineAndItsJobToComplete(Type model, string modelName, string name)
        {
            var machine = Simulated(model);
            int finishedNotices = 0;
            machine.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(MillingMachine.IsMillingFinished) && machine.IsMillingFinished)
                    finishedNotices++;
            };
            Assert.Equal(SimpleStatus.OFFLINE, machine.SimpleStatus);

            Assert.True(machine.Update());
            Assert.Equal(SimpleStatus.READY, machine.SimpleStatus);
            Assert.Equal(OperationStatus.READY, machine.OperationStatus);
            Assert.Equal(modelName, machine.ModelName);
            Assert.Equal(name, machine.Name);
            Assert.Equal(name, machine.PrinterName);
            Assert.True(machine.IsReadyForMaintenance);

            Assert.True(machine.RemoteController.OutputFile(@"C:\jobs\crown.nc"));
            var states = new List<OperationStatus>();
            UpdateUntil(machine, () =>
            {
                states.Add(machine.OperationStatus);
                return machine.JobManager.JobList.FirstOrDefault()?.State == JobState.COMPLETE;
            });
            var job = Assert.Single(machine.JobManager.JobList);
            Assert.Equal("crown.nc", job.Name);
            Assert.Equal(JobState.COMPLETE, job.State);
            Assert.True(job.IsStarted);
            Assert.Contains(OperationStatus.MILLING, states);
            Assert.Single(machine.GetCompletedJobs());

            // The job manager reports the end a moment after the job completes.
            for (int waits = 0; finishedNotices == 0 && waits < 100; waits++)
                await Task.Delay(50);
            Assert.Equal(1, finishedNotices);
            Assert.Equal(MillingDataInfo.JobResultEnum.Succeeded, job.JobResult);
        }

        [Fact]
        public void QueuedJobsFollowTheMachinesOrderAndOnlyADeletableOneIsDeleted()
        {
            var machine = Simulated(typeof(DWX53DC));
            foreach (var file in new[] { "a.nc", "b.nc", "c.nc" })
                machine.RemoteController.OutputFile(@"C:\jobs\" + file);
            UpdateUntil(machine, () => machine.JobManager.JobList.FirstOrDefault()?.State == JobState.MILLING);
            Assert.Equal(new[] { "a.nc", "b.nc", "c.nc" }, machine.JobManager.JobList.Select(job => job.Name));

            // Each poll moves the milling job on, so "a" is complete once the order has changed.
            Assert.True(machine.JobManager.ChangeOrder(2, 1));
            Assert.True(machine.Update());
            Assert.Equal(new[] { "a.nc", "c.nc", "b.nc" }, machine.JobManager.JobList.Select(job => job.Name));
            Assert.Equal(new[] { 0, 1, 2 }, machine.JobManager.JobList.Select(job => job.QueueIndex));

            Assert.False(machine.JobManager.Delete(-1));
            Assert.False(machine.JobManager.Delete(0));
            Assert.True(machine.JobManager.Delete(1));
            Assert.True(machine.Update());
            Assert.Equal(new[] { "a.nc", "b.nc" }, machine.JobManager.JobList.Select(job => job.Name));
        }

        [Fact]
        public void DWX53DCPausesAndResumesTheMillingJob()
        {
            var machine = Simulated(typeof(DWX53DC));
            machine.RemoteController.OutputFile(@"C:\jobs\crown.nc");
            UpdateUntil(machine, () => machine.JobManager.JobList.FirstOrDefault()?.State == JobState.MILLING);
            Assert.True(machine.CanPauseJob);
            Assert.False(machine.CanResume);

            Assert.True(machine.Pause());
            Assert.True(machine.Update());
            Assert.Equal(OperationStatus.PAUSE, machine.OperationStatus);
            Assert.Equal(OperationStatus.MILLING, machine.PreviousOperationStatus);
            Assert.True(machine.CanResume);

            Assert.True(machine.Resume());
            Assert.True(machine.Update());
            Assert.NotEqual(OperationStatus.PAUSE, machine.OperationStatus);
            Assert.False(machine.CanResume);
        }

        [Fact]
        public void LoopedAutomaticCorrectionBeginsAgainAfterEachSuccess()
        {
            var machine = Simulated(typeof(DWX52D));
            Assert.True(machine.Update());
            Assert.True(machine.AutomaticCorrection(AutomaticCorrectionOption.CLEAR_FIRST));
            UpdateUntil(machine, () => machine.MaintenanceStatus.LastResult != MaintenanceResult.NOT_COMPLETED);
            Assert.Equal(MaintenanceResult.SUCCESS, machine.MaintenanceStatus.LastResult);
            Assert.True(machine.MaintenanceStatus.IsMaintenanceEnd);
            Assert.Equal(MaintenanceState.COMPLETED, machine.MaintenanceStatus.State);

            machine.MaintenanceStatus.IsInfiniteLoop = true;
            Assert.True(machine.AutomaticCorrection(AutomaticCorrectionOption.CLEAR_FIRST));
            UpdateUntil(machine, () => machine.MaintenanceStatus.LastResult == MaintenanceResult.NOT_COMPLETED);
            UpdateUntil(machine, () => machine.MaintenanceStatus.LastResult == MaintenanceResult.SUCCESS);
            Assert.True(machine.Update());
            Assert.Equal(MaintenanceState.RUNNING, machine.MaintenanceStatus.State);
            Assert.Equal(AutomaticCorrectionOption.CLEAR_FIRST, machine.MaintenanceStatus.OptionList);
        }

        [Fact]
        public void MaintenanceLogLineGoesToTheMachinesFolderUnderTheLogSetting()
        {
            var machine = Simulated(typeof(DWX53DC));
            Assert.True(machine.Update());
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Settings.Default.LogDirectoryDWINDEX = folder;
            try
            {
                machine.OutputMaintenanceLog(MaintenanceId.COLLET_MAINTENANCE, MaintenanceResult.SUCCESS, "a", "b");
                var log = Directory.GetFiles(Path.Combine(folder, "DWX-53DC", machine.ProductSerialNumber, "VPanelMaintenanceLogs"), "*.txt");
                string line = File.ReadAllLines(Assert.Single(log)).Single();
                Assert.EndsWith(",COLLET_MAINTENANCE,SUCCESS,a,b,,", line);
            }
            finally
            {
                Settings.Default.LogDirectoryDWINDEX = string.Empty;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void InstalledMachinesAreTheAttachedOnesOfEachModel()
        {
            var setting = NativeControllers.SimulatedMachine.Setting;
            Environment.SetEnvironmentVariable(setting, "DWX-53DC:Lab 1;DWX-52D:Bench");
            try
            {
                var installed = Model.EnumInstalledMachines();
                Assert.Equal(new[] { "DWX-52D:Bench", "DWX-53DC:Lab 1" }, installed.Select(machine => machine.Info.ModelName + ":" + machine.Info.MachineName));
                Assert.All(installed, machine => Assert.Equal(Model.EConnection.USB, machine.Info.Connection));
                Assert.Equal(2, Model.EnumMachines());
            }
            finally
            {
                Environment.SetEnvironmentVariable(setting, null);
            }
            Assert.Empty(Settings.Default.ChosenMachines);
        }

        [Fact]
        public void MachinePropertyIsAddedOnceAndReadByItsName()
        {
            Settings.Default.RegistLocalProperty("Bench 7");
            Assert.Equal(string.Empty, Settings.Default["Bench 7"]);
            Settings.Default["Bench 7"] = @"C:\images\bench.png";
            Settings.Default.RegistLocalProperty("Bench 7");
            Assert.Equal(@"C:\images\bench.png", Settings.Default["Bench 7"]);
        }
    }
}
