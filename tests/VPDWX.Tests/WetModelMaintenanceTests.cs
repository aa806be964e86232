using System;
using NativeControllers;
using VPDWX.Models;
using VPDWX.ViewModels;
using Xunit;

namespace VPDWX.Tests
{
    /// <summary>
    /// The wet models' maintenance below the windows: each sequence driven through the machine model
    /// (polled as the status timer polls it) in the order its command drives it, and the dialogs'
    /// view models answered as the operator answers them. The machine and settings view models
    /// hold WPF types, which Mono does not load.
    /// </summary>
    [Collection(SimulatedMachine.Setting)]
    public class WetModelMaintenanceTests
    {
        private delegate bool Read<T>(out T value);

        private static WetModelMillingMachine Online(Type model)
        {
            var machine = (WetModelMillingMachine)MillingMachineTests.Simulated(model);
            Assert.True(machine.Update());
            Assert.Equal(OperationStatus.READY, machine.OperationStatus);
            return machine;
        }

        private static WetModelRemoteController Controller(MillingMachine machine)
        {
            return (WetModelRemoteController)machine.RemoteController;
        }

        /// <summary>
        /// A command's wait: the value it reads until it is the one waited for, while the status
        /// timer polls the machine.
        /// </summary>
        private static T PollUntil<T>(MillingMachine machine, Read<T> read, Func<T, bool> waitedFor)
        {
            T value;
            for (int polls = 0; !(read(out value) && waitedFor(value)); polls++)
            {
                Assert.True(polls < 12, $"still {value}");
                Assert.True(machine.Update());
            }
            return value;
        }

        [Fact]
        public void DWX42WSpindleRunInLongMovesToItsCoverThenEndsAfterTheManualWork()
        {
            var machine = Online(typeof(DWX42W));
            var controller = Controller(machine);
            Assert.True(controller.GetSpindleRunInRequireTime(SpindleRunInType.LONG, out _));
            Assert.True(controller.BeginSpindleRunIn(SpindleRunInType.LONG));

            // The moving phase ends where the machine waits for its cover; the manual work's
            // window stays until the step goes back to NOT_EXECUTING (or TURNING).
            PollUntil<SpindleRunInLongStep>(machine, controller.GetSpindleRunInLongStep, step => step == SpindleRunInLongStep.WAIT_COVER_OPEN);
            Assert.Equal(MaintenanceId.SPINDLE_RUN_IN, machine.MaintenanceStatus.ID);
            Assert.Equal(OperationStatus.MAINTENANCE, machine.OperationStatus);
            PollUntil<SpindleRunInLongStep>(machine, controller.GetSpindleRunInLongStep, step => step == SpindleRunInLongStep.NOT_EXECUTING || step == SpindleRunInLongStep.TURNING);

            Assert.True(controller.GetLastSpindleRunInResult(out MaintenanceResult result));
            Assert.Equal(MaintenanceResult.SUCCESS, result);
            Assert.Equal(MaintenanceResult.SUCCESS, machine.MaintenanceStatus.LastResult);
            Assert.True(machine.MaintenanceStatus.IsMaintenanceEnd);
        }

        [Fact]
        public void DWX42WiColletMaintenanceGoesThroughTheVisualTestTheOperatorJudges()
        {
            var machine = Online(typeof(DWX42Wi));
            var controller = Controller(machine);
            Assert.True(controller.BeginColletMaintenance());

            PollUntil<ColletMaintenanceStep>(machine, controller.GetColletMaintenanceStep, step => step == ColletMaintenanceStep.WAIT_START_COOLANT_VISUAL_TEST);
            Assert.Equal(MaintenanceId.COLLET_MAINTENANCE, machine.MaintenanceStatus.ID);
            Assert.True(controller.AdvanceToCoolantVisualTestInColletMaintenance());
            PollUntil<ColletMaintenanceStep>(machine, controller.GetColletMaintenanceStep, step => step == ColletMaintenanceStep.WAIT_END_COOLANT_VISUAL_TEST);
            using (var flowCheck = new VmCoolantFlowCheckWindow(machine))
            {
                flowCheck.Initialize();
                flowCheck.OKCommand.Execute();
                Assert.True(controller.ConfirmCoolantVisualTestInColletMaintenance(flowCheck.IsOK));
            }

            // At MAINTENANCE_END the command stops reading steps and waits for the result on the
            // window's thread, where the status timer doesn't run: the machine has it already.
            PollUntil<ColletMaintenanceStep>(machine, controller.GetColletMaintenanceStep, step => step == ColletMaintenanceStep.MAINTENANCE_END);
            Assert.True(controller.GetLastColletMaintenanceResult(out MaintenanceResult result));
            Assert.Equal(MaintenanceResult.SUCCESS, result);
            Assert.Equal(MaintenanceResult.SUCCESS, machine.MaintenanceStatus.LastResult);
            Assert.True(machine.Update());
            Assert.Equal(OperationStatus.READY, machine.OperationStatus);
        }

