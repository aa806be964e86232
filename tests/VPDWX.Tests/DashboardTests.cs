/*
 * Exercises the start and the main window's logic below the WPF windows: the job rows a machine
 * panel builds, the tray icon, the about page, the machine picture lookup, the simulator choice
 * and the wait for a machine driver. Tests that read the static Model.MillingMachineList fill it
 * through InSlots, which clears it afterwards. The simulated-machine collection keeps these tests
 * from running alongside others. Machines advance by Update polling, and rows are rebuilt from
 * JobList the way the panel's listener does it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Livet.EventListeners;
using NativeControllers;
using VPDWX.Models;
using VPDWX.Properties;
using VPDWX.ViewModels;
using Xunit;
using Row = VPDWX.ViewModels.MillingMachineViewModel.JobFileInformation;
using JobRows = VPDWX.ViewModels.MillingMachineViewModel.JobRows;
using static VPDWX.Tests.MillingMachineTests;

namespace VPDWX.Tests
{
    /// <summary>
    /// The start and the main window's parts below the windows (the main window's and the machine
    /// panels' ViewModels hold WPF types that Mono does not load): the job rows a panel shows, the
    /// tray icon, the about page, the machine pictures, the simulate choice and the wait for a
    /// machine driver.
    /// </summary>
    [Collection(SimulatedMachine.Setting)]
    public class DashboardTests
    {
        /// <summary>Runs the test with the machines in Model's slots, as the start puts them there.</summary>
        private static void InSlots(Action test, params MillingMachine[] machines)
        {
            // Model.MillingMachineList is static and shared, so it is cleared in finally even when
            // the test throws; slot indexes follow the argument order.
            foreach (var machine in machines)
                Model.MillingMachineList.Add(machine);
            try
            {
                test();
            }
            finally
            {
                Model.MillingMachineList.Clear();
            }
        }

        [Fact]
        public void JobRowsFollowTheMachinesJobsAsTheJobManagerReportsThem()
        {
            var machine = Simulated(typeof(DWX53DC));
            Assert.True(machine.Update());
            var rows = new List<Row>();
            int notices = 0;
            // As the panel subscribes: each JobList notice rebuilds the rows.
            using (new PropertyChangedEventListener(machine.JobManager)
            {
                { () => machine.JobManager.JobList, (sender, e) => { notices++; JobRows.Update(rows, machine.JobManager.JobList); } },
            })
            {
                machine.RemoteController.OutputFile(MillingFile("a.nc"));
                machine.RemoteController.OutputFile(MillingFile("b.nc"));
                // Polls until the first job is milling; both files were queued by then, so the
                // second waits as PREPROCESSED.
                UpdateUntil(machine, () => rows.FirstOrDefault()?.State == JobState.MILLING);

                Assert.Equal(new[] { "a.nc", "b.nc" }, rows.Select(row => row.Name));
                Assert.Equal(new[] { JobState.MILLING, JobState.PREPROCESSED }, rows.Select(row => row.State).ToArray());
                // The row index is the queue index that DeleteJobItem hands to JobManager.Delete.
                Assert.Equal(new[] { false, true }, rows.Select(row => row.CanDelete));
                // Kept so that the test can check below that an update changes this row in place
                // instead of replacing it.
                Row waiting = rows[1];

                // States change in place in the job manager; the rows still follow them.
                int before = notices;
                // An Update raises a JobList notice even without jobs added or removed, because
                // states change inside the existing entries.
                Assert.True(machine.Update());
                Assert.True(notices > before);
                Assert.Same(waiting, rows[1]);

                UpdateUntil(machine, () => rows.All(row => row.State == JobState.COMPLETE));
                Assert.Equal(new[] { JobState.COMPLETE, JobState.COMPLETE }, rows.Select(row => row.State).ToArray());
                // Completed jobs can be neither deleted nor skipped.
                Assert.All(rows, row => Assert.False(row.CanDelete || row.CanSkip));
            }
        }

        [Fact]
        public void OnlyTheMillingJobOfAMachineStoppedByAnErrorCanBeSkipped()
        {
            // A 53DC with a.nc milling and b.nc queued.
            var machine = JobControlTests.MillingTheFirstOf(typeof(DWX53DC), "a.nc", "b.nc");
            var rows = new List<Row>();
            JobRows.Update(rows, machine.JobManager.JobList);
            // Without an error, no row can be skipped.
            Assert.False(JobRows.CanSkip(rows));

            // Puts the simulated machine into a recoverable error, which stops the milling job.
            Assert.True(SimulatedMachine.Fail("DWX-53DC", 0x1006, 3, CYNEVIA.DWX53DC.CControllerWrapper.ErrorType.RECOVERABLE));
            // The job manager takes the status as the poll reads it, and the jobs' rights on the next.
            UpdateUntil(machine, () => machine.JobManager.JobList[0].CanSkip);
            // Rows are rebuilt by hand here, since this test attaches no listener.
            JobRows.Update(rows, machine.JobManager.JobList);
            Assert.Equal(new[] { true, false }, rows.Select(row => row.CanSkip));
            Assert.True(JobRows.CanSkip(rows));

            // A deleted job's row leaves; the others keep their places.
            Assert.True(machine.JobManager.Delete(1));
            Assert.True(machine.Update());
            JobRows.Update(rows, machine.JobManager.JobList);
            Assert.Equal(new[] { "a.nc" }, rows.Select(row => row.Name));
        }

        [Fact]
        public void TrayIconShowsAnErrorBeforeAnOnlineMachineAndOfflineWithNone()
        {
            var ready = Simulated(typeof(DWX53DC));
            Assert.True(ready.Update());
            // A DWX52D that was never opened stays offline.
            var offline = new DWX52D();
            var tray = new TaskbarIconViewModel();
            InSlots(() =>
            {
                // With one offline and one online machine, the icon shows online.
                tray.UpdateTaskTrayIcon();
                Assert.EndsWith("TrayOnline.ico", tray.TaskTrayIconPath);

                Assert.True(SimulatedMachine.Fail("DWX-53DC", 0x1006, 3, CYNEVIA.DWX53DC.CControllerWrapper.ErrorType.RECOVERABLE));
                Assert.True(ready.Update());
                tray.UpdateTaskTrayIcon();
                // The error on the online machine outranks its online state.
                Assert.EndsWith("TrayError.ico", tray.TaskTrayIconPath);
            }, offline, ready);

            InSlots(() =>
            {
                tray.UpdateTaskTrayIcon();
                // With only the offline machine in the slots, the icon shows offline.
                Assert.EndsWith("TrayOffline.ico", tray.TaskTrayIconPath);
            }, offline);
        }

        [Fact]
        public void AboutPageShowsTheSlotsMachineAndFollowsItsSerialNumber()
        {
            var machine = Simulated(typeof(DWX53DC));
            InSlots(() =>
            {
                // Index 1 is the second slot, the simulated 53DC, because the 52D is passed first.
                using (var about = new VmAboutWindow(1))
                {
                    about.Initialize();
                    var changed = new List<string>();
                    about.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

                    // The first Update reads the serial number, and the about page raises a change
                    // for it.
                    Assert.True(machine.Update());
                    Assert.Contains(nameof(VmAboutWindow.ProductSerialNumber), changed);
                    Assert.Equal(machine.ProductSerialNumber, about.ProductSerialNumber);
                    Assert.Equal("DWX-53DC", about.ModelName);
                    Assert.False(string.IsNullOrEmpty(about.VPanelVersion));
                }
            }, new DWX52D(), machine);
        }

        [Fact]
        public void MachinePictureIsTheUsersWhileItsFileExistsElseTheModels()
        {
            string picture = Path.GetTempFileName();
            // Registers a local setting named after the machine, holding the user's picture path.
            Settings.Default.RegistLocalProperty("Bench 9");
            try
            {
                Settings.Default["Bench 9"] = picture;
                Assert.Equal(picture, MachineImageDictionary.GetListImagePath("Bench 9", "DWX-53DC"));

                File.Delete(picture);
                // With the file gone, the lookup falls back to the model's list thumbnail.
                Assert.EndsWith("thumbnail_list_53DC.png", MachineImageDictionary.GetListImagePath("Bench 9", "DWX-53DC"));
                Settings.Default["Bench 9"] = string.Empty;
                // An unknown model name falls back to the 52DC horizontal picture.
                Assert.EndsWith("thumbnail_horizontal_52DC.png", MachineImageDictionary.GetSingleHorizontalImagePath("Bench 9", "DWX-99"));
            }
            finally
            {
                // Empties the setting and deletes the temp file whatever the outcome.
                Settings.Default["Bench 9"] = string.Empty;
                File.Delete(picture);
            }
        }

        [Fact]
        public void SimulateChoiceOffersEachModelThatOpensASimulatedMachine()
        {
            var choice = new VmSimulateSelect();
            Assert.Equal(VmSimulateSelect.SimulateNone, choice.SelectedSimulatorModel);
            Assert.Equal(VmSimulateSelect.SimulateNone, choice.SimulateModelList[0]);
            // After the SimulateNone entry the list repeats the controller APIs' model names in
            // order, six of them, and each of them must open a controller under the simulator
            // name.
            Assert.Equal(Model.GetControllerAPIList().Select(api => api.ModelName), choice.SimulateModelList.Skip(1));
            Assert.Equal(6, choice.SimulateModelList.Count - 1);
            foreach (string model in choice.SimulateModelList.Skip(1))
            {
                var controller = Model.GetControllerAPI(model).CreateController(SimulatedMachine.SimulatorName);
                Assert.NotNull(controller);
                Model.GetControllerAPI(model).DeleteController(controller);
            }
        }

        [Fact]
        public async Task WaitForADriverEndsWhenAMachineIsFound()
        {
            var wait = new VmWaitDriverInstallWindow();
            var closed = new TaskCompletionSource<bool>();
            wait.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(VmWaitDriverInstallWindow.RequiredCloseWindow))
                    closed.TrySetResult(true);
            };
            try
            {
                wait.Initialize();
                // Half a second with no simulated machine set: the window must still be waiting.
                await Task.Delay(500);
                Assert.Equal(0, wait.Result);
                Assert.False(wait.RequiredCloseWindow);

                // Setting the variable makes a simulated DWX-52D appear; the window then sets
                // Result to 1 and raises RequiredCloseWindow, which is awaited for up to 30
                // seconds.
                Environment.SetEnvironmentVariable(SimulatedMachine.Setting, "DWX-52D:Bench");
                Assert.Same(closed.Task, await Task.WhenAny(closed.Task, Task.Delay(30000)));
                Assert.Equal(1, wait.Result);
            }
            finally
            {
                // Clears the variable so that later tests see no simulated machine from it.
                Environment.SetEnvironmentVariable(SimulatedMachine.Setting, null);
            }
        }
    }
}
