using System;
using System.Linq;
using System.Reflection;
using VPDWX.Models;
using VPDWX.ViewModels;
using Xunit;

namespace VPDWX.Tests
{
    /// <summary>
    /// The milling bur editor, the bur change test and the material editor below their windows:
    /// their view models (built up to their title, which the string table gives) over simulated
    /// machines, as the windows' commands run them.
    /// </summary>
    [Collection(NativeControllers.SimulatedMachine.Setting)]
    public class MillingBurTests
    {
        private static MillingMachine Ready(Type model)
        {
            var machine = MillingMachineTests.Simulated(model);
            Assert.True(machine.Update());
            Assert.True(machine.IsOperationStatusReady);
            return machine;
        }

        /// <summary>The editor as the bur management window opens it, its list shown.</summary>
        private static VmMillingburEditWindow Editor(MillingMachine machine)
        {
            var editor = Uninitialized.UpToTheStringTable<VmMillingburEditWindow>(machine);
            // The work-time fields that the constructor makes after the title.
            for (int index = 0; index < 3; index++)
            {
                editor.WorkTimeH.Add("");
                editor.WorkTimeM.Add("");
            }
            editor.Initialize();
            return editor;
        }

        /// <summary>A bur the machine holds, as the magazine reads it when the machine comes online.</summary>
        private static void Register(MillingMachine machine, uint typeNumber, string name, int lifeTime, params int[] workTime)
        {
            Assert.True(machine.RemoteController.SetToolName(typeNumber, name));
            Assert.True(machine.RemoteController.SetToolWorkTime(typeNumber, lifeTime, workTime));
            Assert.True(machine.ATCMagazineInfoManager.UpdateAllMillingburInformation());
        }

        private static void Choose(VmMillingburEditWindow editor, string name)
        {
            editor.SelectedIndex = editor.DisplayToolInformationList.ToList().FindIndex(row => row.Name == name);
        }

        [Fact]
        public void ASavedBurNameAndWorkTimeAreReadBackFromTheMachine()
        {
            var machine = Ready(typeof(DWX52D));
            Register(machine, 2, "ZR 2.0", 36000, 600, 0, 0);
            var editor = Editor(machine);
            Assert.Equal(new[] { "ZR 2.0", " <New Bur> " }, editor.DisplayToolInformationList.Select(row => row.Name));

            Choose(editor, "ZR 2.0");
            Assert.Equal("010", editor.LifeTimeH);
            Assert.Equal("10", editor.WorkTimeM[0]);
            editor.ToolName = "ZR 2.0 rough";
            editor.WorkTimeH[1] = "002";
            editor.WorkTimeM[1] = "30";
            Assert.True(editor.SaveCommand.CanExecute);
            editor.SaveCommand.Execute();

            Assert.True(machine.RemoteController.GetToolName(2, out string name));
            Assert.Equal("ZR 2.0 rough", name);
            Assert.True(machine.RemoteController.GetToolWorkTime(2, out int lifeTime, out int[] workTime));
            Assert.Equal(36000, lifeTime);
            Assert.Equal(new[] { 600, 9000, 0 }, workTime);
            // The list follows the magazine's new name.
            Assert.Equal("ZR 2.0 rough", editor.DisplayToolInformationList[0].Name);

            // Times that the machine refuses are not stored either.
            machine.RemoteController = new RefusingToolTimes((DWX52DController)machine.RemoteController);
            editor.LifeTimeH = "020";
            editor.WorkTimeM[0] = "20";
            editor.SaveCommand.Execute();
            MillingBurInformation stored = machine.ATCMagazineInfoManager.MillingBurInformations[1];
            Assert.Equal(36000, stored.LifeTime);
            Assert.Equal(new[] { 600, 9000, 0 }, stored.WorkTime);
        }

        /// <summary>A 52D's controller whose machine refuses every tool time that it is sent.</summary>
        private sealed class RefusingToolTimes : DWX52DController
        {
            public RefusingToolTimes(DWX52DController controller) : base(controller._controller) { }

            public override bool SetToolWorkTime(uint typeNumber, int lifeTime, int[] workTime) => false;
        }