        [Fact]
        public void DWX42WCoolantReplacementRunsUntilTheMachineGivesItsResult()
        {
            var machine = Online(typeof(DWX42W));
            var controller = Controller(machine);
            Assert.True(controller.BeginCoolantReplacement());
            Assert.True(machine.Update());
            Assert.Equal(MaintenanceId.COOLANT_REPLACEMENT, machine.MaintenanceStatus.ID);
            Assert.False(machine.IsReadyForMaintenance);

            var result = PollUntil<MaintenanceResult>(machine, controller.GetLastCoolantReplacementResult, read => read != MaintenanceResult.NOT_COMPLETED);
            Assert.Equal(MaintenanceResult.SUCCESS, result);
            Assert.True(machine.IsReadyForMaintenance);
        }

        /// <summary>
        /// The dialog that the settings' command opens ("setCoolantReplacement"): the machine takes
        /// the life and the interval, in seconds, only when the dialog is closed with OK.
        /// </summary>
        [Fact]
        public void DWX42WiCoolantSettingsAreSetWithOKAndReadBack()
        {
            var machine = Online(typeof(DWX42Wi));
            foreach (bool ok in new[] { true, false })
            {
                using (var dialog = new VmCoolantReplacementSetting { Machine = machine })
                {
                    dialog.CoolantFilterLifeTimeHours = ok ? 150u : 1u;
                    dialog.CoolantMaintenanceIntervalDays = ok ? 30u : 1u;
                    (ok ? dialog.OKCommand : dialog.CancelCommand).Execute();
                }
                Assert.True(machine.Update());
                Assert.Equal(150u * 3600, machine.CoolantFilterLifeTime);
                Assert.Equal(30u * 86400, machine.CoolantLifeTime);
            }
        }

        [Fact]
        public void DWX42WiCoolantFilterReplacementEndsAfterAFailedVisualTest()
        {
            var machine = Online(typeof(DWX42Wi));
            var controller = Controller(machine);
            Assert.True(controller.BeginCoolantFilterReplacement());

            // The 42Wi's first wait ends as soon as the step leaves NOT_EXECUTING.
            var step = PollUntil<CoolantFilterReplacementStep>(machine, controller.GetCoolantFilterReplacementStep, read => read != CoolantFilterReplacementStep.NOT_EXECUTING);
            Assert.Equal(CoolantFilterReplacementStep.WAIT_START_COOLANT_VISUAL_TEST, step);
            Assert.True(controller.AdvanceToCoolantVisualTestInCoolantFilterReplacement());
            PollUntil<CoolantFilterReplacementStep>(machine, controller.GetCoolantFilterReplacementStep, read => read == CoolantFilterReplacementStep.WAIT_END_COOLANT_VISUAL_TEST);
            using (var flowCheck = new VmCoolantFlowCheckWindow(machine))
            {
                flowCheck.Initialize();
                flowCheck.CancelCommand.Execute();
                Assert.True(controller.ConfirmCoolantVisualTestInCoolantFilterReplacement(flowCheck.IsOK));
            }

            // The machine's SUCCESS, which the command reports as COOLANT_FLOW_ABNORMAL.
            var result = PollUntil<MaintenanceResult>(machine, controller.GetLastCoolantFilterReplacementResult, read => read != MaintenanceResult.NOT_COMPLETED);
            Assert.Equal(MaintenanceResult.SUCCESS, result);
        }

