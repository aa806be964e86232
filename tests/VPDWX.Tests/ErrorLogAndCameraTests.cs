/*
 * Checks what follows a simulated machine's error and how its camera behaves, using temporary
 * folders and loopback servers. xUnit makes a new instance for each test, so the constructor
 * points Settings.Default.LogDirectoryDWINDEX at a new temporary folder each time, and Dispose
 * clears the setting and deletes the folder. The error path runs from a job stopped by a simulated
 * error to a CSV line in the machine's error log, and then to an upload request. The camera tests
 * cover clearing the camera history, the error video folder and freeing space in it. Shared
 * dictionaries and settings changed by a test are restored before it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using NativeControllers;
using RALTEMEX;
using VPDWX.Models;
using VPDWX.Properties;
using Xunit;
using static VPDWX.Tests.MillingMachineTests;

namespace VPDWX.Tests
{
    /// <summary>
    /// What follows a machine's error below the panel's handler (MillingMachineViewModel's
    /// OnIsErrorOccurChanged, a WPF type), and the machine's camera as far as it runs without one.
    /// </summary>
    [Collection(SimulatedMachine.Setting)]
    public class ErrorLogAndCameraTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance keeps each test's logs in its own folder.
        /// </summary>
        private readonly string _logFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public ErrorLogAndCameraTests()
        {
            Settings.Default.LogDirectoryDWINDEX = _logFolder;
        }

        public void Dispose()
        {
            Settings.Default.LogDirectoryDWINDEX = string.Empty;
            // Directory.Delete throws on a missing folder, so this check covers tests that never
            // create one.
            if (Directory.Exists(_logFolder))
                Directory.Delete(_logFolder, true);
        }

        /// <summary>
        /// Stops a milling job with a simulated error, writes the error's CSV record and checks its
        /// fields. It then uploads the log to a loopback blob endpoint and checks the request's
        /// path and body.
        /// </summary>
        [Fact]
        public async Task AnErrorThatStopsAJobWritesItsRecordToTheErrorHistoryLogThatTheCloudDeviceUploads()
        {
            var machine = Simulated(typeof(DWX53DC));
            // CreateDirectory makes the log folder, and the job's program file is written into it.
            string file = Path.Combine(Directory.CreateDirectory(_logFolder).FullName, "crown.dcm");
            File.WriteAllText(file, "G0 X0\n");
            Assert.Equal(OutputError.None, machine.JobManager.Output(new List<string> { file }, out _, out _));
            // The ?. keeps the condition false while the job list is still empty.
            UpdateUntil(machine, () => machine.JobManager.JobList.FirstOrDefault()?.State == JobState.MILLING);
            // The recording target job is read while the job mills, so its ID can be compared with
            // the log record.
            var job = machine.GetRecordingTargetJob();

            Assert.True(SimulatedMachine.Fail("DWX-53DC", 0x1006, 3, CYNEVIA.DWX53DC.CControllerWrapper.ErrorType.RECOVERABLE));
            Assert.True(machine.Update());
            Assert.Equal(OperationStatus.ERROR, machine.OperationStatus);
            // The CSV string built by ErrorInformation is passed directly to
            // OutputErrorHistoryLog.
            machine.OutputErrorHistoryLog(machine.ErrorInformation.GetErrorRecordingCsvString());

            var log = Directory.GetFiles(Path.Combine(_logFolder, "DWX-53DC", machine.ProductSerialNumber, "VpanelErrorLogs"));
            // Fields are split on comma plus space. The first field is the error time, and the
            // first two are left out of the sequence check. The error numbers 0x1006 and 3 appear
            // as "1006" and "0003", and the text fields are quoted, the job's file name among
            // them.
            var fields = File.ReadAllLines(Assert.Single(log)).Single().Split(new[] { ", " }, StringSplitOptions.None);
            Assert.Equal(new[] { "DWX-53DC", machine.ProductSerialNumber, "0", job.ID.ToString(), "1006", "0003", "\"\"", "\"crown.dcm\"", "\"\"" },
                fields.Skip(2));
            Assert.Equal(machine.ErrorInformation.ErrorOccurDateTime, DateTime.Parse(fields[0]));

            // The cloud device uploads that file from the same log folder, here to blob storage on a loopback listener.
            var device = Uninitialized.Create<DwxIoTHubDevice>(("_modelName", machine.ModelName), ("_serialNumber", machine.ProductSerialNumber),
                ("_semaphoreSlimVPanelErrorLogFile", new SemaphoreSlim(1, 1)));
            using (new SettingsKept(nameof(Settings.Default.StorageAccountConnectionString)))
            using (var storage = new LoopbackHttpServer(201, string.Empty))
            {
                // BlobEndpoint points the storage client at the loopback server, which is set up
                // to answer with 201.
                Settings.Default.StorageAccountConnectionString = $"DefaultEndpointsProtocol=http;AccountName=test;AccountKey={Convert.ToBase64String(new byte[64])};BlobEndpoint={storage.Url}";
                Assert.True(await device.UploadVPanelErrorFile());
                // The blob path is the vpanel-log-files container, then the device ID, the
                // VpanelErrorLogs folder and the file name; the request body must equal the file's
                // content.
                Assert.Contains(($"/vpanel-log-files/{machine.DeviceID}/VpanelErrorLogs/{Path.GetFileName(log[0])}", File.ReadAllText(log[0])),
                    storage.Requests.Select(request => (request.Path, request.Body)));
            }
        }

        /// <summary>
        /// Opening the camera with null arguments resets this machine's saved connection,
        /// resolution and flip, while another device's entries stay as they were.
        /// </summary>
        [Fact]
        public async Task OpeningNoCameraClearsOnlyThisMachinesCameraHistory()
        {
            var machine = Simulated(typeof(DWX53DC));
            Assert.True(machine.Update());
            // First throws if the camera manager lists no camera or no resolution, so this test
            // needs at least one.
            var resolution = new Models.CameraResolution(CameraManager.Instance.GetCameraInfoList().First().Resolutions.First());
            string[] devices = { machine.DeviceID, "DWX-52D_OTHER" };
            try
            {
                foreach (var device in devices)
                {
                    Model.CameraConnectionHistory[device] = @"\\?\usb#" + device;
                    Model.CameraResolutionHistory[device] = resolution;
                    Model.CameraFlipHistory[device] = (int)FlipType.Vertical;
                }

                Assert.True(await machine.Camera.Open(null, null));

                Assert.Equal(string.Empty, Model.CameraConnectionHistory[machine.DeviceID]);
                Assert.Null(Model.CameraResolutionHistory[machine.DeviceID]);
                Assert.Equal((int)FlipType.None, Model.CameraFlipHistory[machine.DeviceID]);
                Assert.Equal(@"\\?\usb#DWX-52D_OTHER", Model.CameraConnectionHistory["DWX-52D_OTHER"]);
                // Assert.Same checks that the other device keeps the very same resolution object.
                Assert.Same(resolution, Model.CameraResolutionHistory["DWX-52D_OTHER"]);
                Assert.Equal((int)FlipType.Vertical, Model.CameraFlipHistory["DWX-52D_OTHER"]);
            }
            finally
            {
                // The histories are static dictionaries on Model, so both devices' entries are
                // removed even when an assertion fails.
                foreach (var device in devices)
                {
                    Model.CameraConnectionHistory.Remove(device);
                    Model.CameraResolutionHistory.Remove(device);
                    Model.CameraFlipHistory.Remove(device);
                }
            }
        }

        /// <summary>
        /// Checks that the error video folder path is empty before the first poll and is the log
        /// folder, model name, serial number and ErrorVideo after it. It then frees the folder and
        /// checks which recordings remain.
        /// </summary>
        [Fact]
        public void RecordingsGoToTheMachinesErrorVideoFolderOnceItsSerialIsKnown()
        {
            var machine = Simulated(typeof(DWX53DC));
            Assert.Equal(string.Empty, machine.Camera.GetVideoFolderPath());

            Assert.True(machine.Update());
            string folder = Path.Combine(_logFolder, "DWX-53DC", machine.ProductSerialNumber, "ErrorVideo");
            Assert.Equal(folder, machine.Camera.GetVideoFolderPath());
            Assert.True(Directory.Exists(folder));

            // Freeing the folder deletes the oldest recording and the clips cut from it, and no
            // other job's recording whose ID begins the same.
            string[] oldest = { "DGSRecorder_12.mp4", "DGSRecorder_12_" + Guid.NewGuid() + ".mp4" }, others = { "DGSRecorder_120.mp4", "DGSRecorder_123.mp4" };
            foreach (var name in oldest.Concat(others))
                File.WriteAllText(Path.Combine(folder, name), "video");
            foreach (var name in oldest)
            {
                // Both times are set back a day so these two files are the oldest; the other two
                // share the "12" prefix but belong to jobs 120 and 123.
                File.SetCreationTime(Path.Combine(folder, name), DateTime.Now.AddDays(-1));
                File.SetLastWriteTime(Path.Combine(folder, name), DateTime.Now.AddDays(-1));
            }
            using (new SettingsKept(nameof(Settings.Default.RecordingFolderMaxGBSize)))
            {
                // With a limit of 0 GB, the files written above are over the limit.
                Settings.Default.RecordingFolderMaxGBSize = 0;
                // If the private method is renamed, GetMethod returns null and the call throws.
                typeof(DWXCamera).GetMethod("FreeUpErrorVideoDirectory", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(machine.Camera, null);
            }
            // OrderBy puts the remaining names in the same order as the others array.
            Assert.Equal(others, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(name => name));
        }
    }
}