        [Fact]
        public void ABurWorkedPastItsLifeShowsAsOverLifeWhereAStockerHoldsIt()
        {
            var machine = Ready(typeof(DWX52D));
            Register(machine, 1, "PMMA", 7200, 0, 0, 0);
            var magazine = machine.ATCMagazineInfoManager;
            Assert.True(machine.RemoteController.SetInsertedTool(3, 1, 2));
            Assert.True(magazine.UpdateAllMillingburStockerInformation());
            var editor = Editor(machine);
            Choose(editor, "PMMA");

            // 1 h 54 min of a 2 h life: near its end, not yet over.
            editor.WorkTimeH[1] = "001";
            editor.WorkTimeM[1] = "54";
            editor.SaveCommand.Execute();
            Assert.Equal(new[] { false, true, false }, magazine.MillingBurInformations[0].IsNearLifeTime);
            Assert.Equal(new[] { false, false, false }, magazine.MillingBurInformations[0].IsOverLifeTime);
            Assert.False(magazine.ExistLifeTimeReachedMillingbur());

            editor.WorkTimeH[1] = "002";
            editor.WorkTimeM[1] = "10";
            editor.SaveCommand.Execute();
            Assert.Equal(new[] { false, true, false }, magazine.MillingBurInformations[0].IsOverLifeTime);
            Assert.True(magazine.ExistLifeTimeReachedMillingbur());

            // Only the tool that a stocker holds counts.
            Assert.True(machine.RemoteController.SetInsertedTool(3, 1, 1));
            Assert.True(magazine.UpdateAllMillingburStockerInformation());
            Assert.False(magazine.ExistLifeTimeReachedMillingbur());
        }

        [Theory]
        [InlineData(typeof(DWX52D))]
        [InlineData(typeof(DWX53DC))]
        public void EachStockerAnswersItsOwnToolNumberUntilTheBurSelectionJoinsItToAnother(Type model)
        {
            var machine = Ready(model);
            var stockers = machine.ATCMagazineInfoManager.MillingBurStockerInformations;
            // As the machine came online: each stocker is a holder of its own.
            Assert.Equal(Enumerable.Range(1, stockers.Count).Select(number => (uint)number), stockers.Select(stocker => stocker.ToolNumber));

            // The bur selection window gives stocker 3 the number of stocker 2, which holds the same bur.
            Assert.True(machine.RemoteController.SetStockerLogicalNumber(3, 2));
            Assert.True(machine.ATCMagazineInfoManager.UpdateAllMillingburStockerInformation());
            Assert.Equal(new uint[] { 1, 2, 2, 4 }, stockers.Take(4).Select(stocker => stocker.ToolNumber));
        }

        [Fact]
        public void AnEmptyOrTooLongNameIsRefusedForARegisteredBurAndAddMakesTheNameOfANewOne()
        {
            var machine = Ready(typeof(DWX52D));
            Register(machine, 1, "PMMA", 7200, 0, 0, 0);
            var editor = Editor(machine);
            MethodInfo errorKey = typeof(VmMillingburEditWindow).GetMethod("ToolNameErrorKey", BindingFlags.Instance | BindingFlags.NonPublic);
            FieldInfo toolName = typeof(VmMillingburEditWindow).GetField("_toolName", BindingFlags.Instance | BindingFlags.NonPublic);
            Func<string, string> check = name =>
            {
                toolName.SetValue(editor, name);
                return (string)errorKey.Invoke(editor, null);
            };

            Choose(editor, "PMMA");
            Assert.Equal("MillingburEdit_NameLength", check(""));
            Assert.Equal("MillingburEdit_NameLength", check(new string('a', 21)));
            Assert.Null(check(new string('a', 20)));
            Assert.Equal("MillingburEdit_ProhibitedName", check("ジルコニア"));
            Assert.Equal("MillingburEdit_ContainProhibitedChar", check("PMMA/2"));

            // On the new-bur row an empty name is Add's to make; another bur's name is taken.
            Choose(editor, " <New Bur> ");
            Assert.Equal("MillingburEdit_SameName", check("PMMA"));
            Assert.Null(check(""));
            Assert.True(editor.AddCommand.CanExecute);
            editor.AddCommand.Execute();
            Assert.True(machine.RemoteController.GetToolName(2, out string name));
            Assert.Equal("New bur 01", name);
            Assert.Equal(new[] { "PMMA", "New bur 01", " <New Bur> " }, editor.DisplayToolInformationList.Select(row => row.Name));

            // A new bur whose times the machine refuses keeps none of them.
            machine.RemoteController = new RefusingToolTimes((DWX52DController)machine.RemoteController);
            Choose(editor, " <New Bur> ");
            editor.WorkTimeM[0] = "20";
            editor.AddCommand.Execute();
            Assert.Equal(new[] { 0, 0, 0 }, machine.ATCMagazineInfoManager.MillingBurInformations[2].WorkTime);
        }

