/*
 * Drives machine selection and the machine settings dialogs against simulated machines. The
 * SimulatedMachine setting environment variable names the installed machines, WinSpool adds ports
 * and cloned printers for LAN connections, and the view models are built and their commands run
 * directly. Steps a dialog would take after a message box are done by calling the remote
 * controller and WinSpool as that dialog would. Each test that sets the variable clears it in
 * finally, and each that creates controllers deletes them there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using JalreTra.Utilities;
using NativeControllers;
using VPDWX.Models;
using VPDWX.Utilities;
using VPDWX.ViewModels;
using Xunit;
using static VPDWX.Tests.MillingMachineTests;

namespace VPDWX.Tests
{
    /// <summary>
    /// Machine selection and the dialogs of the machine settings window, through their view models
    /// where these hold no WPF type. Model.MergeController and the selection's CanOK read App's
    /// simulate members (App is a WPF Application), and the port ID and LAN windows' OK, the report
    /// window and the support file command reach a message box, StringTable or the keyboard, so
    /// those steps are followed below them.
    /// </summary>
    [Collection(SimulatedMachine.Setting)]
    public class MachineSettingsTests
    {
        [Fact]
        public async Task TheChoiceIsBuiltFromTheInstalledMachinesInTheOrderToBeSaved()
        {
            // Three simulated machines, each given as model and name; the two WinSpool calls add a
            // port and a printer named like the third, which the enumeration then lists as a LAN
            // machine.
            Environment.SetEnvironmentVariable(SimulatedMachine.Setting, "DWX-53DC:Lab 1;DWX-52D:Bench;DWX-42W:Wet Lab");
            WinSpool.AddTCPIPPort("10.0.0.42", IPAddress.Parse("10.0.0.42"), out _);
            WinSpool.CloneIPPrinter("CYNEVIA DWX-42W", "10.0.0.42", "Wet Lab");
            try
            {
                var installed = Model.EnumInstalledMachines();
                // The expected order is not the order in the variable, so this pins the
                // enumeration's own order, which the selection keeps.
                Assert.Equal(new[] { "Bench", "Wet Lab", "Lab 1" }, installed.Select(machine => machine.Info.MachineName));
                Assert.Equal(new[] { Model.EConnection.USB, Model.EConnection.LAN, Model.EConnection.USB }, installed.Select(machine => machine.Info.Connection).ToArray());
                // The count matches the three machines enumerated above.
                Assert.Equal(3, Model.EnumMachines());
                // The constructor may show a notice in a WPF window, so the view model is made without it.
                var selection = Uninitialized.Create<VmMachineSelectionWindow>(
                    ("_machineListForSelection", new ObservableCollection<SelectionMachine>()),
                    ("_selectedMachineList", new ObservableCollection<ChoicesMachine>()));
                // A saved machine that is no longer installed; InitializeMachines leaves it out of
                // the selected list.
                var gone = new Model.MachineInfo { MachineName = "Gone", ModelName = "DWX-52D" };
                // The saved order Wet Lab, Gone, Lab 1 becomes the selected list minus the missing
                // entry, and the installed machine not in it, Bench, is marked unselected.
                selection.InitializeMachines(installed, new List<Model.MachineInfo> { installed[1].Info, gone, installed[2].Info });

                Assert.Equal(new[] { "Wet Lab", "Lab 1" }, selection.SelectedMachineList.Select(machine => machine.Info.MachineName));
                // The flags follow the installed order Bench, Wet Lab, Lab 1, and only Bench was
                // absent from the saved list.
                Assert.Equal(new[] { false, true, true }, selection.MachineListForSelection.Select(machine => machine.IsSelection));
                Assert.All(selection.MachineListForSelection, machine => Assert.True(machine.IsValidName));
                // Online state is filled in asynchronously, so the test polls until every listed
                // machine reports it.
                await WaitUntil(() => selection.MachineListForSelection.All(machine => machine.IsOnline));
                Assert.All(selection.SelectedMachineList, machine => Assert.True(machine.IsOnline));

                // Marking Lab 1, the second selected machine, and moving it up swaps it with Wet
                // Lab, giving the order checked next.
                selection.SelectedMachineList[1].IsSelection = true;
                selection.MovePrevCommand.Execute();

                // What OK saves as ChosenMachines (OK is not run here: under Mono, saving the settings
                // writes a blank value for every setting, which the next Reload reads back).
                Assert.Equal(new[] { "Lab 1", "Wet Lab" }, selection.ChoicesMachineInfo.Select(machine => machine.MachineName));
                // Wet Lab, now second, keeps its LAN connection type in the saved info.
                Assert.Equal(Model.EConnectionType.LAN, selection.ChoicesMachineInfo[1].ConnectionType);

                // The start offers the selection when a machine is installed that is missing from the
                // installed machines OK saved last, and not once OK saved them all.
                var saved = selection.MachineListForSelection.Select(machine => machine.Info).ToList();
                // Leaving out the LAN entry makes the installed list hold a machine absent from
                // the saved list, so the check is true; with all three saved it is false.
                Assert.True(Model.IsIncludedUnregistPrinterInformation(saved.Where(machine => machine.Connection != Model.EConnection.LAN).ToList(), Model.EnumInstalledMachines()));
                Assert.False(Model.IsIncludedUnregistPrinterInformation(saved, Model.EnumInstalledMachines()));
            }
            finally
            {
                // The variable is cleared even on failure so the simulated machines are not
                // installed for later tests.
                Environment.SetEnvironmentVariable(SimulatedMachine.Setting, null);
            }
        }

        [Fact]
        public void NCCodeCalculationTypeAndPortIDAreReadBackWhenTheMachineComesOnline()
        {
            // A slot without a machine, as Model leaves it.
            var unopened = new DWX52D();
            // Initialize without CreateController leaves no controller, so OK cannot set the type
            // and the machine keeps UNDEFINED.
            unopened.Initialize();
            new NCCodeCalculationTypeViewModel(unopened, NCCalcType.UNDEFINED) { NCCodeCalculationType = NCCalcType.F }.OKCommand.Execute();
            Assert.Equal(NCCalcType.UNDEFINED, unopened.NCCodeCalculationType);

            var machine = Simulated(typeof(DWX52D));
            // With a simulated controller the same OK sets the type on the machine.
            new NCCodeCalculationTypeViewModel(machine, NCCalcType.UNDEFINED) { NCCodeCalculationType = NCCalcType.F }.OKCommand.Execute();
            Assert.Equal(NCCalcType.F, machine.NCCodeCalculationType);
            // What VmPortIDWindow's OK sends for the port ID chosen.
            Assert.True(machine.RemoteController.SetPortIDString(nameof(PortIDType.B)));

            // Going offline clears the model's cached type; the next Update reads both values back
            // from the machine, showing they were stored there and not only in the model.
            machine.ResetDataForOfflineStatus();
            Assert.Equal(NCCalcType.UNDEFINED, machine.NCCodeCalculationType);
            Assert.True(machine.Update());
            Assert.Equal("B", machine.PortID);
            Assert.Equal(NCCalcType.F, machine.NCCodeCalculationType);
        }

        [Fact]
        public void IPSettingsGoToTheMachineAndItsPrinterPortAndAnInvalidAddressIsRefused()
        {
            var machine = Simulated(typeof(DWX42W));
            var lan = new VmLANWindow { Machine = machine };
            lan.Initialize();
            // The LAN printer name is the machine's name with an IP marker; StartsWith allows for
            // whatever the simulation appends.
            Assert.StartsWith("CYNEVIA DWX-42W [IP]", lan.ConnectLANMachineName);
            // The network printer as the LAN window's OK adds it.
            Assert.True(WinSpool.AddTCPIPPort("192.168.10.20", IPAddress.Parse("192.168.10.20"), out _));
            // The LAN printer is cloned from the USB printer onto the new port, as the LAN
            // window's OK does.
            Assert.True(WinSpool.CloneIPPrinter(machine.USBName, "192.168.10.20", lan.ConnectLANMachineName));
            machine.LANName = lan.ConnectLANMachineName;

            var ip = new VmIPWindow { Machine = machine };
            ip.Initialize();
            ip.ConnectIP = "192.168.10.21";
            ip.ConnectSubNet = "255.255.255.0";
            ip.ConnectGateway = "192.168.10.1";
            // The first three values are valid; the setters reject an octet above 255 and a
            // non-address, keeping the earlier values, as the tuple check confirms.
            ip.ConnectIP = "192.168.10.300";
            ip.ConnectGateway = "gateway";
            Assert.Equal(("192.168.10.21", "192.168.10.1"), (ip.ConnectIP, ip.ConnectGateway));
            // OK sends the settings to the machine and moves the LAN printer's port to the new
            // address, which the checks below read back.
            ip.OKCommand.Execute();

            Assert.True(ip.IsOK);
            // A fresh view model reads the settings from the machine, so they were not merely kept
            // in the first one.
            var reopened = new VmIPWindow { Machine = machine };
            reopened.Initialize();
            Assert.Equal(("192.168.10.21", "255.255.255.0", "192.168.10.1"), (reopened.ConnectIP, reopened.ConnectSubNet, reopened.ConnectGateway));
            Assert.True(WinSpool.GetIPAddress(machine.LANName, out var port));
            Assert.Equal(IPAddress.Parse("192.168.10.21"), port);
        }

        [Fact]
        public void TheLANWindowsPrinterIsChosenOverLANAndReachesTheSameMachine()
        {
            Environment.SetEnvironmentVariable(SimulatedMachine.Setting, "DWX-42W:Wet Bench");
            // Two models for one simulated machine: one opened over USB, the other over the LAN
            // printer created below.
            var usb = new DWX42W();
            var lan = new DWX42W();
            try
            {
                usb.SetConnectParam(new Model.ConnectMachine { MachineName = "Wet Bench", Connection = Model.EConnection.USB, ConnectionType = Model.EConnectionType.USB });
                // CreateController opens the simulated machine that the environment variable
                // names.
                Assert.True(usb.CreateController());
                usb.Initialize();
                Assert.True(usb.Update());
                var window = new VmLANWindow { Machine = usb };
                window.Initialize();
                // The LAN printer name is the machine name with " [IP]" appended.
                Assert.Equal("Wet Bench [IP]", window.ConnectLANMachineName);
                // What the window's OK does (it may warn in a message box, a WPF type): the address
                // to the machine, then its port and the printer cloned from the machine's.
                Assert.True(((WetModelRemoteController)usb.RemoteController).SetNetworkSettings(new byte[] { 192, 168, 30, 40 }, new byte[] { 255, 255, 255, 0 }, new byte[] { 192, 168, 30, 1 }));
                Assert.True(WinSpool.AddTCPIPPort("192.168.30.40", IPAddress.Parse("192.168.30.40"), out _));
                Assert.True(WinSpool.CloneIPPrinter(window.ConnectMachineName, "192.168.30.40", window.ConnectLANMachineName));

                // The machine selection lists the new printer as the machine over LAN, and Model opens it.
                var installed = Model.EnumInstalledMachines().Single(machine => machine.Info.MachineName == "Wet Bench [IP]");
                Assert.Equal(Model.EConnection.LAN, installed.Info.Connection);
                // The new printer's name is accepted as a machine name, so the selection would
                // offer it.
                Assert.True(Model.IsValidMachineName(installed.Info));
                lan.SetConnectParam(new Model.ConnectMachine { LANMachineName = "Wet Bench [IP]", Connection = Model.EConnection.LAN, ConnectionType = Model.EConnectionType.LAN });
                Assert.True(lan.CreateController());
                lan.Initialize();
                Assert.True(lan.Update());
                // Matching serial numbers show both connections reach one machine, and the LAN
                // side reads back the address the USB side set.
                Assert.Equal(usb.ProductSerialNumber, lan.ProductSerialNumber);
                Assert.True(((WetModelRemoteController)lan.RemoteController).GetNetworkSettings(out byte[] address, out _, out _));
                Assert.Equal(IPAddress.Parse("192.168.30.40"), new IPAddress(address));
            }
            finally
            {
                // Both controllers are deleted even on failure so that no controller stays open
                // into later tests.
                usb.DeleteController();
                lan.DeleteController();
                Environment.SetEnvironmentVariable(SimulatedMachine.Setting, null);
            }
        }

        [Fact]
        public async Task TheNicknameGoesToTheCloudDeviceAndBackToTheMachine()
        {
            var offline = Simulated(typeof(DWX52D));
            new NicknameWindowViewModel(offline) { Nickname = "Bench mill" }.OKCommand.Execute();
            // A machine without a cloud connection keeps an empty nickname after OK.
            Assert.Equal(string.Empty, offline.Nickname);

            var machine = await IoTHubDeviceTests.Connected(typeof(DWX53DC));
            new NicknameWindowViewModel(machine) { Nickname = "Lab mill" }.OKCommand.Execute();
            // The nickname reaches the machine through the cloud device asynchronously, so the
            // test polls for it.
            await WaitUntil(() => machine.Nickname == "Lab mill");
            Assert.Equal("Lab mill", machine.Nickname);
        }

        [Fact]
        public void TheReportReadsTheMachinesSystemReportFromItsOpeningAndItsErrorLogNewestFirst()
        {
            var machine = Simulated(typeof(DWX52D));
            Assert.True(machine.Update());
            Assert.True(machine.RemoteController.GetSystemReport(out string report));
            // The simulated system report includes the machine's serial number.
            Assert.Contains("Serial number: " + machine.ProductSerialNumber, report);
            Assert.True(machine.RemoteController.GetErrorLogCount(out uint count));
            // A newly opened simulated machine starts with an empty error log.
            Assert.Equal(0u, count);

            // Taken before the failures, in UTC, so the logged time can be bounded on both sides.
            DateTime before = DateTime.UtcNow;
            Assert.True(SimulatedMachine.Fail("DWX-52D", 0x0577, 1, CYNEVIA.DWX52D.CControllerWrapper.ErrorType.RECOVERABLE));
            Assert.True(SimulatedMachine.Fail("DWX-52D", 0x1006, 3, CYNEVIA.DWX52D.CControllerWrapper.ErrorType.RECOVERABLE));
            // One Update is enough to pick up the error state.
            Assert.True(machine.Update());
            Assert.Equal(OperationStatus.ERROR, machine.OperationStatus);

            Assert.True(machine.RemoteController.GetErrorLogCount(out count));
            Assert.Equal(2u, count);
            // Index 0 is the newest entry, so the second failure comes first and the first one
            // sits at index 1.
            Assert.True(machine.RemoteController.GetErrorLog(0, out DateTime time, out ushort id, out ushort param));
            Assert.Equal((0x1006, 3), (id, param));
            Assert.InRange(time, before, DateTime.UtcNow);
            Assert.True(machine.RemoteController.GetErrorLog(1, out _, out id, out param));
            Assert.Equal((0x0577, 1), (id, param));
        }

        [Fact]
        public void TheSupportFileZipsTheSupportFolderWithTheRenewedReport()
        {
            var machine = Simulated(typeof(DWX53DC));
            Assert.True(machine.Update());
            // The failure adds an entry to the error log file that ends up in the zip.
            Assert.True(SimulatedMachine.Fail("DWX-53DC", 0x1006, 3, CYNEVIA.DWX53DC.CControllerWrapper.ErrorType.RECOVERABLE));
            string zip = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
            try
            {
                // SaveSupportFile's steps after the file dialog (it first reads the keyboard, a WPF type).
                Assert.True(machine.RemoteController.GetSupportFileDirectoryPath(out string folder));
                // The report is rewritten with the application's title and version as its first
                // line, checked below.
                Assert.True(machine.RemoteController.UpdateSystemReport(ApplicationAttribute.Title, ApplicationAttribute.VersionString()));
                // Passing true includes the base directory, so every entry sits under the folder's
                // own name, hence the top prefix.
                ZipFile.CreateFromDirectory(folder, zip, CompressionLevel.Optimal, true, Encoding.Default);

                using (var archive = ZipFile.OpenRead(zip))
                {
                    string top = Path.GetFileName(folder) + "/";
                    // Separators are normalized to forward slashes and the names sorted, so the
                    // check depends on neither the writer's separator nor the entry order.
                    Assert.Equal(new[] { top + "errorlog.txt", top + "systemreport.txt" }, archive.Entries.Select(entry => entry.FullName.Replace('\\', '/')).OrderBy(name => name));
                    using (var reader = new StreamReader(archive.GetEntry(top + "systemreport.txt").Open()))
                        Assert.Equal($"{ApplicationAttribute.Title} {ApplicationAttribute.VersionString()}", reader.ReadLine());
                    using (var reader = new StreamReader(archive.GetEntry(top + "errorlog.txt").Open()))
                        Assert.EndsWith(" 1006-0003", reader.ReadLine());
                }
            }
            finally
            {
                // File.Delete does nothing for a missing file, so this also works when the zip was
                // never made.
                File.Delete(zip);
            }
        }
    }
}
