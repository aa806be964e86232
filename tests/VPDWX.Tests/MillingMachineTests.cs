/*
 * Drives simulated machine models through the sequence the application uses: construct the model
 * type, open its simulated controller, initialize it, then advance it one poll per Update call.
 * The static helpers are shared with the other test classes: Simulated builds a machine,
 * UpdateUntil and WaitUntil wait for machine state or background work, and MillingFile writes
 * input files. The tests use these to check status after the first poll, the job queue (output,
 * reorder, delete, pause and resume), looped maintenance, required and remaining times, and where
 * a maintenance log line is written.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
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
        /// <summary>
        /// The model type must have a public parameterless constructor. The result is returned
        /// still offline, because no Update has run yet.
        /// </summary>
        internal static MillingMachine Simulated(Type model)
        {
            var machine = (MillingMachine)Activator.CreateInstance(model);
            // The controller has to exist before Initialize runs. Passing true asks for the
            // simulated controller rather than a real one.
            Assert.True(machine.CreateController(true));
            machine.Initialize();
            return machine;
        }

        /// <summary>
        /// Polls at most 12 times and stops as soon as done is true. It does not fail on its own
        /// when the limit is hit, so each caller asserts the state it expected afterwards.
        /// </summary>
        internal static void UpdateUntil(MillingMachine machine, Func<bool> done)
        {
            // done is checked before every poll, so a condition that already holds costs no Update
            // call. Each Update must report success, or the test fails on the spot.
            for (int polls = 0; !done() && polls < 12; polls++)
                Assert.True(machine.Update());
        }

        /// <summary>
        /// Waits for what another thread does, polling without a fixed sleep: until done, and
        /// fails after a bound that a slow machine stays well within.
        /// </summary>
        internal static async Task WaitUntil(Func<bool> done)
        {
            // Measures real elapsed time, so how long the loop runs does not depend on how many
            // times it iterates.
            var waited = Stopwatch.StartNew();
            while (!done())
            {
                // Checked before each 20 ms delay, so a condition that never turns true fails the
                // test after about 30 seconds instead of hanging it.
                Assert.True(waited.Elapsed < TimeSpan.FromSeconds(30), "still not done after 30 s");
                await Task.Delay(20);
            }
        }

        /// <summary>
        /// A milling file of the name, in a folder of its own, as the output file window lists it.
        /// </summary>
        internal static string MillingFile(string name, string text = "G0 X0 Y0 Z0\n")
        {
            // Each call creates a fresh folder named by a new GUID under the temp folder's
            // VPDWX.Tests directory. Two files with the same name therefore never collide, and the
            // returned path keeps the caller's file name.
            string path = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "VPDWX.Tests", Guid.NewGuid().ToString())).FullName, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// Runs once for each model type, each with its expected model name and display name.
        /// </summary>
        [Theory]
        [InlineData(typeof(DWX53DC), "DWX-53DC", "CYNEVIA DWX-53DC")]
        [InlineData(typeof(DWX52D), "DWX-52D", "CYNEVIA DWX-52D")]
        public async Task UpdateShowsTheSimulatedMachineAndTheJobsOfTheFilesOutputToIt(Type model, string modelName, string name)
        {
            var machine = Simulated(model);
            int finishedNotices = 0;
            machine.PropertyChanged += (sender, e) =>
            {
                // Counts only changes where IsMillingFinished becomes true, so a change back to
                // false adds nothing.
                if (e.PropertyName == nameof(MillingMachine.IsMillingFinished) && machine.IsMillingFinished)
                    finishedNotices++;
            };
            // Before the first poll the machine reports offline.
            Assert.Equal(SimpleStatus.OFFLINE, machine.SimpleStatus);

            // A single poll is enough to bring the simulated machine to ready and to fill in its
            // names.
            Assert.True(machine.Update());
            Assert.Equal(SimpleStatus.READY, machine.SimpleStatus);
            Assert.Equal(OperationStatus.READY, machine.OperationStatus);
            Assert.Equal(modelName, machine.ModelName);
            Assert.Equal(name, machine.Name);
            Assert.Equal(name, machine.PrinterName);
            Assert.True(machine.IsReadyForMaintenance);

            // As the output file window's command hands its list to the job manager (V2 on the
            // 53DC, V1 on the 52D), which reads each file's milling information first.
            var files = new List<string>
            {
                MillingFile("crown.nc", "(#MillingInfo:{\"MillingId\":\"crown-7\"}#MillingInfo)\nG0 X0 Y0 Z0\n"),
                MillingFile("bridge.rml", ";;^IN\n"),
            };
            Assert.Equal(OutputError.None, machine.JobManager.Output(files, out _, out _));
            // Records the operation status seen on every poll, because milling only shows up
            // between polls and has ended by the time both jobs are complete.
            var states = new List<OperationStatus>();
            var jobs = machine.JobManager.JobList;
            // Finishes once both files are listed as jobs and both are complete, or after 12
            // polls.
            UpdateUntil(machine, () =>
            {
                states.Add(machine.OperationStatus);
                return jobs.Count == 2 && jobs.All(job => job.State == JobState.COMPLETE);
            });
            Assert.Equal(new[] { "crown.nc", "bridge.rml" }, jobs.Select(job => job.Name));
            // Each job keeps the full path that was output, in the order it was output.
            Assert.Equal(files, jobs.Select(job => job.MillingFile));
            Assert.Equal("crown-7", jobs[0].MillingId);
            Assert.All(jobs, job => Assert.True(job.IsStarted));
            Assert.Contains(OperationStatus.MILLING, states);
            Assert.Equal(2, machine.GetCompletedJobs().Count);

            // The job manager reports each end a moment after its job completes.
            await WaitUntil(() => jobs.All(job => job.JobResult != MillingDataInfo.JobResultEnum.None));
            Assert.All(jobs, job => Assert.Equal(MillingDataInfo.JobResultEnum.Succeeded, job.JobResult));
            // The handler was attached before the first poll, so it observed the finished notice
            // raised while the jobs ran.
            Assert.True(finishedNotices > 0);
        }

        [Fact]
        public void QueuedJobsFollowTheMachinesOrderAndOnlyADeletableOneIsDeleted()
        {
            // Files are sent straight to the remote controller, so the job list is filled only
            // from what later polls read.
            var machine = Simulated(typeof(DWX53DC));
            foreach (var file in new[] { "a.nc", "b.nc", "c.nc" })
                machine.RemoteController.OutputFile(MillingFile(file));
            UpdateUntil(machine, () => machine.JobManager.JobList.FirstOrDefault()?.State == JobState.MILLING);
            Assert.Equal(new[] { "a.nc", "b.nc", "c.nc" }, machine.JobManager.JobList.Select(job => job.Name));

            // Each poll moves the milling job on, so "a" is complete once the order has changed.
            Assert.True(machine.JobManager.ChangeOrder(2, 1));
            Assert.True(machine.Update());
            Assert.Equal(new[] { "a.nc", "c.nc", "b.nc" }, machine.JobManager.JobList.Select(job => job.Name));
            Assert.Equal(new[] { 0, 1, 2 }, machine.JobManager.JobList.Select(job => job.QueueIndex));

            // Index -1 is outside the list. Index 0 holds a, which is no longer deletable by this
            // point, so both calls are refused.
            Assert.False(machine.JobManager.Delete(-1));
            Assert.False(machine.JobManager.Delete(0));
            // Index 1 holds c after the reorder. It is removed, but only the next poll shows the
            // list as a, b.
            Assert.True(machine.JobManager.Delete(1));
            Assert.True(machine.Update());
            Assert.Equal(new[] { "a.nc", "b.nc" }, machine.JobManager.JobList.Select(job => job.Name));
        }

        [Fact]
        public void DWX53DCPausesAndResumesTheMillingJob()
        {
            var machine = Simulated(typeof(DWX53DC));
            machine.RemoteController.OutputFile(MillingFile("crown.nc"));
            UpdateUntil(machine, () => machine.JobManager.JobList.FirstOrDefault()?.State == JobState.MILLING);
            Assert.Equal(SimpleStatus.BUSY, machine.SimpleStatus);
            Assert.True(machine.CanPauseJob);
            Assert.False(machine.CanResume);

            // Pause only sends the request. The paused status, and milling as the status before
            // the pause, appear after the following poll.
            Assert.True(machine.Pause());
            Assert.True(machine.Update());
            Assert.Equal(SimpleStatus.PAUSE, machine.SimpleStatus);
            Assert.Equal(OperationStatus.PAUSE, machine.OperationStatus);
            Assert.Equal(OperationStatus.MILLING, machine.PreviousOperationStatus);
            Assert.True(machine.CanResume);

            Assert.True(machine.Resume());
            Assert.True(machine.Update());
            // Only requires that the machine has left pause, not which status it went back to.
            Assert.NotEqual(OperationStatus.PAUSE, machine.OperationStatus);
            Assert.False(machine.CanResume);
        }

        [Fact]
        public void AJobResumedFromAnErrorRecordsOnlyItsLaterPause()
        {
            // Builds a job directly, with no machine, to check the order in which pauses are
            // recorded.
            var job = new Job();
            job.RecordError(new ErrorInformation { Type = ErrorType.RESUMABLE });
            job.RecordJobResume();
            job.RecordJobPause();
            job.RecordJobResume();
            // The resume after the resumable error does not create a pause entry. Only the later
            // pause followed by a resume is counted, which gives exactly one.
            Assert.Single(job.Pauses);
        }

        [Fact]
        public void LoopedAutomaticCorrectionBeginsAgainAfterEachSuccess()
        {
            var machine = Simulated(typeof(DWX52D));
            Assert.True(machine.Update());
            Assert.True(machine.AutomaticCorrection(AutomaticCorrectionOption.CLEAR_FIRST));
            // Waits until the result is anything other than not completed, then checks that it is
            // success.
            UpdateUntil(machine, () => machine.MaintenanceStatus.LastResult != MaintenanceResult.NOT_COMPLETED);
            Assert.Equal(MaintenanceResult.SUCCESS, machine.MaintenanceStatus.LastResult);
            Assert.True(machine.MaintenanceStatus.IsMaintenanceEnd);
            Assert.Equal(MaintenanceState.COMPLETED, machine.MaintenanceStatus.State);

            // Loop mode is set on the shared status object before the run starts.
            machine.MaintenanceStatus.IsInfiniteLoop = true;
            Assert.True(machine.AutomaticCorrection(AutomaticCorrectionOption.CLEAR_FIRST));
            // A looped run passes through not completed and then success.
            UpdateUntil(machine, () => machine.MaintenanceStatus.LastResult == MaintenanceResult.NOT_COMPLETED);
            UpdateUntil(machine, () => machine.MaintenanceStatus.LastResult == MaintenanceResult.SUCCESS);
            // One more poll after success shows the run going again with the same option.
            Assert.True(machine.Update());
            Assert.Equal(MaintenanceState.RUNNING, machine.MaintenanceStatus.State);
            Assert.Equal(AutomaticCorrectionOption.CLEAR_FIRST, machine.MaintenanceStatus.OptionList);
        }

        [Theory]
        [InlineData(typeof(DWX42W), SpindleRunInType.SHORT)]
        [InlineData(typeof(DWX42Wi), SpindleRunInType.LONG)]
        [InlineData(typeof(DWX53DC), SpindleRunInType.NORMAL)]
        public void TheCorrectionAndTheRunInTakeTheTimeTheMachineSaysTheyRequire(Type model, SpindleRunInType runIn)
        {
            var machine = Simulated(model);
            Assert.True(machine.Update());
            // What the confirmations read to show "about N minutes".
            Assert.True(machine.RemoteController.GetAutomaticCorrectionRequireTime(out uint correction));
            Assert.True(machine.RemoteController.GetSpindleRunInRequireTime(runIn, out uint runInTime));
            // Converts seconds to whole minutes the way the confirmations display them. Math.Round
            // rounds 0.5 to the even value 0, so each time has to be more than 30 s: 31 s gives
            // 0.52, which rounds to 1.
            Assert.NotEqual(0, Math.Round(correction / 60d));
            Assert.NotEqual(0, Math.Round(runInTime / 60d));

            Assert.True(machine.AutomaticCorrection(AutomaticCorrectionOption.NONE));
            Assert.True(machine.RemoteController.GetAutomaticCorrectionRemainingTime(out uint remaining));
            // Straight after starting, the remaining time equals the full required time.
            Assert.Equal(correction, remaining);
            UpdateUntil(machine, () => machine.MaintenanceStatus.LastResult == MaintenanceResult.SUCCESS);
            Assert.True(machine.RemoteController.BeginSpindleRunIn(runIn));
            Assert.True(machine.RemoteController.GetSpindleRunInRemainingTime(out remaining));
            Assert.Equal(runInTime, remaining);
        }

        [Fact]
        public void MaintenanceLogLineGoesToTheMachinesFolderUnderTheLogSetting()
        {
            var machine = Simulated(typeof(DWX53DC));
            Assert.True(machine.Update());
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // A new GUID folder keeps this log away from anything else, and the path checked below
            // is built under it.
            Settings.Default.LogDirectoryDWINDEX = folder;
            try
            {
                machine.OutputMaintenanceLog(MaintenanceId.COLLET_MAINTENANCE, MaintenanceResult.SUCCESS, "a", "b");
                // The log is expected under the model name, then the machine's serial number, then
                // VPanelMaintenanceLogs, as a single .txt file.
                var log = Directory.GetFiles(Path.Combine(folder, "DWX-53DC", machine.ProductSerialNumber, "VPanelMaintenanceLogs"), "*.txt");
                string line = File.ReadAllLines(Assert.Single(log)).Single();
                // Checks only the end of the line, because whatever comes before the maintenance
                // ID is not checked here. The ID and result are written by name and followed by
                // the two texts.
                Assert.EndsWith(",COLLET_MAINTENANCE,SUCCESS,a,b,,", line);
            }
            finally
            {
                // The setting is put back before the folder is deleted, so later tests do not
                // inherit this folder.
                Settings.Default.LogDirectoryDWINDEX = string.Empty;
                Directory.Delete(folder, true);
            }
        }
    }
}
