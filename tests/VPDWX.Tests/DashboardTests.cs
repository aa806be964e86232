using System;
using System.Collections.Generic;
using System.Linq;
using Livet.EventListeners;
using VPDWX.Models;
using VPDWX.ViewModels;
using Xunit;
using Row = VPDWX.ViewModels.MillingMachineViewModel.JobFileInformation;
using JobRows = VPDWX.ViewModels.MillingMachineViewModel.JobRows;

namespace VPDWX.Tests
{
    /// <summary>
    /// The main window's panels below the window: the job rows a machine panel shows as its
    /// machine's job manager reports changes (the panel's own rules; the panel itself holds WPF
    /// types that Mono does not load).
    /// </summary>
    [Collection(NativeControllers.SimulatedMachine.Setting)]
    public class DashboardTests
    {
        private static MillingMachine Simulated()
        {
            var machine = new DWX53DC();
            Assert.True(machine.CreateController(true));
            machine.Initialize();
            Assert.True(machine.Update());
            return machine;
        }

        private static void UpdateUntil(MillingMachine machine, Func<bool> done)
        {
            for (int polls = 0; !done() && polls < 12; polls++)
                Assert.True(machine.Update());
        }

        [Fact]
        public void JobRowsFollowTheMachinesJobsAsTheJobManagerReportsThem()
        {
            var machine = Simulated();
            var rows = new List<Row>();
            int notices = 0;
            // As the panel subscribes: each JobList notice rebuilds the rows.
            using (new PropertyChangedEventListener(machine.JobManager)
            {
                { () => machine.JobManager.JobList, (sender, e) => { notices++; JobRows.Update(rows, machine.JobManager.JobList); } },
            })
            {
                machine.RemoteController.OutputFile(MillingMachineTests.MillingFile("a.nc"));
                machine.RemoteController.OutputFile(MillingMachineTests.MillingFile("b.nc"));
                UpdateUntil(machine, () => rows.FirstOrDefault()?.State == JobState.MILLING);

                Assert.Equal(new[] { "a.nc", "b.nc" }, rows.Select(row => row.Name));
                Assert.Equal(new[] { JobState.MILLING, JobState.PREPROCESSED }, rows.Select(row => row.State).ToArray());
                // The row index is the queue index that DeleteJobItem hands to JobManager.Delete.
                Assert.Equal(new[] { false, true }, rows.Select(row => row.CanDelete));
                Row waiting = rows[1];

                // States change in place in the job manager; the rows still follow them.
                int before = notices;
                Assert.True(machine.Update());
                Assert.True(notices > before);
                Assert.Same(waiting, rows[1]);

                UpdateUntil(machine, () => rows.All(row => row.State == JobState.COMPLETE));
                Assert.Equal(new[] { JobState.COMPLETE, JobState.COMPLETE }, rows.Select(row => row.State).ToArray());
                Assert.All(rows, row => Assert.False(row.CanDelete || row.CanSkip));
            }
        }

        [Fact]
        public void OnlyTheMillingJobOfAMachineStoppedByAnErrorCanBeSkipped()
        {
            var machine = Simulated();
            var rows = new List<Row>();
            machine.RemoteController.OutputFile(MillingMachineTests.MillingFile("a.nc"));
            machine.RemoteController.OutputFile(MillingMachineTests.MillingFile("b.nc"));
            UpdateUntil(machine, () => machine.JobManager.JobList.FirstOrDefault()?.State == JobState.MILLING);
            JobRows.Update(rows, machine.JobManager.JobList);
            Assert.False(JobRows.CanSkip(rows));

            machine.JobManager.SetOperationStatus(OperationStatus.ERROR);
            Assert.True(machine.JobManager.Update());
            JobRows.Update(rows, machine.JobManager.JobList);
            Assert.Equal(new[] { true, false }, rows.Select(row => row.CanSkip));
            Assert.True(JobRows.CanSkip(rows));

            // A deleted job's row leaves; the others keep their places.
            machine.JobManager.SetOperationStatus(OperationStatus.MILLING);
            Assert.True(machine.JobManager.Delete(1));
            Assert.True(machine.JobManager.Update());
            JobRows.Update(rows, machine.JobManager.JobList);
            Assert.Equal(new[] { "a.nc" }, rows.Select(row => row.Name));
            Assert.False(JobRows.CanSkip(rows));
        }
    }
}
