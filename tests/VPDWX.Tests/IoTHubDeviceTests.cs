/*
 * Connects simulated machines' cloud devices to an in-process IoT hub and checks registration, the
 * reported twin properties and the direct-method answers. Connected and Connect build a
 * DwxIoTHubDevice by setting the fields that its constructor sets, then pass it to the machine's
 * ConnectIoTDevice; the hub connection string is taken from Settings.Default. Invoke calls a
 * direct method through the hub, requires status 200 and parses the UTF-8 payload as JSON. Each
 * test then compares the twin or the method result with the machine's own values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Threading;
using JalreTra.Cloud.Azure.IoTHub;
using Microsoft.Azure.Devices.Client;
using NativeControllers;
using Newtonsoft.Json.Linq;
using VPDWX.Models;
using VPDWX.Properties;
using Xunit;

namespace VPDWX.Tests
{
    /// <summary>
    /// A simulated machine's cloud device (DwxIoTHubDevice) on the in-process hub, as the machine
    /// connects it after sign-in. The device's heartbeat timer is made on
    /// Application.Current.Dispatcher, so the device is made without its constructor, with the
    /// fields that the constructor sets.
    /// </summary>
    [Collection(NativeControllers.SimulatedMachine.Setting)]
    public class IoTHubDeviceTests
    {
        /// <summary>
        /// Used by the other tests as well: it returns a polled simulated machine whose device is
        /// connected to the in-process hub, and it fails the test if the connection fails.
        /// </summary>
        internal static async Task<MillingMachine> Connected(Type model)
        {
            var machine = MillingMachineTests.Simulated(model);
            Assert.True(machine.Update());
            Assert.True(await Connect(machine, InProcessIoTHub.ConnectionString));
            return machine;
        }

        /// <summary>Connects the machine's cloud device to the hub of the service connection string given.</summary>
        private static Task<bool> Connect(MillingMachine machine, string hubConnectionString)
        {
            // The setting is written before the device is made and connected.
            Settings.Default.IoTHubConnectionString = hubConnectionString;
            // Each name must match a private field of DwxIoTHubDevice.
            var device = Uninitialized.Create<DwxIoTHubDevice>(
                ("_modelName", machine.ModelName), ("_serialNumber", machine.ProductSerialNumber),
                ("_azureIoTHubWrapper", new IoTHubWrapper()), ("_heartbeatTimer", new DispatcherTimer()), ("closeLockObject", new object()));
            return machine.ConnectIoTDevice(device);
        }

        private static async Task<JObject> Invoke(MillingMachine machine, string method)
        {
            var response = await InProcessIoTHub.InvokeMethodAsync(machine.DeviceID, method, "{}");
            // A status other than 200 fails the test before the payload is parsed.
            Assert.Equal(200, response.Status);
            return JObject.Parse(Encoding.UTF8.GetString(response.Result));
        }

        [Fact]
        public async Task AMachinesDeviceIsRegisteredAndConnectedWithTheHubsKeyOnly()
        {
            var machine = MillingMachineTests.Simulated(typeof(DWX52D));
            Assert.True(machine.Update());
            // The altered connection string is rejected: the connection fails and no twin is made
            // for the device.
            Assert.False(await Connect(machine, InProcessIoTHub.ConnectionString + "0"));
            Assert.Null(InProcessIoTHub.GetTwin(machine.DeviceID));

            Assert.True(await Connect(machine, InProcessIoTHub.ConnectionString));
            Assert.NotNull(InProcessIoTHub.GetTwin(machine.DeviceID));

            // What the device does when the hub disables its connection: a reopen that succeeds at
            // once leaves the connection enabled.
            typeof(DwxIoTHubDevice).GetMethod("tryToReopenDevliceClient", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { machine.IotDeviceClient });
            Assert.False(machine.IotDeviceClient.IsNetworkConnectionDisabled);
        }

        [Fact]
        public async Task ADryMachineReportsItsStateToItsTwinAfterAFinishedJob()
        {
            var machine = await Connected(typeof(DWX52D));
            // The total work time is set to 5400 seconds on the simulated controller last opened
            // for that model, so the reported value can be traced.
            Assert.True(SimulatedMachine.LastOpened("DWX-52D").Set("TotalWorkTime", 5400u));
            Assert.Equal(OutputError.None, machine.JobManager.Output(new List<string> { MillingMachineTests.MillingFile("crown.nc") }, out _, out _));
            MillingMachineTests.UpdateUntil(machine, () => machine.JobManager.JobList.SingleOrDefault()?.State == JobState.COMPLETE);

            // DWX52DMachineViewModel at FINISH: the total work time, then the twin.
            Assert.True(machine.UpdateTotalWorkTime());
            await machine.UpdateDeviceTwinReportedProperties();

            var reported = InProcessIoTHub.GetReportedProperties(machine.DeviceID);
            // The values are cast from JSON tokens; TotalWorkTimeSec comes back as the 5400 set
            // above.
            Assert.Equal((int)OperationStatus.READY, (int)reported["MachineStatus"]);
            Assert.Equal(5400, (long)reported["TotalWorkTimeSec"]);
            Assert.Equal(machine.PortID, (string)reported["ConnectionPort"]);
        }

        [Fact]
        public async Task GetMachineInfoAnswersTheMachineAndItsJobs()
        {
            var machine = await Connected(typeof(DWX53DC));
            // OutputFile's result is not asserted; the poll after it brings the job into the list,
            // whose single entry is checked below.
            machine.RemoteController.OutputFile(MillingMachineTests.MillingFile("crown.nc"));
            Assert.True(machine.Update());

            var info = await Invoke(machine, "GetMachineInfo");

            Assert.Equal(machine.DeviceID, (string)info["DeviceId"]);
            Assert.Equal("DWX-53DC", (string)info["ModelName"]);
            Assert.Equal((int)machine.OperationStatus, (int)info["MachineStatus"]);
            var job = machine.JobManager.JobList.Single();
            // JobInfoList must hold exactly one entry, matching the machine's single job.
            var reportedJob = (JObject)Assert.Single(info["JobInfoList"]);
            Assert.Equal("crown.nc", (string)reportedJob["JobName"]);
            Assert.Equal(job.ID, (long)reportedJob["Id"]);
            Assert.Equal((int)job.State, (int)reportedJob["JobStatus"]);
        }

        [Fact]
        public async Task OverrideSettingIsReadAndResetToFullSpeed()
        {
            var machine = (DryModelMillingMachine)await Connected(typeof(DWX52D));
            Assert.True(machine.SetMoveOverrideSpeed(60));
            Assert.True(machine.SetSpindleOverrideSpeed(80));

            var setting = await Invoke(machine, "GetOverrideSetting");
            Assert.Equal(60, (int)setting["MoveOverrideSpeed"]);
            Assert.Equal(80, (int)setting["SpindleOverrideSpeed"]);

            // The reset answer carries IsResetSuccess, and both speeds then read back as 100.
            Assert.True((bool)(await Invoke(machine, "ResetOverrideSetting"))["IsResetSuccess"]);
            setting = await Invoke(machine, "GetOverrideSetting");
            Assert.Equal(100, (int)setting["MoveOverrideSpeed"]);
            Assert.Equal(100, (int)setting["SpindleOverrideSpeed"]);
        }

        [Fact]
        public async Task AWetMachineReportsItsCoolantValues()
        {
            var machine = (WetModelMillingMachine)await Connected(typeof(DWX42W));
            // After a poll, the first value reads back as CoolantFilterLifeTime; the report is
            // compared with the machine's own properties, not with the values set here.
            machine.SetCoolantSetting(360000, 720000);
            Assert.True(machine.Update());

            await machine.UpdateDeviceTwinReportedProperties();

            var reported = InProcessIoTHub.GetReportedProperties(machine.DeviceID);
            Assert.Equal(360000u, machine.CoolantFilterLifeTime);
            Assert.Equal(machine.CoolantFilterLifeTime, (uint)reported["CoolantFilterLifeTimeSec"]);
            Assert.Equal(machine.CoolantLifeTime, (uint)reported["CoolantMaintenanceIntervalSec"]);
            Assert.Equal(machine.CoolantFilterWorkTime, (uint)reported["CoolantFilterWorkTimeSec"]);
        }
    }
}