        [Fact]
        public void DWX42WCoolantFlowCheckIsConfirmedFromItsWindow()
        {
            var machine = Online(typeof(DWX42W));
            var controller = Controller(machine);
            Assert.True(controller.BeginCoolantFlowCheck());

            var step = PollUntil<CoolantFlowCheckStep>(machine, controller.GetCoolantFlowCheckStep, read => read != CoolantFlowCheckStep.MOVING && read != CoolantFlowCheckStep.NOT_EXECUTING);
            Assert.Equal(CoolantFlowCheckStep.WAIT_END, step);
            Assert.Equal(MaintenanceId.COOLANT_FLOW_CHECK, machine.MaintenanceStatus.ID);
            using (var flowCheck = new VmCoolantFlowCheckWindow(machine))
            {
                flowCheck.Initialize();
                flowCheck.OKCommand.Execute();
                Assert.True(flowCheck.RequiredCloseWindow);
                Assert.True(controller.ConfirmCoolantFlowCheck(flowCheck.IsOK));
            }

            var result = PollUntil<MaintenanceResult>(machine, controller.GetLastCoolantFlowCheckResult, read => read != MaintenanceResult.NOT_COMPLETED);
            Assert.Equal(MaintenanceResult.SUCCESS, result);
        }

        /// <summary>
        /// A flow check cancelled on the machine while the operator looks: the window closes by
        /// itself, unanswered, as soon as the polled machine leaves its maintenance.
        /// </summary>
        [Fact]
        public void TheFlowCheckWindowClosesUnansweredWhenTheMachineLeavesItsMaintenance()
        {
            var machine = Online(typeof(DWX42Wi));
            var controller = Controller(machine);
            Assert.True(controller.BeginCoolantFlowCheck());
            PollUntil<CoolantFlowCheckStep>(machine, controller.GetCoolantFlowCheckStep, read => read == CoolantFlowCheckStep.WAIT_END);
            Assert.Equal(MaintenanceId.COOLANT_FLOW_CHECK, machine.MaintenanceStatus.ID);

            using (var flowCheck = new VmCoolantFlowCheckWindow(machine))
            {
                flowCheck.Initialize();
                Assert.True(machine.Update());
                Assert.False(flowCheck.RequiredCloseWindow);

                Assert.True(controller.CancelCurrentSequence());
                Assert.True(machine.Update());
                Assert.True(flowCheck.RequiredCloseWindow);
                Assert.False(flowCheck.IsOK);
            }
            Assert.True(controller.GetLastCoolantFlowCheckResult(out MaintenanceResult result));
            Assert.Equal(MaintenanceResult.CANCELED, result);
        }

        /// <summary>
        /// No maintenance may begin while the machine mills: the draining waits until its job is
        /// done.
        /// </summary>
        [Fact]
        public void DWX42WiCoolantDrainingIsRefusedWhileAJobMills()
        {
            var machine = Online(typeof(DWX42Wi));
            var controller = Controller(machine);
            Assert.True(controller.OutputFile(MillingMachineTests.MillingFile("crown.nc")));
            PollUntil(machine, (out OperationStatus status) => { status = machine.OperationStatus; return true; }, status => status == OperationStatus.MILLING);
            Assert.False(machine.IsReadyForMaintenance);

            PollUntil(machine, (out OperationStatus status) => { status = machine.OperationStatus; return true; }, status => status == OperationStatus.READY);
            Assert.True(machine.IsReadyForMaintenance);
            Assert.True(controller.BeginCoolantDraining());
            var result = PollUntil<MaintenanceResult>(machine, controller.GetLastCoolantDrainingResult, read => read != MaintenanceResult.NOT_COMPLETED);
            Assert.Equal(MaintenanceResult.SUCCESS, result);
        }

        /// <summary>
        /// A machine that lost its power unexpectedly says so as it comes online; the notice clears
        /// the machine's flag once the operator has read it.
        /// </summary>
        [Fact]
        public void DWX42WReportsAnUnexpectedPowerOffUntilTheNoticeClearsIt()
        {
            var machine = (WetModelMillingMachine)MillingMachineTests.Simulated(typeof(DWX42W));
            var controller = Controller(machine);
            Assert.True(SimulatedMachine.LastOpened("DWX-42W").Set("UnexpectedPowerOffFlag", true));

            Assert.True(machine.Update());
            Assert.True(machine.IsUnexpectedPowerOff);
            Assert.True(controller.ClearUnexpectedPowerOffFlag());
            Assert.True(controller.GetUnexpectedPowerOffFlag(out bool on));
            Assert.False(on);
        }
    }
}