        [Fact]
        public void ABurChangeTestRunsToSuccessAndInALoopBeginsAgainOnTheSameStockers()
        {
            var machine = Ready(typeof(DWX52D));
            // The change test window's OK (its view model holds WPF types that Mono does not
            // load): allowed while the machine is ready for maintenance, it begins the test on the
            // stockers chosen, here the first and the third.
            Assert.True(machine.IsReadyForMaintenance);
            Assert.True(machine.RemoteController.BeginToolChangeTest(0b101));
            Assert.True(machine.Update());
            Assert.Equal(MaintenanceId.TOOL_CHANGE_TEST, machine.MaintenanceStatus.ID);
            Assert.False(machine.IsReadyForMaintenance);

            MillingMachineTests.UpdateUntil(machine, () => machine.MaintenanceStatus.LastResult == MaintenanceResult.SUCCESS);
            Assert.Equal(MaintenanceResult.SUCCESS, machine.MaintenanceStatus.LastResult);
            Assert.True(machine.IsReadyForMaintenance);

            // OK with both Ctrl keys held.
            machine.MaintenanceStatus.IsInfiniteLoop = true;
            machine.MaintenanceStatus.StockerList = 0b11;
            Assert.True(machine.RemoteController.BeginToolChangeTest(0b11));
            MillingMachineTests.UpdateUntil(machine, () => machine.MaintenanceStatus.LastResult == MaintenanceResult.NOT_COMPLETED);
            MillingMachineTests.UpdateUntil(machine, () => machine.MaintenanceStatus.LastResult == MaintenanceResult.SUCCESS);

            Assert.True(machine.Update());
            Assert.Equal(MaintenanceState.RUNNING, machine.MaintenanceStatus.State);
            Assert.Equal(MaintenanceId.TOOL_CHANGE_TEST, machine.MaintenanceStatus.ID);
            Assert.False(machine.IsReadyForMaintenance);
        }

        [Fact]
        public void ADiscAdapterNameIsSetAndReadBackOn52DC()
        {
            var machine = (DiscChangerDryModelMillingMachine)MillingMachineTests.Simulated(typeof(DWX52DC));
            var editor = Uninitialized.UpToTheStringTable<VmMaterialEditWindow>(machine);
            editor.Initialize();
            Assert.Equal(26, editor.Materials.Count);

            editor.SelectedMaterial = editor.Materials.Single(material => material.ID == "C");
            editor.SelectionChangedCommand.Execute();
            editor.MaterialName = "Zirconia 98 mm";
            Assert.False(editor.SaveCommand.CanExecute);
            // As the status poll shows the machine once online (the 52DC's step online may show
            // a WPF warning, which Mono does not run).
            machine.OperationStatus = OperationStatus.READY;
            Assert.True(editor.SaveCommand.CanExecute);
            editor.SaveCommand.Execute();

            string name = null;
            Assert.True(machine.GetDiscAdapterName("C", ref name));
            Assert.Equal("Zirconia 98 mm", name);
            var reopened = Uninitialized.UpToTheStringTable<VmMaterialEditWindow>(machine);
            reopened.Initialize();
            Assert.Equal("Zirconia 98 mm", reopened.Materials.Single(material => material.ID == "C").Name);
            // Save before any adapter is chosen renames none.
            reopened.MaterialName = "PMMA";
            Assert.True(reopened.SaveCommand.CanExecute);
            reopened.SaveCommand.Execute();
            Assert.DoesNotContain(reopened.Materials, material => material.Name == "PMMA");
        }
    }
}
