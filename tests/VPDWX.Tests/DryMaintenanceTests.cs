/*
 * Runs the dry models' maintenance sequences on simulated machines the way the panel's commands
 * would, checking when each one may start and how it ends. Each theory gets a machine from
 * Simulated and moves the simulation on with Update, GetUpdateCount or UpdateUntil. It reads the
 * outcome through the model's result getters or its MaintenanceStatus. The member-data tables pair
 * a model type with delegates that begin a sequence and read its result, so one test body serves
 * every row. The shared collection keeps these tests from running in parallel with the other tests
 * in it. Settings changed by a test are restored in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using NativeControllers;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Properties;
using VPDWX.ViewModels.EmergencyAdapterRelease;
using VPDWX.ViewModels.MachineSettings;
using Xunit;
using static VPDWX.Tests.MillingMachineTests;

namespace VPDWX.Tests
{
    /// <summary>
    /// The dry models' and the 53DC's maintenance as their settings and panel view models run it,
    /// below the confirmations and progress windows (WPF types): each sequence is begun and its
    /// result read as the command does, while the dashboard's polls move the machine on.
    /// </summary>
    [Collection(SimulatedMachine.Setting)]
    public class DryMaintenanceTests
    {
        /// <summary>
        /// Matches the controllers' and models' last-result getters, which return a bool and give
        /// the result through an out parameter, so one table column can hold any of them.
        /// </summary>
        public delegate bool LastResult(MillingMachine machine, out MaintenanceResult result);

        /// <summary>
        /// A cast, so it throws InvalidCastException for a model whose controller is not a
        /// DryModelRemoteController; the DWX53DC rows use other casts or the base controller
        /// instead.
        /// </summary>
        private static DryModelRemoteController Dry(MillingMachine machine) => (DryModelRemoteController)machine.RemoteController;

        /// <summary>The sequences whose commands begin them, then wait in a progress window for their result.</summary>
        public static IEnumerable<object[]> WaitedSequences => new List<object[]>
        {
            // Open and close collet (dry), move to the spindle replacement position
            new object[] { typeof(DWX52D), MaintenanceId.OPEN_COLLET, (Func<MillingMachine, bool>)(m => Dry(m).BeginOpenCollet()), (LastResult)((MillingMachine m, out MaintenanceResult r) => Dry(m).GetLastOpenColletResult(out r)) },
            new object[] { typeof(DWX52D), MaintenanceId.CLOSE_COLLET, (Func<MillingMachine, bool>)(m => Dry(m).BeginCloseCollet()), (LastResult)((MillingMachine m, out MaintenanceResult r) => Dry(m).GetLastCloseColletResult(out r)) },
            new object[] { typeof(DWX52D), MaintenanceId.MOVE_TO_SPINDLE_REPLACEMENT_POSITION, (Func<MillingMachine, bool>)(m => Dry(m).BeginMoveToSpindleReplacementPosition()), (LastResult)((MillingMachine m, out MaintenanceResult r) => Dry(m).GetLastMoveToSpindleReplacementPositionResult(out r)) },
            // Cleaning support: a position the model supports, then back to the view position
            new object[] { typeof(DWX52D), MaintenanceId.MOVE_TO_CLEANING_POSITION, (Func<MillingMachine, bool>)(m => m.IsSupportedCleaningPosition(CleaningPosID.SPINDLE) && !m.IsSupportedCleaningPosition(CleaningPosID.DISC_CHANGER) && m.RemoteController.BeginMoveToCleaningPosition(CleaningPosID.SPINDLE)), (LastResult)((MillingMachine m, out MaintenanceResult r) => m.RemoteController.GetLastMoveToCleaningPositionResult(out r)) },
            new object[] { typeof(DWX53DC), MaintenanceId.MOVE_TO_CLEANING_POSITION, (Func<MillingMachine, bool>)(m => m.IsSupportedCleaningPosition(CleaningPosID.DISC_CHANGER) && m.RemoteController.BeginMoveToCleaningPosition(CleaningPosID.DISC_CHANGER)), (LastResult)((MillingMachine m, out MaintenanceResult r) => m.RemoteController.GetLastMoveToCleaningPositionResult(out r)) },
            new object[] { typeof(DWX53DC), MaintenanceId.MOVE_TO_VIEW, (Func<MillingMachine, bool>)(m => m.RemoteController.BeginMoveToView()), (LastResult)((MillingMachine m, out MaintenanceResult r) => m.RemoteController.GetLastMoveToViewResult(out r)) },
            // Check disc adapters (the panel's command), move to the packing position (53DC)
            new object[] { typeof(DWX53DC), MaintenanceId.CHECK_DISC_ADAPTER, (Func<MillingMachine, bool>)(m => ((DiscChangerDryModelRemoteController)m.RemoteController).BeginCheckDiscAdapter()), (LastResult)((MillingMachine m, out MaintenanceResult r) => ((DiscChangerDryModelRemoteController)m.RemoteController).GetLastCheckDiscAdapterResult(out r)) },
            new object[] { typeof(DWX53DC), MaintenanceId.MOVE_TO_PACKING_POSITION, (Func<MillingMachine, bool>)(m => ((DWX53DC)m).BeginMoveToPackingPosition()), (LastResult)((MillingMachine m, out MaintenanceResult r) => ((DWX53DC)m).GetLastMoveToPackingPositionResult(out r)) },
        };

        /// <summary>
        /// Begins the row's sequence on a ready machine and checks that the next poll shows it
        /// running, that the machine is not ready and that a spindle run-in is refused. It then
        /// polls until the result getter gives a finished result, expects SUCCESS, and expects the
        /// machine to be ready again.
        /// </summary>
        [Theory]
        [MemberData(nameof(WaitedSequences))]
        public void AWaitedSequenceRunsToSuccessAndKeepsTheMachineFromAnother(Type model, MaintenanceId id, Func<MillingMachine, bool> begin, LastResult lastResult)
        {
            var machine = Simulated(model);
            // The machine is polled once and must report ready before begin is called; begin
            // returning false fails the row at once.
            Assert.True(machine.Update());
            Assert.True(machine.IsReadyForMaintenance);
            Assert.True(begin(machine));

            // The running maintenance shows in MaintenanceStatus and OperationStatus only after a
            // poll that follows the begin call.
            Assert.True(machine.Update());
            Assert.Equal(id, machine.MaintenanceStatus.ID);
            Assert.Equal(OperationStatus.MAINTENANCE, machine.OperationStatus);
            Assert.False(machine.IsReadyForMaintenance);
            // A second sequence is refused while one runs; a normal spindle run-in is used to
            // probe this.
            Assert.False(machine.RemoteController.BeginSpindleRunIn(SpindleRunInType.NORMAL));

            // The start value is needed because the lambda's out assignment does not count as
            // definite assignment for the check below; NOT_COMPLETED keeps the loop going until
            // the getter reports an end.
            var result = MaintenanceResult.NOT_COMPLETED;
            UpdateUntil(machine, () => lastResult(machine, out result) && result != MaintenanceResult.NOT_COMPLETED);
            Assert.Equal(MaintenanceResult.SUCCESS, result);
            // Readiness is read only after one more poll that follows the finished result.
            Assert.True(machine.Update());
            Assert.True(machine.IsReadyForMaintenance);
        }

        /// <summary>The run-ins that the settings command begins and then leaves to the dashboard's maintenance status.</summary>
        public static IEnumerable<object[]> RunIns => new List<object[]>
        {
            new object[] { typeof(DWX52D), MaintenanceId.SPINDLE_RUN_IN, (Func<MillingMachine, bool>)(m => m.RemoteController.GetSpindleRunInRequireTime(SpindleRunInType.NORMAL, out _) && m.RemoteController.BeginSpindleRunIn(SpindleRunInType.NORMAL)) },
            new object[] { typeof(DWX53DC), MaintenanceId.SPINDLE_RUN_IN, (Func<MillingMachine, bool>)(m => m.RemoteController.GetSpindleRunInRequireTime(SpindleRunInType.NORMAL, out _) && m.RemoteController.BeginSpindleRunIn(SpindleRunInType.NORMAL)) },
            new object[] { typeof(DWX53DC), MaintenanceId.CHANGER_AGING_L, (Func<MillingMachine, bool>)(m => ((DWX53DC)m).BeginDiscChangerRunIn()) },
        };

        /// <summary>
        /// Starts a job and, while it mills, expects the machine not to be ready and the row's
        /// begin to be refused. Once the job completes, the same begin succeeds and the run-in ends
        /// in MaintenanceStatus with the row's ID, SUCCESS and COMPLETED.
        /// </summary>
        [Theory]
        [MemberData(nameof(RunIns))]
        public void ARunInIsRefusedWhileAJobMillsAndEndsInTheMaintenanceStatus(Type model, MaintenanceId id, Func<MillingMachine, bool> begin)
        {
            var machine = Simulated(model);
            // OutputFile sends the test program to the simulated controller, which turns it into
            // the single job waited on below.
            Assert.True(machine.RemoteController.OutputFile(MillingFile("crown.nc")));
            UpdateUntil(machine, () => machine.IsOperationStatusMilling);
            Assert.True(machine.IsOperationStatusMilling);
            Assert.False(machine.IsReadyForMaintenance);
            // For the spindle rows, begin first calls GetSpindleRunInRequireTime; because of the
            // &&, BeginSpindleRunIn is reached only when that call succeeds.
            Assert.False(begin(machine));

            // Single also asserts that the job list holds exactly one job.
            UpdateUntil(machine, () => machine.JobManager.JobList.Single().State == JobState.COMPLETE);
            Assert.True(machine.IsReadyForMaintenance);
            Assert.True(begin(machine));
            // The loop waits on the ID and LastResult together, so it does not stop on a SUCCESS
            // that belongs to another ID.
            UpdateUntil(machine, () => machine.MaintenanceStatus.ID == id && machine.MaintenanceStatus.LastResult == MaintenanceResult.SUCCESS);
            Assert.Equal(id, machine.MaintenanceStatus.ID);
            Assert.Equal(MaintenanceResult.SUCCESS, machine.MaintenanceStatus.LastResult);
            Assert.Equal(MaintenanceState.COMPLETED, machine.MaintenanceStatus.State);
        }

        /// <summary>The 53DC's sequences that its windows' view models run through the model, following its steps.</summary>
        public static IEnumerable<object[]> SteppedSequences => new List<object[]>
        {
            new object[] { nameof(DWX53DC.ColletMaintenanceStep), (Func<DWX53DC, Task<bool>>)(m => m.ExecuteColletMaintenanceProcessAsync()), (Func<DWX53DC, object>)(m => m.ColletMaintenanceStep), (Func<DWX53DC, MaintenanceResult>)(m => m.LastColletMaintenanceResult),
                new object[] { ColletMaintenanceStep_53DC.MOVING, ColletMaintenanceStep_53DC.WAIT_FOR_COVER_OPEN, ColletMaintenanceStep_53DC.WAIT_FOR_COVER_CLOSE, ColletMaintenanceStep_53DC.NOT_EXECUTING } },
            new object[] { nameof(DWX53DC.EmergencyToolReleaseStep), (Func<DWX53DC, Task<bool>>)(m => m.ExecuteEmergencyToolReleaseProcessAsync()), (Func<DWX53DC, object>)(m => m.EmergencyToolReleaseStep), (Func<DWX53DC, MaintenanceResult>)(m => m.LastEmergencyToolReleaseResult),
                new object[] { EmergencyToolReleaseStep.WAIT_FOR_COVER_CLOSE, EmergencyToolReleaseStep.MOVING, EmergencyToolReleaseStep.WAIT_FOR_COVER_OPEN, EmergencyToolReleaseStep.NOT_EXECUTING } },
            new object[] { nameof(DWX53DC.ForcedToolReleaseStep), (Func<DWX53DC, Task<bool>>)(m => m.ExecuteForcedToolReleaseProcessAsync()), (Func<DWX53DC, object>)(m => m.ForcedToolReleaseStep), (Func<DWX53DC, MaintenanceResult>)(m => m.LastForcedToolReleaseResult),
                new object[] { ForceToolReleaseStep_53DC.MOVING, ForceToolReleaseStep_53DC.WAIT_FOR_MILLING_AREA_COVER_OPEN, ForceToolReleaseStep_53DC.WAIT_FOR_MILLING_AREA_COVER_CLOSE, ForceToolReleaseStep_53DC.NOT_EXECUTING } },
        };

        /// <summary>
        /// Runs one of the DWX53DC's async processes and records every value that its step property
        /// takes. The recorded steps must match the row's expected list in order, and the process
        /// must end with SUCCESS.
        /// </summary>
        [Theory]
        [MemberData(nameof(SteppedSequences))]
        public async Task A53DCSequenceReportsEachStepThenItsResult(string stepProperty, Func<DWX53DC, Task<bool>> execute, Func<DWX53DC, object> step, Func<DWX53DC, MaintenanceResult> lastResult, object[] expectedSteps)
        {
            var machine = (DWX53DC)Simulated(typeof(DWX53DC));
            Assert.True(machine.Update());
            var steps = new List<object>();
            // As the dashboard's poll would, the machine moves on once the window has shown a step.
            machine.PropertyChanged += (sender, e) =>
            {
                // PropertyChanged is raised for other properties too; only the property named in
                // the row, taken with nameof in the table, is recorded.
                if (e.PropertyName != stepProperty)
                    return;
                steps.Add(step(machine));
                // One controller poll runs inside the handler for each recorded step, so the
                // process sees exactly one poll per step change.
                Assert.True(machine.RemoteController.GetUpdateCount(out _));
            };

            // The handler is attached before execute, so the process's first step change is caught
            // too.
            Assert.True(await execute(machine));

            Assert.Equal(MaintenanceResult.SUCCESS, lastResult(machine));
            // Each expected list ends with NOT_EXECUTING, so the step must go back to idle after
            // the process. The orders differ: for example, the emergency tool release waits for
            // the cover to close before it moves, while the collet sequence moves first.
            Assert.Equal(expectedSteps, steps.ToArray());
        }

        /// <summary>
        /// Walks the DWX52DC emergency adapter release through its window's screen view models,
        /// with polls in between. It then checks the screens shown, the window's request to close,
        /// the state going back to NONE and a single maintenance log line.
        /// </summary>
        [Fact]
        public void A52DCEmergencyAdapterReleaseGoesThroughItsScreensToItsLogLine()
        {
            var machine = (DWX52DC)Simulated(typeof(DWX52DC));
            // The release state as DWX52DC.Update reads it on each status poll (its online step,
            // which may warn in a window, is out of Mono's reach).
            Action poll = () =>
            {
                // The controller poll comes first so that the simulation has moved on before the
                // release state is read.
                Assert.True(machine.RemoteController.GetUpdateCount(out _));
                Assert.True(((DiscChangerDryModelRemoteController)machine.RemoteController).GetEmergencyAdapterReleaseState(out var state));
                machine.EmergencyAdapterReleaseState = state;
            };
            poll();
            Assert.Equal(EmergencyAdapterReleaseState.NONE, machine.EmergencyAdapterReleaseState);
            // Fail puts the simulated controller into a recoverable error marked with
            // SimulatedMachine.AdapterRelease, and the poll after it takes the state out of NONE.
            Assert.True(SimulatedMachine.Fail("DWX-52DC", 0x1006, 3, BrivaVo.DWX52DC.CControllerWrapper.ErrorType.RECOVERABLE, SimulatedMachine.AdapterRelease));
            poll();
            // The window's view model is made without its constructor, whose title comes from
            // the string tables (Application.Current), but with its bases'.
            var release = Uninitialized.Create<EmergencyAdapterReleaseViewModel>(("_millingMachine", machine));
            // The base constructor is invoked by reflection on the already allocated object, so
            // the base class's state is set up while the view model's own constructor is still
            // skipped.
            typeof(ViewModelBase).GetConstructor(Type.EmptyTypes).Invoke(release, null);
            // Initialize runs after the poll and the base constructor; the screen it leaves
            // current is the REQUIRED one, as asserted next.
            release.Initialize();

            // The machine waits for the program at REQUIRED, then at the stocker check.
            var required = Assert.IsType<EmergencyAdapterReleaseRequiredViewModel>(release.CurrentScreenViewModel);
            poll();
            Assert.Equal(EmergencyAdapterReleaseState.REQUIRED, machine.EmergencyAdapterReleaseState);
            // Next on the REQUIRED screen moves the window on, and the polls that follow let the
            // machine's state catch up.
            required.NextCommand.Execute();
            poll();
            var magazine = Assert.IsType<MagazineAdapterCheckViewModel>(release.CurrentScreenViewModel);
            // The state reads STEP1_CHECK_STOCKER only after a second poll.
            poll();
            Assert.Equal(EmergencyAdapterReleaseState.STEP1_CHECK_STOCKER, machine.EmergencyAdapterReleaseState);
            Assert.True(magazine.NextCommand.CanExecute);
            Assert.False(release.RequiredCloseWindow);

            // A new temporary folder for each run keeps the log file the only one in it, which
            // Assert.Single below relies on.
            string logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Settings.Default.LogDirectoryDWINDEX = logFolder;
            try
            {
                magazine.NextCommand.Execute();
                var screens = new List<Type>();
                // Polls until FINISHED but stops after 12 polls, so a stalled release fails the
                // assertion below instead of looping forever; each poll records which screen the
                // window shows.
                for (int polls = 0; machine.EmergencyAdapterReleaseState != EmergencyAdapterReleaseState.FINISHED && polls < 12; polls++)
                {
                    poll();
                    screens.Add(release.CurrentScreenViewModel.GetType());
                }

                Assert.Equal(EmergencyAdapterReleaseState.FINISHED, machine.EmergencyAdapterReleaseState);
                // Distinct keeps the order in which types are first seen, so the main clamp screen
                // must come before the traverser screen, and each may show for several polls.
                Assert.Equal(new[] { typeof(MainClampAdapterCheckViewModel), typeof(TraverserAdapterCheckViewModel) }, screens.Distinct());
                // At FINISHED the window asks to close, and the next poll brings the machine back
                // to NONE.
                Assert.True(release.RequiredCloseWindow);
                poll();
                Assert.Equal(EmergencyAdapterReleaseState.NONE, machine.EmergencyAdapterReleaseState);
                // The log path is the log folder, then the model name, the serial number and
                // VPanelMaintenanceLogs.
                var log = Directory.GetFiles(Path.Combine(logFolder, "DWX-52DC", machine.ProductSerialNumber, "VPanelMaintenanceLogs"));
                // The file must hold exactly one line, which ends with the sequence name, SUCCESS
                // and four empty fields.
                Assert.EndsWith(",EMERGENCY_ADAPTER_RELEASE,SUCCESS,,,,", File.ReadAllLines(Assert.Single(log)).Single());
            }
            finally
            {
                // The setting is cleared and the folder removed even when an assertion above
                // fails.
                Settings.Default.LogDirectoryDWINDEX = string.Empty;
                Directory.Delete(logFolder, true);
            }
        }

        /// <summary>
        /// Raises the two errors that the DWX53DC answers with emergency releases. It checks that
        /// each need appears after its error and clears on the poll after its release has run.
        /// </summary>
        [Fact]
        public async Task The53DCNeedsEachEmergencyReleaseAfterItsErrorUntilTheReleaseIsDone()
        {
            var machine = (DWX53DC)Simulated(typeof(DWX53DC));
            Assert.True(machine.Update());
            Assert.False(machine.NeedsEmergencyToolRelease || machine.NeedsEmergencyAdapterRelease);
            var states = new List<EmergencyAdapterReleaseState_53DC>();
            // As the dashboard's poll would, the machine moves on once a window has shown a step;
            // the adapter release window's complete button confirms its end.
            machine.PropertyChanged += (sender, e) =>
            {
                // Every change of the adapter release state is recorded. At WAIT_FOR_CONFIRM the
                // handler confirms instead of polling, and every other step change of either
                // release polls once.
                if (e.PropertyName == nameof(DWX53DC.EmergencyAdapterReleaseState53DC))
                    states.Add(machine.EmergencyAdapterReleaseState53DC);
                if (e.PropertyName == nameof(DWX53DC.EmergencyAdapterReleaseState53DC) && machine.EmergencyAdapterReleaseState53DC == EmergencyAdapterReleaseState_53DC.WAIT_FOR_CONFIRM)
                    Assert.True(machine.ConfirmEmergencyAdapterReleaseEnd());
                else if (e.PropertyName == nameof(DWX53DC.EmergencyAdapterReleaseState53DC) || e.PropertyName == nameof(DWX53DC.EmergencyToolReleaseStep))
                    Assert.True(machine.RemoteController.GetUpdateCount(out _));
            };

            // A tool left in the spindle: the settings' emergency tool release enables until it succeeds.
            Assert.True(SimulatedMachine.Fail("DWX-53DC", 0x1006, 3, CYNEVIA.DWX53DC.CControllerWrapper.ErrorType.RECOVERABLE, "EMERGENCY_TOOL_RELEASE"));
            // The model sees the error, and sets NeedsEmergencyToolRelease, only on a poll.
            Assert.True(machine.Update());
            Assert.True(machine.NeedsEmergencyToolRelease);
            Assert.True(await machine.ExecuteEmergencyToolReleaseProcessAsync());
            Assert.Equal(MaintenanceResult.SUCCESS, machine.LastEmergencyToolReleaseResult);
            // The need clears on the poll after the successful release.
            Assert.True(machine.Update());
            Assert.False(machine.NeedsEmergencyToolRelease);

            // An adapter out of its place: the machine walks the release that its window waits for
            // (and logs at FINISHED) and needs it no more once it is done.
            Assert.True(SimulatedMachine.Fail("DWX-53DC", 0x1007, 1, CYNEVIA.DWX53DC.CControllerWrapper.ErrorType.RECOVERABLE, SimulatedMachine.AdapterRelease));
            Assert.True(machine.Update());
            Assert.True(machine.NeedsEmergencyAdapterRelease);
            // The await ends when the release is over; the handler above drives each of its steps.
            Assert.True(await machine.WaitForCompletionOfEmergencyAdapterReleaseAsync());
            // The expected order: waiting to move, moving, waiting for the confirm that the
            // handler gives, finished, then back to NOT_EXECUTING.
            Assert.Equal(new[] { EmergencyAdapterReleaseState_53DC.WAIT_MOVING, EmergencyAdapterReleaseState_53DC.MOVING, EmergencyAdapterReleaseState_53DC.WAIT_FOR_CONFIRM, EmergencyAdapterReleaseState_53DC.FINISHED, EmergencyAdapterReleaseState_53DC.NOT_EXECUTING }, states.ToArray());
            Assert.True(machine.Update());
            Assert.False(machine.NeedsEmergencyAdapterRelease);
        }

        /// <summary>
        /// Sets the cleaning tool's life time through its settings view model. It checks the new
        /// value on the model and on the controller, and checks that the tool's first work time is
        /// unchanged.
        /// </summary>
        [Fact]
        public void TheCleaningToolLifeTimeIsSentWithItsWorkTimesAndKeptForTheSettingsScreen()
        {
            var machine = (DryModelMillingMachine)Simulated(typeof(DWX52D));
            Assert.True(machine.Update());
            var manager = machine.ATCMagazineInfoManager;
            // The list is read at one less than TypeNumberOfCleaningTool.
            var cleaningTool = manager.MillingBurInformations[manager.TypeNumberOfCleaningTool - 1];
            // Seeds the controller with a life time of 3600 seconds and a first work time of 600
            // seconds; the manager then reloads them into the tool's information.
            Assert.True(machine.RemoteController.SetToolWorkTime(cleaningTool.TypeNumber, 3600, new[] { 600, 0, 0 }));
            Assert.True(manager.UpdateAllMillingburInformation());

            var setting = new CleaningToolSettingViewModel(machine);
            // 3600 seconds shows as the three-digit hour text "001" and the two-digit minute text
            // "00".
            Assert.Equal("001", setting.LifeTimeH);
            Assert.Equal("00", setting.LifeTimeM);
            setting.LifeTimeH = "012";
            setting.LifeTimeM = "30";
            Assert.True(setting.OKCommand.CanExecute);
            setting.OKCommand.Execute();

            Assert.True(setting.IsOK);
            // 12 h 30 min is 12 × 3600 + 30 × 60 = 45000 seconds, kept on the tool information.
            Assert.Equal(12 * 3600 + 30 * 60, cleaningTool.LifeTime);
            Assert.True(machine.RemoteController.GetToolWorkTime(cleaningTool.TypeNumber, out int lifeTime, out int[] workTime));
            Assert.Equal(cleaningTool.LifeTime, lifeTime);
            // The controller still holds the 600-second work time after OK writes the new life
            // time.
            Assert.Equal(600, workTime[0]);
        }
    }
}
