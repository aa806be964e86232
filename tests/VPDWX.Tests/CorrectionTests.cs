/*
 * Drives the settings window's correction procedures on simulated DWX-53DC and DWX-52D machines.
 * It makes the model calls and the view models' private steps in the order their dialog handlers
 * run them. Long machine commands are awaited while Update polls the machine, as the dashboard's
 * timer would, and private view-model steps are reached by reflection. The manual correction tests
 * chain a thickness step and a block step, and each step backs up and applies its own share of the
 * user corrections, so restores follow the wizard's order. The class is in the simulated-machine
 * collection, so its tests do not run alongside others that use it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using NativeControllers;
using VPDWX.Models;
using VPDWX.Models.ManualCorrection;
using VPDWX.Models.ManualCorrection.Log;
using VPDWX.Properties;
using VPDWX.ViewModels;
using VPDWX.ViewModels.MachineSettings.ManualCorrection;
using Xunit;
using WizardState = VPDWX.ViewModels.MachineSettings.ManualCorrection.ManualCorrectionWindowViewModel_53DC.WizardState;

namespace VPDWX.Tests
{
    /// <summary>
    /// The corrections of the settings window on simulated machines: automatic, temperature
    /// change and manual correction and custom adjustment. Their dialogs' OK and Next show message
    /// boxes (WPF, which Mono lacks), so the tests take the steps below them: the models' calls,
    /// and the view models' own WPF-free steps, invoked as those handlers invoke them.
    /// </summary>
    [Collection(SimulatedMachine.Setting)]
    public class CorrectionTests
    {
        /// <summary>
        /// Opens a simulated 53DC and reads its state once, so its status properties hold the
        /// machine's values before a test uses them.
        /// </summary>
        private static DWX53DC Simulated53DC()
        {
            var machine = (DWX53DC)MillingMachineTests.Simulated(typeof(DWX53DC));
            Assert.True(machine.Update());
            return machine;
        }

        /// <summary>Awaits a command's wait while polling the machine, as the dashboard's timer does.</summary>
        private static async Task<bool> WhilePolling(MillingMachine machine, Task<bool> command)
        {
            // Polls at most 100 times, 20 ms apart (about two seconds); if the command is still
            // running then, the await below waits on it without further polls, and the last Update
            // makes the properties reflect the finished command.
            for (int polls = 0; !command.IsCompleted && polls < 100; polls++)
            {
                Assert.True(machine.Update());
                await Task.Delay(20);
            }
            bool result = await command;
            Assert.True(machine.Update());
            return result;
        }

        private static T Invoke<T>(object viewModel, string method)
        {
            // Calls a private parameterless instance method by name and casts its return; void
            // methods return null, which is why callers use Invoke<object> for them, and a wrong
            // name leaves GetMethod null so the test fails with a NullReferenceException.
            return (T)viewModel.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(viewModel, null);
        }

        [Fact]
        public async Task DWX53DCAutomaticCorrectionCleansAtBothPositionsThenRunsToSuccess()
        {
            var machine = Simulated53DC();

            // AutoCorrectionViewModel_53DC.ExecuteCleaningSteps: the dust collector, the two
            // cleaning positions (each step's MoveToCleaningPosition), then the collector off.
            Assert.True(machine.TurnOnDustCollector());
            Assert.True(machine.GetDustCollectorState(out bool isOn) && isOn);
            foreach (var position in new[] { CleaningPosID.ROTARY_FRONT_SIDE_AND_DUMMY_PIN, CleaningPosID.ROTARY_BACK_SIDE_AND_ATC })
            {
                // Each move is awaited under polling, and the result and the non-busy status
                // confirm it ended before the next position starts.
                Assert.True(await WhilePolling(machine, machine.ExecuteMoveToCleaningPositionProcessAsync(position)));
                Assert.Equal(MaintenanceResult.SUCCESS, machine.LastMoveToCleaningPositionResult);
                Assert.NotEqual(SimpleStatus.BUSY, machine.SimpleStatus);
            }
            Assert.True(machine.TurnOffDustCollector());
            Assert.True(machine.GetDustCollectorState(out isOn) && !isOn);

            // Its OnPreOK: the correction with the detail log, then the correction status.
            Assert.True(machine.IsReadyForMaintenance);
            Assert.True(machine.AutomaticCorrection(AutomaticCorrectionOption.DETAIL_PROCESS_LOG));
            // Polls until the result leaves NOT_COMPLETED, so the asserts below see the
            // correction's end and not its start.
            MillingMachineTests.UpdateUntil(machine, () => machine.MaintenanceStatus.LastResult != MaintenanceResult.NOT_COMPLETED);
            Assert.Equal(MaintenanceResult.SUCCESS, machine.MaintenanceStatus.LastResult);
            Assert.Equal(MaintenanceId.AUTOMATIC_CORRECTION, machine.MaintenanceStatus.ID);
            // The flag is recomputed on request; after an automatic correction it stays false.
            machine.UpdateIsManualCorrectionApplied();
            Assert.False(machine.IsManualCorrectionApplied);

            // A cancelled step window moves the head back to the view position.
            Assert.True(await WhilePolling(machine, machine.ExecuteMoveToViewPositionProcessAsync()));
        }

        [Fact]
        public async Task AMoveTheBusyMachineRefusesFailsWithoutTheLastMovesResult()
        {
            var machine = Simulated53DC();
            // Preset to SUCCESS so the assert below shows that the refused move resets it to
            // NOT_COMPLETED rather than leaving the earlier result.
            machine.LastMoveToCleaningPositionResult = MaintenanceResult.SUCCESS;
            // The running correction keeps the machine busy, which is what makes the move below
            // refuse at once.
            Assert.True(machine.AutomaticCorrection(AutomaticCorrectionOption.NONE));

            Assert.False(await machine.ExecuteMoveToCleaningPositionProcessAsync(CleaningPosID.ROTARY_FRONT_SIDE_AND_DUMMY_PIN));
            Assert.Equal(MaintenanceResult.NOT_COMPLETED, machine.LastMoveToCleaningPositionResult);
        }

        /// <summary>
        /// On reading the final result, a machine connected to the cloud uploads its correction log
        /// (to the storage account, a listener here), and keeps or deletes it as the dialog asks.
        /// </summary>
        [Fact]
        public async Task TemperatureChangeCorrectionKeepsTheTemperaturesItStartsFromAndRunsToSuccess()
        {
            // LastOpened gives the simulated DWX-53DC behind the connected machine, so its base
            // (22) and current (27) temperatures are set before the view model reads them.
            var machine = (DWX53DC)await IoTHubDeviceTests.Connected(typeof(DWX53DC));
            var device = SimulatedMachine.LastOpened("DWX-53DC");
            device.Set("SimpleCorrectionBaseTemperature", 22);
            device.Set("CurrentTemperature", 27);

            // TemperatureChangeCorrectionViewModel.OnPreOK: the temperatures, then the correction.
            var viewModel = new TemperatureChangeCorrectionViewModel(false, machine);
            // Run as OnPreOK runs it: copies the machine's base and current temperatures into the
            // start-of-correction fields, which the two asserts check.
            Invoke<object>(viewModel, "SaveTemperatureBeforeCorrectionStart");
            Assert.Equal(22, machine.BaseTemperatureAtCorrectionStart);
            Assert.Equal(27, machine.MachineTemperatureAtCorrectionStart);
            machine.SimpleAutomaticCorrectionOptionList = SimpleAutomaticCorrectionOption_53DC.DETAIL_PROCESS_LOG;
            string log = null;
            // Fills log with the simulated machine's Support folder, where the correction log file
            // is then placed.
            SimulatedMachine.Folder("DWX-53DC", "Support", ref log);
            log = Path.Combine(log, "simplecorrectionlog.txt");
            try
            {
                // SettingsKept puts the connection string back when disposed; the loopback server
                // answers each request with 201 and records it.
                using (new SettingsKept(nameof(Settings.Default.StorageAccountConnectionString)))
                using (var storage = new LoopbackHttpServer(201, string.Empty))
                {
                    // Points the blob endpoint at the loopback server so the correction log
                    // uploads land in its request list.
                    Settings.Default.StorageAccountConnectionString = $"DefaultEndpointsProtocol=http;AccountName=test;AccountKey={Convert.ToBase64String(new byte[64])};BlobEndpoint={storage.Url}test";
                    // Not kept, the log goes once uploaded; written again and kept, it stays after its upload.
                    // (The upload reads the choice as it ends, so it is not changed while an upload may run.)
                    foreach (bool keepLog in new[] { false, true })
                    {
                        File.WriteAllText(log, "22 27");
                        machine.IsKeepCorrectionLog = keepLog;
                        Assert.True(machine.TemperatureChangeCorrection() && machine.Update());
                        MillingMachineTests.UpdateUntil(machine, () => machine.MaintenanceStatus.LastResult != MaintenanceResult.NOT_COMPLETED);
                        Assert.Equal(MaintenanceResult.SUCCESS, machine.MaintenanceStatus.LastResult);
                        Assert.Equal(MaintenanceId.SIMPLE_AUTOMATIC_CORRECTION, machine.MaintenanceStatus.ID);

                        // Requests accumulate across both passes: the first pass's upload makes
                        // the count 1, and the second pass, whose file again holds "22 27", brings
                        // it to 2.
                        await MillingMachineTests.WaitUntil(() => storage.Requests.Count(request => request.Path.Contains("/CorrectionLogs/") && request.Body == "22 27") == (keepLog ? 2 : 1));
                        // With keepLog false the file must disappear after its upload; with true
                        // it must still be there.
                        await MillingMachineTests.WaitUntil(() => File.Exists(log) == keepLog);
                    }
                }
            }
            finally
            {
                // Removes the file kept by the second pass; File.Delete does nothing when the file
                // is already gone.
                File.Delete(log);
            }
        }

        [Fact]
        public void ManualCorrectionZeroesTheAdjustmentsAndOutputsItsMillingDataForTheAdapter()
        {
            var machine = Simulated53DC();
            // Non-default adjustments and speed, so the clearing step below can be seen to reset
            // them.
            Assert.True(machine.SetLengthAdjustment(120, -80, 40));
            Assert.True(machine.SetOriginAdjustment(10, 20, -30));
            Assert.True(machine.SetMoveOverrideSpeed(80));
            // The adapter id "12" set here is expected back in each milling data file as the line
            // "SH12".
            var viewModel = new ManualCorrectionWindowViewModel_53DC(machine) { AdapterId = "12" };
            viewModel.Initialize();

            // StartMilling's steps: the adjustments zeroed, then each setup step's milling data.
            Assert.True(Invoke<bool>(viewModel, "ClearAdvancedSettingValues"));
            Assert.True(machine.GetLengthAdjustment(out int x, out int y, out int z));
            Assert.Equal((0, 0, 0), (x, y, z));
            Assert.True(machine.GetOriginAdjustment(out x, out y, out z));
            Assert.Equal((0, 0, 0), (x, y, z));
            Assert.True(machine.GetMoveOverrideSpeed(out uint move));
            // Clearing brings the move override back to 100, while the adjustments go to 0.
            Assert.Equal(100u, move);
            try
            {
                foreach (var (state, file) in new[] { (WizardState.STEP1_SETUP, "ManualCorrectionStep1MillingData.txt"), (WizardState.STEP2_SETUP, "ManualCorrectionStep2MillingData.txt") })
                {
                    viewModel.CurrentWizardState = state;
                    // The path depends on CurrentWizardState: each setup step has its own file in
                    // the temp folder.
                    string path = Invoke<string>(viewModel, "GetManualCorrectionFilePath");
                    Assert.Equal(Path.Combine(Path.GetTempPath(), file), path);
                    Assert.Contains("SH12", File.ReadAllLines(path));
                    // Output queues the file as a job; the Update after it is needed before
                    // JobList shows the job under its file name.
                    Assert.Equal(OutputError.None, machine.JobManager.Output(new List<string> { path }, out _, out _));
                    Assert.True(machine.Update());
                    Assert.Contains(file, machine.JobManager.JobList.Select(job => job.Name));
                }
                viewModel.CurrentWizardState = WizardState.STEP2_REMOVE_BLOCKS;
                // A state without a milling step yields an empty path rather than a file.
                Assert.Equal(string.Empty, Invoke<string>(viewModel, "GetManualCorrectionFilePath"));
            }
            finally
            {
                // Runs even when an assert fails, so no step file stays in the temp folder for the
                // check below or a later run.
                Invoke<object>(viewModel, "DeleteManualCorrectionMillingData");
            }
            Assert.Empty(Directory.GetFiles(Path.GetTempPath(), "*ManualCorrectionStep*.txt"));
        }

        /// <summary>Enters a block's sizes as its measuring view binds them.</summary>
        private static void Measure(ManualCorrectionBlockDimension block, int x1, int x2, int y1, int y23, int z1, int z2)
        {
            // The view model writes each entry into the block as it is set, and the instance is
            // not kept; Y2 and Y3 both take y23.
            new MeasureBlockViewModel(block) { X1 = x1, X2 = x2, Y1 = y1, Y2 = y23, Y3 = y23, Z1 = z1, Z2 = z2 };
        }

        private static (int, int, int, int, int) UserOrigin(DWX53DC machine)
        {
            Assert.True(machine.GetUserOriginCorrection(out int x, out int y, out int z, out int a, out int b));
            return (x, y, z, a, b);
        }

        private static (int, int, int) UserLength(DWX53DC machine)
        {
            Assert.True(machine.GetUserLengthCorrection(out int x, out int y, out int z));
            return (x, y, z);
        }

        [Fact]
        public async Task ManualCorrectionTurnsTheMeasuredSizesIntoTheUserCorrectionsAndLogsThem()
        {
            var machine = Simulated53DC();
            // Starting values: length (100, 0, −50) and origin X, Y, Z, A, B of (5, 0, 0, 3, −4);
            // every later assert is these plus each step's change.
            Assert.True(machine.SetUserLengthCorrection(100, 0, -50));
            Assert.True(machine.SetUserOriginCorrection(5, 0, 0, 3, -4));
            var thickness = new ManualCorrectionThickness_53DC(machine);
            var blocks = new ManualCorrectionBlock_53DC(machine);

            // Step 1: A from the thicknesses along Y (mean 7 thin), B from those along X (20 thick);
            // a positive A or B makes the front-side dimension smaller.
            new MeasureThicknessViewModel(thickness.ThicknessDimension) { ZX1 = 12010, ZX2 = 12030, ZY1 = 11990, ZY2 = 11996 };
            // Each step backs up before applying; the restore test below relies on each step
            // having saved its own starting values.
            Assert.True(thickness.BackupManualCorrectionValues());
            Assert.True(thickness.ApplyABAxisCorrection());
            // Traced: the Y pair averages 11993, 7 thin, so A goes 3 → −4; the X pair averages
            // 12020, 20 thick, so B goes −4 → 16; X, Y and Z stay.
            Assert.Equal((5, 0, 0, -4, 16), UserOrigin(machine));

            // Step 2, where a positive X or Y makes the size smaller and a positive Z larger: X 10
            // long in 20000 (+500 ppm), Y 10 short (-500), Z 3 long in 12000 (-250); the steps 4
            // too far along X (+4) and 2.5 short along Y (-3, rounded away from zero).
            Measure(blocks.TopBlockDimension, 10004, 20010, 9997, 19990, 5000, 12000);
            Measure(blocks.RightBlockDimension, 10004, 20020, 9997, 19990, 5000, 12012);
            Measure(blocks.BottomBlockDimension, 10004, 20010, 9998, 19990, 5000, 12000);
            Measure(blocks.LeftBlockDimension, 10004, 20000, 9998, 19990, 5000, 12000);
            Assert.True(blocks.BackupManualCorrectionValues());
            Assert.True(blocks.ApplyXYZAxisCorrection());
            // Traced: X 100 + 500 = 600, Y 0 − 500 = −500, Z −50 − 250 = −300.
            Assert.Equal((600, -500, -300), UserLength(machine));
            // Origin X 5 + 4 = 9 and Y 0 − 3 = −3; A and B keep their step 1 values.
            Assert.Equal((9, -3, 0, -4, 16), UserOrigin(machine));
            machine.UpdateIsManualCorrectionApplied();
            // Once the two steps have changed the user corrections, the recomputed flag is true.
            Assert.True(machine.IsManualCorrectionApplied);

            // A fresh temp folder serves as the log root; the finally block deletes it with its
            // contents and empties the setting.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Settings.Default.LogDirectoryDWINDEX = folder;
            try
            {
                var step1 = new DateTime(2026, 3, 2, 9, 30, 0);
                var step2 = step1.AddHours(1);
                // The first write logs both steps' times and dimensions; the clear write adds a
                // second row to the same file.
                Assert.True(await ManualCorrectionLogWriter_53DC.WriteLogAsync(machine.ModelName, machine.ProductSerialNumber, step1, thickness.ThicknessDimension,
                    step2, blocks.TopBlockDimension, blocks.RightBlockDimension, blocks.BottomBlockDimension, blocks.LeftBlockDimension));
                Assert.True(await ManualCorrectionLogWriter_53DC.WriteClearLogAsync(machine.ModelName, machine.ProductSerialNumber));

                // Logs go under root/model/serial/ManualCorrectionLogs, and Assert.Single shows
                // that both writes went into one file.
                string log = Assert.Single(Directory.GetFiles(Path.Combine(folder, "DWX-53DC", machine.ProductSerialNumber, "ManualCorrectionLogs"), "*_ManualCorrectionLog.csv"));
                var rows = File.ReadAllLines(log).Select(line => line.Split(new[] { ", " }, StringSplitOptions.None)).ToArray();
                Assert.Equal(2, rows.Length);
                // 36 cells: model, serial, step 1 time, four thicknesses, step 2 time, then seven
                // values for each of the four blocks (2 + 1 + 4 + 1 + 28).
                Assert.All(rows, row => Assert.Equal(36, row.Length));
                Assert.Equal(new[] { "DWX-53DC", machine.ProductSerialNumber, step1.ToString("O"), "12010", "12030", "11990", "11996", step2.ToString("O") }, rows[0].Take(8));
                // Cells 8–14 hold the top block, so cells 15–21 are the right block, the only one
                // with 20020 and 12012.
                Assert.Equal(new[] { "10004", "20020", "9997", "19990", "19990", "5000", "12012" }, rows[0].Skip(15).Take(7));
                Assert.Equal(DateTime.MinValue.ToString("O"), rows[1][2]);
                // Skip(3) starts at the first thickness, and index 4 there is cell 7, the step 2
                // time; all other cells from the thicknesses on must be 0.
                Assert.All(rows[1].Skip(3).Where((cell, i) => i != 4), cell => Assert.Equal("0", cell));
            }
            finally
            {
                Settings.Default.LogDirectoryDWINDEX = string.Empty;
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void AFailedBlockStepRestoresEachStepsOwnCorrections()
        {
            var machine = Simulated53DC();
            // All four thicknesses are 12020, so A and B each gain 20, and X1 of 10010 on every
            // block moves origin X by 10.
            Assert.True(machine.SetUserLengthCorrection(100, 0, 0));
            Assert.True(machine.SetUserOriginCorrection(5, 0, 0, 3, -4));
            var thickness = new ManualCorrectionThickness_53DC(machine);
            var blocks = new ManualCorrectionBlock_53DC(machine);
            new MeasureThicknessViewModel(thickness.ThicknessDimension) { ZX1 = 12020, ZX2 = 12020, ZY1 = 12020, ZY2 = 12020 };
            foreach (var block in new[] { blocks.TopBlockDimension, blocks.RightBlockDimension, blocks.BottomBlockDimension, blocks.LeftBlockDimension })
                Measure(block, 10010, 20000, 10000, 20000, 5000, 12000);
            Assert.True(thickness.BackupManualCorrectionValues() && thickness.ApplyABAxisCorrection());
            Assert.True(blocks.BackupManualCorrectionValues() && blocks.ApplyXYZAxisCorrection());
            // Traced: X 5 + 10 = 15, A 3 + 20 = 23, B −4 + 20 = 16.
            Assert.Equal((15, 0, 0, 23, 16), UserOrigin(machine));

            // The wizard's failure path: the thickness step's values back first, then the block step's.
            Assert.True(thickness.RestoreManualCorrectionValues());
            // The thickness restore puts back only A and B; origin X keeps the block step's 15
            // until that step's own restore.
            Assert.Equal((15, 0, 0, 3, -4), UserOrigin(machine));
            Assert.True(blocks.RestoreManualCorrectionValues());
            Assert.Equal((5, 0, 0, 3, -4), UserOrigin(machine));
            // The block step's backup also held the length, which returns to (100, 0, 0).
            Assert.Equal((100, 0, 0), UserLength(machine));
        }

        [Fact]
        public void AMeasuredValueMoreThanFivePercentOffItsDesignIsRefused()
        {
            // With 0 as its starting value, the block is not valid until its entries are set.
            var block = new ManualCorrectionBlockDimension(0);
            Assert.False(block.IsValidAll);
            // Each entry sits exactly 5% from the value the other tests treat as exact (10500
            // against 10000, 11400 against 12000), so the limit is inclusive.
            var view = new MeasureBlockViewModel(block) { X1 = 10500, X2 = 19000, Y1 = 9500, Y2 = 21000, Y3 = 20000, Z1 = 5250, Z2 = 11400 };
            Assert.True(block.IsValidAll);
            // 5251 is just over 5% above 5000, so this one entry fails and the whole block with
            // it.
            view.Z1 = 5251;
            Assert.False(view.IsValidZ1);
            Assert.False(block.IsValidAll);

            // 12600 is 5% over 12000, so the new dimension starts out valid.
            var thickness = new ManualCorrectionThicknessDimension(12600);
            Assert.True(thickness.IsValidAll);
            // 11399 is one below the lower limit of 11400.
            new MeasureThicknessViewModel(thickness) { ZY2 = 11399 };
            Assert.False(thickness.IsValidZY2);
            Assert.False(thickness.IsValidAll);
        }

        [Fact]
        public void CustomAdjustmentValuesAreSetAndReadBack()
        {
            // CustomAdjustmentViewModel's user corrections, on a 52D.
            var dwx52d = MillingMachineTests.Simulated(typeof(DWX52D));
            // The 52D takes a three-value origin and a separate rotary backside value, where the
            // 53DC's origin has five values.
            Assert.True(dwx52d.SetUserLengthCorrection(-5000, 250, 5000));
            Assert.True(dwx52d.SetUserRotaryBacksideCorrection(-200));
            Assert.True(dwx52d.SetUserOriginCorrection(125, -500, 0));
            Assert.True(dwx52d.GetUserLengthCorrection(out int x, out int y, out int z));
            Assert.Equal((-5000, 250, 5000), (x, y, z));
            Assert.True(dwx52d.GetUserRotaryBacksideCorrection(out int backside));
            Assert.Equal(-200, backside);
            Assert.True(dwx52d.GetUserOriginCorrection(out x, out y, out z));
            Assert.Equal((125, -500, 0), (x, y, z));

            // CustomAdjustmentViewModel_53DC's adjustments, apart from the manual correction's.
            var dwx53dc = Simulated53DC();
            Assert.True(dwx53dc.SetLengthAdjustment(-50000, 0, 50000));
            Assert.True(dwx53dc.SetOriginAdjustment(-100, 100, 7));
            Assert.True(dwx53dc.GetLengthAdjustment(out x, out y, out z));
            Assert.Equal((-50000, 0, 50000), (x, y, z));
            Assert.True(dwx53dc.GetOriginAdjustment(out x, out y, out z));
            Assert.Equal((-100, 100, 7), (x, y, z));
            // The adjustments are apart from the user corrections, so setting them leaves the
            // manual-correction flag false.
            dwx53dc.UpdateIsManualCorrectionApplied();
            Assert.False(dwx53dc.IsManualCorrectionApplied);
        }
    }
}
