/*
 * Connects one machine to Azure IoT Hub as a device and moves its data to the cloud. OpenDevice
 * gets a DeviceClient, binds eight direct-method handlers and a connection-status callback, and
 * starts a 30-minute heartbeat that writes machine state to the device twin. CloseDevice undoes
 * this, and a Disabled status closes the device and retries opening it in the background. The
 * handlers and the heartbeat read or act on the machine only through the Func properties the owner
 * sets. Upload methods copy logs, images, videos and machine-info files to blob storage under
 * DeviceID, several of them gated by semaphores or by stamp files that record the last upload.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

using Microsoft.Azure.Devices;
using Microsoft.Azure.Devices.Client;
using Microsoft.Azure.Devices.Shared;
using Microsoft.WindowsAzure.Storage.Blob;

using Newtonsoft.Json;

using OpenCvSharp;

using JalreTra.Cloud.Azure;
using JalreTra.Cloud.Azure.IoTHub;
using JalreTra.Utilities;


namespace VPDWX.Models
{
    /// <summary>
    /// One instance per machine. DeviceID, the model name and serial number joined by an
    /// underscore, names the IoT Hub device and appears in the path of every blob this class
    /// uploads.
    /// </summary>
    public class DwxIoTHubDevice : Livet.NotificationObject
    {
        #region members

        /// <summary>
        /// Prefix passed to Utility.DebugPrint for every log line this class writes.
        /// </summary>
        private const string TAG = "DwxIoTHubDevice";
        /// <summary>
        /// Container for device-scoped logs, images and videos; blob names inside it start with
        /// DeviceID.
        /// </summary>
        private const string VPANEL_LOG_FILE_CONTAINER_NAME = "vpanel-log-files";
        /// <summary>
        /// Container used only for DWINDEX .json logs, whose blob names start with the signed-in
        /// account's company ID and then DeviceID.
        /// </summary>
        private const string USER_LOG_FILE_CONTAINER_NAME = "user-log-files";
        /// <summary>
        /// Folder names placed after DeviceID in blob paths; the maintenance and error-log names
        /// also name local subfolders under the DWINDEX log directory.
        /// </summary>
        private const string CONTROL_API_LOG_FOLDER_NAME = "ControlAPI-Logs";
        private const string MACHINEINFO_LOG_FOLDER_NAME = "MachineInfo";
        private const string DWINDEX_LOG_FOLDER_NAME = "DWINDEX-Logs";
        private const string VPANEL_ERROR_LOGS_FOLDER_NAME = "VpanelErrorLogs";
        private const string VPANEL_MAINTENANCE_LOGS_FOLDER_NAME = "VPanelMaintenanceLogs";
        private const string ERROR_MILLING_FILES_FOLDER_NAME = "ErrorMillingFiles";
        private const string CORRECTION_LOG_FOLDER_NAME = "CorrectionLogs";

        /// <summary>
        /// Null while the device is closed. CloseDevice clears it before the asynchronous close.
        /// Methods that use it without a null check throw inside their try blocks and report
        /// failure.
        /// </summary>
        private DeviceClient _iotDeviceClient = null;
        /// <summary>
        /// Supplies DeviceClient instances by DeviceID. The registry calls in GetDeviceNameAsync
        /// and UpdateDeviceNameAsync use its static connection string instead of this instance.
        /// </summary>
        private IoTHubWrapper _azureIoTHubWrapper = new IoTHubWrapper();

        /// <summary>
        /// Bit flags choosing which files UploadSupportFiles sends. Values combine with |, and ALL
        /// is the OR of the three single bits (1 | 2 | 4 = 7).
        /// </summary>
        [FlagsAttribute]
        public enum SupportFileType
        {
            NONE = 0b000000000,
            APP_LOG = 0b000000001,
            ERROR_LOG = 0b000000010,
            SYSTEM_REPORT = 0b000000100,
            ALL = 0b000000111
        }

        #endregion


        #region properties
        /// <summary>
        /// Callbacks supplied by the owner, which the direct-method handlers and the heartbeat use
        /// to read machine data or act on the machine. Each handler that depends on one replies
        /// with an empty 204 response while its callback is null.
        /// </summary>
        public Func<string> GetSystemReportFunc { get; set; }
        public Func<Task<string>> GetMillingImageFunc { get; set; }
        public Func<MachineInfo> GetMachineInfoFunc { get; set; }
        public Func<bool> JobSkipFunc { get; set; }
        public Func<Task<bool>> UploadAllSupportFilesFunc { get; set; }
        public Func<Task<bool>> UploadDmsFileFunc { get; set; }
        public Func<UInt32> GetSpindleOverrideSpeedFunc { get; set; }
        public Func<UInt32> GetMoveOverrideSpeedFunc { get; set; }
        public Func<bool> ResetOverrideSettingFunc { get; set; }
        /// <summary>
        /// Example: model "M1" and serial "123" give "M1_123".
        /// </summary>
        public string DeviceID
        {
            get
            {
                return $"{_modelName}_{_serialNumber}";
            }
        }
        /// <summary>
        /// Set to true by the reopen loop after 30 failed attempts; the constructor and OpenDevice
        /// reset it to false. Nothing in this class reads it.
        /// </summary>
        public bool IsNetworkConnectionDisabled { get; set; }

        private string _modelName = "";
        private string _serialNumber = "";
        /// <summary>
        /// The blob names for applog.txt and errorlog.txt carry this PC's UUID, so uploads from
        /// different PCs for the same DeviceID go to separate blobs.
        /// </summary>
        private string _uploadApplogFileName = "";
        private string _uploadErrorlogFileName = "";
        /// <summary>
        /// Bound to Application.Current.Dispatcher when the object is built, so construction needs
        /// a running WPF Application. Ticks run at Background priority every 30 minutes while the
        /// timer is started.
        /// </summary>
        private DispatcherTimer _heartbeatTimer = new DispatcherTimer(DispatcherPriority.Background, Application.Current.Dispatcher) { Interval = new TimeSpan(0, 30, 0) };
        /// <summary>
        /// Serializes CloseDevice, which is reached from OpenDevice, from the SDK's
        /// connection-status callback and from outside callers.
        /// </summary>
        private System.Object closeLockObject = new System.Object();

        #endregion

        #region public methods


        /// <summary>
        /// Only records identity, derives the upload names and wires the timer; no connection is
        /// made until OpenDevice runs.
        /// </summary>
        public DwxIoTHubDevice(string modelName, string serialNumber)
        {
            _modelName = modelName;
            _serialNumber = serialNumber;

            var uuid = JalreTra.Utilities.PcInformation.UUID.ToString();
            _uploadApplogFileName = $"applog_{uuid}.txt";
            _uploadErrorlogFileName = $"errorlog_{uuid}.txt";

            IsNetworkConnectionDisabled = false;

            _heartbeatTimer.Tick += HeartbeatDispatcher_Tick;
        }

        // 実際にIoTHubから情報を取得する
        public bool OpenDevice()
        {
            // Reopening replaces the client. The old client is closed first, so its handlers and
            // status callback are detached before the new ones are bound.
            if (_iotDeviceClient != null)
            {
                CloseDevice();
            }

            // Blocks until the wrapper answers; null means the lookup failed and was already
            // logged.
            _iotDeviceClient = GetDeviceClient();
            if (_iotDeviceClient == null)
            {
                return false;
            }

            // Each SDK operation on this client, such as a reported-property update, gives up
            // after 30 seconds.
            _iotDeviceClient.OperationTimeoutInMilliseconds = 30000;

            // Handlers are bound before the status callback and the heartbeat start. The Boolean
            // result of registration is not checked, so OpenDevice returns true even when binding
            // failed.
            RegisterIoTHubCallback();
            _iotDeviceClient.SetConnectionStatusChangesHandler(ConnectionStatusChanged);
            IsNetworkConnectionDisabled = false;

            // The first heartbeat report comes one full interval after opening, not at once.
            _heartbeatTimer.Start();
            return true;
        }

        public void CloseDevice()
        {
            lock (closeLockObject)
            {
                if (_iotDeviceClient != null)
                {
                    UnRegisterIoTHubCallback();
                    _iotDeviceClient.SetConnectionStatusChangesHandler(null);
                    if (JalreTra.Utilities.CyneviaAccountManager.IsSignedIn)
                    {
                        // Not awaited: the final DWINDEX upload keeps running while closing goes
                        // on, and its own semaphore gates it.
                        UploadDwindexLogFilesAsync();
                    }
                    // The field is cleared before the close starts, so calls made during the close
                    // see a closed device; the local copy keeps the client for the background
                    // CloseAsync.
                    var closingClient = _iotDeviceClient;
                    _iotDeviceClient = null;
                    // Task.Run lets CloseDevice return, and release the lock, without waiting for
                    // the network close.
                    Task.Run(async () =>
                    {
                        await closingClient.CloseAsync();
                    });
                }

                // Stopped even when no client was open, so a second CloseDevice only stops the
                // timer again.
                _heartbeatTimer.Stop();
            }
        }

        /// <summary>
        /// Runs the wrapper's async lookup on the thread pool and waits on Result. Because the
        /// await runs there and not on the caller's synchronization context, a UI-thread caller
        /// doesn't block its own continuation. Any failure arrives wrapped in an
        /// AggregateException, is logged and becomes null.
        /// </summary>
        private DeviceClient GetDeviceClient()
        {
            try
            {
                return Task.Run(async () =>
                {
                    return await _azureIoTHubWrapper.GetDeviceClient(DeviceID);
                }).Result;
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
                Utility.DebugPrint(TAG, e.Message);
                return null;
            }
        }

        /// <summary>
        /// Snapshot of machine state returned by GetMachineInfoFunc. It is serialized whole as the
        /// GetMachineInfo reply, and the heartbeat sends five of its fields. The long time fields
        /// and SystemSwitch start at -1 rather than 0 and stay so in both outputs until the
        /// callback sets them.
        /// </summary>
        public class MachineInfo
        {
            #region public methods
            public MachineInfo()
            {
                DeviceId = string.Empty;
                ModelName = string.Empty;
                SerialNumber = string.Empty;
                MachineStatus = 0;
                JobInfoList = new List<MillingJobInfo>();
                ErrorInfo = new ErrorInformation();
                IsEnableBuffering = false;
                CameraStatus = 0;
                SpindleUnitWorkTimeSec = -1;
                SpindleUnitLifeTimeSec = -1;
                TotalWorkTimeSec = -1;
                ColletTighteningLifeTimeSec = -1;
                ConnectionPort = string.Empty;
                SystemSwitch = -1;
            }

            #endregion

            #region properities

            public string DeviceId { get; set; }
            public string ModelName { get; set; }
            public string SerialNumber { get; set; }
            public int MachineStatus { get; set; }
            public List<MillingJobInfo> JobInfoList { get; set; }
            public ErrorInformation ErrorInfo { get; set; }
            public bool IsEnableBuffering { get; set; }
            public int CameraStatus { get; set; }
            public long SpindleUnitWorkTimeSec { get; set; }
            public long SpindleUnitLifeTimeSec { get; set; }
            public long TotalWorkTimeSec { get; set; }
            public long ColletTighteningLifeTimeSec { get; set; }
            public string ConnectionPort { get; set; }
            public long SystemSwitch { get; set; }

            /// <summary>
            /// Nested under MachineInfo.ErrorInfo. ErrorMsg starts empty, while VideoFileName
            /// starts null and Json.NET writes it as null.
            /// </summary>
            public class ErrorInformation
            {
                #region public methods
                public ErrorInformation()
                {
                    ErrorMsg = "";
                }
                #endregion
                #region properities
                public UInt16 ErrorId { get; set; }
                public UInt16 ErrorParam { get; set; }
                public string ErrorMsg { get; set; }
                public string VideoFileName { get; set; }
                #endregion

            }
            #endregion
        }

        /// <summary>
        /// One entry of MachineInfo.JobInfoList. Every constructor parameter is optional, so new
        /// MillingJobInfo() gives zeros and an empty name.
        /// </summary>
        public class MillingJobInfo
        {
            #region public methods

            public MillingJobInfo(Int64 id = 0, int index = 0, string jobName = "", int jobStatus = 0, UInt32 totalSec = 0, UInt32 remainSec = 0)
            {
                Id = id;
                Index = index;
                JobName = jobName;
                JobStatus = jobStatus;
                TotalSec = totalSec;
                RemainingSec = remainSec;
            }

            #endregion

            #region properities
            public Int64 Id { get; set; }
            public int Index { get; set; }
            public string JobName { get; set; }
            public int JobStatus { get; set; }
            public UInt32 TotalSec { get; set; }
            public UInt32 RemainingSec { get; set; }

            #endregion
        }

        /// <summary>
        /// One gate per upload kind, each with a single slot, so two calls of the same kind run one
        /// after the other while different kinds may overlap.
        /// </summary>
        private SemaphoreSlim _semaphoreSlimVideo = new SemaphoreSlim(1, 1);
        private SemaphoreSlim _semaphoreDWINDEXLog = new SemaphoreSlim(1, 1);
        private SemaphoreSlim _semaphoreSlimImage = new SemaphoreSlim(1, 1);
        private SemaphoreSlim _semaphoreSlimMaintenanceLogFile = new SemaphoreSlim(1, 1);
        private SemaphoreSlim _semaphoreSlimVPanelErrorLogFile = new SemaphoreSlim(1, 1);
        private SemaphoreSlim _semaphoreSlimMachineInfoFile = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Each Set method here writes one reported property to the device twin and returns
        /// SetReportedPropertyAsync's result.
        /// </summary>
        public async Task<bool> SetLastColletMaintenanceTotalWorkTimeSecAsync(long totalWorkTime)
        {
            return await SetReportedPropertyAsync("LastColletMaintenanceTotalWorkTimeSec", totalWorkTime);
        }

        public async Task<bool> SetCoolantFilterLifeTimeSecAsync(UInt32 lifeTimeSec)
        {
            return await SetReportedPropertyAsync("CoolantFilterLifeTimeSec", lifeTimeSec);
        }

        public async Task<bool> SetCoolantFilterWorkTimeSecAsync(UInt32 workTimeSec)
        {
            return await SetReportedPropertyAsync("CoolantFilterWorkTimeSec", workTimeSec);
        }

        public async Task<bool> SetCoolantMaintenanceIntervalSecAsync(UInt32 intervalSec)
        {
            return await SetReportedPropertyAsync("CoolantMaintenanceIntervalSec", intervalSec);
        }

        public async Task<bool> SetLastCoolantMaintenanceDateAsync(DateTime maintenanceDateUtc)
        {
            // "O" is the round-trip format. It keeps fractional seconds and ends in Z for a UTC
            // value; a Local value gets an offset and an Unspecified one gets none.
            string dateString = maintenanceDateUtc.ToString("O");
            return await SetReportedPropertyAsync("LastCoolantMaintenanceDateUtc", dateString);
        }

        public async Task<bool> SetLastCleaningTotalWorkTimeSecAsync(long workTimeSec)
        {
            return await SetReportedPropertyAsync("LastCleaningTotalWorkTimeSec", workTimeSec);
        }

        /// <summary>
        /// Sends a one-entry TwinCollection, so only that property changes in the reported section.
        /// Returns false for an empty name or on any failure, including a closed device whose
        /// client field is null.
        /// </summary>
        private async Task<bool> SetReportedPropertyAsync(string propertyName, object content)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return false;
            }
            try
            {
                TwinCollection reportedProperties = new TwinCollection();
                reportedProperties[propertyName] = content;
                await _iotDeviceClient.UpdateReportedPropertiesAsync(reportedProperties);
            }
            catch (Exception e)
            {
                JalreTra.Utilities.Utility.DebugPrint(TAG, e.Message);
                ApplicationInsightsTelemetry.TrackException(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the DevName tag through the hub's registry with the service connection string, so
        /// it works for any device ID and without an open device client. A missing twin, a missing
        /// tag or any exception gives an empty string.
        /// </summary>
        public async Task<string> GetDeviceNameAsync(string deviceId)
        {
            try
            {
                var registryManager = RegistryManager.CreateFromConnectionString(IoTHubWrapper.IoTHubConnString);
                var twin = await registryManager.GetTwinAsync(deviceId);
                if (twin == null)
                {
                    return string.Empty;
                }
                if (!twin.Tags.Contains("DevName"))
                {
                    return string.Empty;
                }
                // Tag values come back as dynamic JSON values; assigning one to a string does the
                // conversion.
                dynamic devName = twin.Tags["DevName"];
                string s = devName;
                return s;
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
                return string.Empty;
            }
        }
        public async Task<bool> UpdateDeviceNameAsync(string deviceId, string deviceName)
        {
            // Only deviceId must be non-empty; an empty deviceName passes and only null is
            // rejected.
            if (string.IsNullOrEmpty(deviceId))
            {
                return false;
            }
            if (deviceName == null)
            {
                return false;
            }

            try
            {
                var registryManager = RegistryManager.CreateFromConnectionString(IoTHubWrapper.IoTHubConnString);

                var twin = await registryManager.GetTwinAsync(deviceId);
                if (twin == null)
                {
                    return false;
                }

                var tagValueObj = new
                {
                    DevName = deviceName
                };
                // Builds a patch such as {"tags":{"DevName":"Mill A"}}, which touches only the
                // DevName tag.
                string tag = JsonConvert.SerializeObject(new { tags = tagValueObj });
                // Passing the ETag read above makes the update conditional. If the twin changed in
                // between, the service rejects the update and the catch returns false.
                var updateTwin = await registryManager.UpdateTwinAsync(deviceId, tag, twin.ETag);
                string newDevName = string.Empty;
                if (updateTwin?.Tags != null)
                {
                    if (updateTwin.Tags.Contains("DevName"))
                    {
                        dynamic devName = updateTwin.Tags["DevName"];
                        newDevName = devName;
                    }
                }
                // Success is judged from the twin the service returned, not from the call
                // completing.
                return deviceName == newDevName;
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
                return false;
            }
        }

        /// <summary>
        /// Reads the first line of LastUploadDateTime.txt in dirPath. A missing file or text that
        /// won't parse gives default(DateTime), the earliest value, so every file then counts as
        /// new.
        /// </summary>
        private DateTime GetLastUploadDateTime(string dirPath)
        {
            string lastUploadTimeStr = "";
            string lastUploadDateTimeFilePath = Path.Combine(dirPath, "LastUploadDateTime.txt");
            if (File.Exists(lastUploadDateTimeFilePath))
            {
                // ReadWrite sharing lets the stamp be read while another handle has it open for
                // writing.
                using (var srcStream = new FileStream(lastUploadDateTimeFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = new StreamReader(srcStream))
                {
                    lastUploadTimeStr = reader.ReadLine();
                }
            }

            DateTime lastUploadDateTime;
            if (DateTime.TryParse(lastUploadTimeStr, out lastUploadDateTime))
            {
                return lastUploadDateTime;
            }
            return new DateTime();
        }

        /// <summary>
        /// Overwrites the stamp file. ToString here and TryParse in GetLastUploadDateTime both use
        /// the current culture, so reading the stamp back needs the same culture.
        /// </summary>
        private void UpdateLastUploadDateTime(string targetDirPath, DateTime lastUploadDateTime)
        {
            using (var stream = new FileStream(Path.Combine(targetDirPath, "LastUploadDateTime.txt"), FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            using (var writer = new StreamWriter(stream))
            {
                writer.Write(lastUploadDateTime.ToString());
            }
        }

        public async Task<string> UploadErrorVideo(string filePath)
        {
            await _semaphoreSlimVideo.WaitAsync();

            string accessUrl = string.Empty;
            try
            {
                // Opening the file first makes a missing or unreadable file throw into the catch
                // before any upload. The stream is closed at once, since the wrapper is given the
                // path, not the stream.
                using (var sourceData = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    sourceData.Close();
                    sourceData.Dispose();

                    string blobName = Path.Combine(DeviceID, "ErrorVideo", Path.GetFileName(filePath));
                    string contentType = "video/mp4";

                    // The URL grants read access only. It is valid from five minutes in the past,
                    // so a service clock slightly behind this PC still accepts it, until seven
                    // days from now.
                    var adHocPolicy = new SharedAccessBlobPolicy()
                    {
                        SharedAccessStartTime = DateTimeOffset.UtcNow.AddMinutes(-5),
                        // 1週間後まで有効
                        SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddDays(7),

                        // 許可する許可
                        Permissions = SharedAccessBlobPermissions.Read,
                    };

                    accessUrl = await StorageAccountWrapper.UploadFileAsync(VPANEL_LOG_FILE_CONTAINER_NAME, filePath, blobName, contentType, adHocPolicy);
                    Utility.DebugPrint(TAG, accessUrl);
                }
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
                Utility.DebugPrint(TAG, e.StackTrace);
                // The finally block still runs before this return and releases the semaphore.
                return accessUrl;
            }
            finally
            {
                Utility.DebugPrint(TAG, accessUrl);
                _semaphoreSlimVideo.Release();
                
            }

            return accessUrl;
        }

        /// <summary>
        /// Uploads files from &lt;LogDirectoryDWINDEX&gt;/&lt;model&gt;/&lt;serial&gt; written at
        /// or after the last stamp. .json files go to the user container under the company ID, .log
        /// files go to the device container, and other extensions are skipped.
        /// </summary>
        public async Task<bool> UploadDwindexLogFilesAsync()
        {
            var companyId = CyneviaAccountManager.CompanyId;
            // Without a company ID the method returns false before touching any files.
            if (string.IsNullOrEmpty(companyId))
            {
                return false;
            }
            var logDirPath = Properties.Settings.Default.LogDirectoryDWINDEX;
            var machineLogPath = Path.Combine(logDirPath, _modelName, _serialNumber);
            if (!Directory.Exists(machineLogPath))
            {
                return false;
            }

            // The gate is taken only after the early checks, so those early returns never need to
            // release it.
            await _semaphoreDWINDEXLog.WaitAsync();

            // Captured before the scan. A file written while uploads run has a later time than the
            // stamp saved below, so it is sent again on the next call.
            var currentDateTime = DateTime.Now;
            var isUploaded = false;
            try
            {
                var lastUploadDateTime = GetLastUploadDateTime(machineLogPath);
                // Only the top level is listed; subfolders such as the maintenance and error-log
                // folders are not scanned here.
                var logPaths = Directory.GetFiles(machineLogPath);
                foreach (var logPath in logPaths)
                {
                    var modifiedLogDateTime = File.GetLastWriteTime(logPath);

                    // A last write equal to the stamp also qualifies: for stamp T and write time
                    // T, CompareTo gives 0 and the file is uploaded.
                    if (lastUploadDateTime.CompareTo(modifiedLogDateTime) <= 0)
                    {
                        string contentType;
                        string blobName;
                        if (Path.GetExtension(logPath) == ".json")
                        {
                            var fileName = Path.GetFileName(logPath);

                            blobName = Path.Combine(companyId, DeviceID, DWINDEX_LOG_FOLDER_NAME, fileName);
                            contentType = "text/plain";
                            await StorageAccountWrapper.UploadFileAsync(USER_LOG_FILE_CONTAINER_NAME, logPath, blobName, contentType);
                            isUploaded = true;
                        }
                        else if (Path.GetExtension(logPath) == ".log")
                        {
                            var fileName = Path.GetFileName(logPath);

                            // .log blobs go under DeviceID without the company ID.
                            blobName = Path.Combine(DeviceID, DWINDEX_LOG_FOLDER_NAME, fileName);
                            contentType = "text/plain";
                            await StorageAccountWrapper.UploadFileAsync(VPANEL_LOG_FILE_CONTAINER_NAME, logPath, blobName, contentType);
                            isUploaded = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
                Utility.DebugPrint(TAG, e.Message);
                return false;
            }
            finally
            {
                // Runs in finally, so the stamp advances whenever at least one file was uploaded,
                // even when a later upload threw and the method returns false.
                if (isUploaded)
                {
                    UpdateLastUploadDateTime(machineLogPath, currentDateTime);
                }
                _semaphoreDWINDEXLog.Release();
            }
            return true;
        }


        /// <summary>
        /// Every call uses the same blob name, DeviceID/MillingImage.jpg, so each upload targets
        /// the previous image's blob. Returns the read-only URL, or an empty string on failure.
        /// </summary>
        public async Task<string> UploadMillingImageAsync(string srcFilePath)
        {
            await _semaphoreSlimImage.WaitAsync();

            string accessUrl = string.Empty;
            try
            {
                // uploadする
                string blobName = Path.Combine(DeviceID, "MillingImage.jpg");
                string contentType = "image/jpg";

                var adHocPolicy = new SharedAccessBlobPolicy()
                {
                    SharedAccessStartTime = DateTimeOffset.UtcNow.AddMinutes(-5),
                    // 1週間後まで有効
                    SharedAccessExpiryTime = DateTimeOffset.UtcNow.AddDays(7),

                    // 許可する許可
                    Permissions = SharedAccessBlobPermissions.Read,
                };

                accessUrl = await StorageAccountWrapper.UploadFileAsync(VPANEL_LOG_FILE_CONTAINER_NAME, srcFilePath, blobName, contentType, adHocPolicy);
                Utility.DebugPrint(TAG, accessUrl);
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
                Utility.DebugPrint(TAG, e.StackTrace);
                return accessUrl;
            }
            finally
            {
                Utility.DebugPrint(TAG, accessUrl);
                _semaphoreSlimImage.Release();

            }

            return accessUrl;
        }

        /// <summary>
        /// Sends only the newest .txt by creation time from the maintenance subfolder. A missing
        /// folder or no .txt file returns false, unlike UploadVPanelErrorFile.
        /// </summary>
        public async Task<bool> UploadMaintenanceFile()
        {
            // The gate is taken before the path is built and released in finally, which also
            // covers the early returns inside the try.
            await _semaphoreSlimMaintenanceLogFile.WaitAsync();
            var dmsMainteanceLogDirPath = Path.Combine(Properties.Settings.Default.LogDirectoryDWINDEX, _modelName, _serialNumber, VPANEL_MAINTENANCE_LOGS_FOLDER_NAME);
            try
            {
                if (!Directory.Exists(dmsMainteanceLogDirPath))
                {
                    return false;
                }

                var dmsMainteanceLogFileList = new DirectoryInfo(dmsMainteanceLogDirPath).GetFiles("*.txt", SearchOption.TopDirectoryOnly);
                if (dmsMainteanceLogFileList.Any() == false)
                {
                    return false;
                }
                // Example: if a.txt was created before b.txt, descending order puts b.txt first
                // and only b.txt is uploaded.
                var fileName = dmsMainteanceLogFileList.OrderByDescending(log => log.CreationTimeUtc).FirstOrDefault().Name;
                var filePath = Path.Combine(dmsMainteanceLogDirPath, fileName);
                var blobName = Path.Combine(DeviceID, VPANEL_MAINTENANCE_LOGS_FOLDER_NAME, fileName);
                // If the file is gone by now, nothing is sent and the method still returns true.
                if (File.Exists(filePath))
                {
                    var contentType = "text/plain";
                    await StorageAccountWrapper.UploadFileAsync(VPANEL_LOG_FILE_CONTAINER_NAME, filePath, blobName, contentType);
                }
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
                Utility.DebugPrint(TAG, e.Message);
                return false;
            }
            finally
            {
                _semaphoreSlimMaintenanceLogFile.Release();
            }

            return true;
        }

        /// <summary>
        /// Same steps as UploadMaintenanceFile but for the newest .csv in the error-log subfolder.
        /// Here a missing folder or an empty listing counts as success and returns true.
        /// </summary>
        public async Task<bool> UploadVPanelErrorFile()
        {
            await _semaphoreSlimVPanelErrorLogFile.WaitAsync();
            var vpanelErrorLogDirPath = Path.Combine(Properties.Settings.Default.LogDirectoryDWINDEX, _modelName, _serialNumber, VPANEL_ERROR_LOGS_FOLDER_NAME);
            try
            {
                if (!Directory.Exists(vpanelErrorLogDirPath))
                {
                    return true;
                }

                var vpanelErrorLogFileList = new DirectoryInfo(vpanelErrorLogDirPath).GetFiles("*.csv", SearchOption.TopDirectoryOnly);
                if (vpanelErrorLogFileList.Any() == false)
                {
                    return true;
                }

                var fileName = vpanelErrorLogFileList.OrderByDescending(log => log.CreationTimeUtc).FirstOrDefault().Name;
                var filePath = Path.Combine(vpanelErrorLogDirPath, fileName);
                var blobName = Path.Combine(DeviceID, VPANEL_ERROR_LOGS_FOLDER_NAME, fileName);
                if (File.Exists(filePath))
                {
                    var contentType = "text/csv";
                    await StorageAccountWrapper.UploadFileAsync(VPANEL_LOG_FILE_CONTAINER_NAME, filePath, blobName, contentType);
                }
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
                Utility.DebugPrint(TAG, e.Message);
                return false;
            }
            finally
            {
                _semaphoreSlimVPanelErrorLogFile.Release();
            }

            return true;
        }

        /// <summary>
        /// Uploads the current year's subfolder of dmsDirectoryPath, which may first pull in older
        /// years; the gate covers the whole recursive run.
        /// </summary>
        public async Task<bool> UploadMachineInfo(string dmsDirectoryPath)
        {
            await _semaphoreSlimMachineInfoFile.WaitAsync();
            var isUploaded = await UploadYearMachineInfo(dmsDirectoryPath, DateTime.Today.Year);
            // No finally here. This release is reached because UploadYearMachineInfo returns
            // false, not throwing, for failures inside its try block.
            _semaphoreSlimMachineInfoFile.Release();

            return isUploaded;
        }

        /// <summary>
        /// Uploads .csv and .txt files from &lt;dmsDirectoryPath&gt;/&lt;year&gt; changed since
        /// that folder's stamp to DeviceID/MachineInfo/&lt;year&gt;/. Returns false only when the
        /// folder is missing or an exception occurs, and true even when nothing was new.
        /// </summary>
        private async Task<bool> UploadYearMachineInfo(string dmsDirectoryPath, int year)
        {
            var machineInfoDirPath = Path.Combine(dmsDirectoryPath, year.ToString());
            if (Directory.Exists(machineInfoDirPath) == false)
            {
                return false;
            }

            var currentDateTime = DateTime.Now;
            var isUploaded = false;
            try
            {
                var lastUploadDateTime = GetLastUploadDateTime(machineInfoDirPath);
                // With no readable stamp, the previous year is flushed first. Trace for year Y: Y
                // has no stamp, so the recursive call uploads Y-1, which may itself reach Y-2.
                // When that call returns true, the Y-1 folder is deleted. Recursion stops at the
                // first missing year folder, which returns false.
                if (lastUploadDateTime.Equals(new DateTime()))
                {
                    var lastYear = year - 1;
                    if (await UploadYearMachineInfo(dmsDirectoryPath, lastYear))
                    {
                        // Recursive delete (true) removes every file and subfolder, including the
                        // stamp just written there.
                        Directory.Delete(Path.Combine(dmsDirectoryPath, lastYear.ToString()), true);
                    }
                }

                var machineInfoPaths = Directory.GetFiles(machineInfoDirPath);
                foreach (var machineInfoPath in machineInfoPaths)
                {
                    var extension = Path.GetExtension(machineInfoPath);
                    // The stamp file LastUploadDateTime.txt sits in this folder and ends in .txt,
                    // so it matches this filter too.
                    if (extension == ".csv" || extension == ".txt")
                    {
                        var modifiedMachineInfoDateTime = File.GetLastWriteTime(machineInfoPath);

                        if (lastUploadDateTime.CompareTo(modifiedMachineInfoDateTime) <= 0)
                        {
                            var fileName = Path.GetFileName(machineInfoPath);
                            var blobName = Path.Combine(DeviceID, MACHINEINFO_LOG_FOLDER_NAME, year.ToString(), fileName);
                            string contentType = "text/plain";
                            // .csv files are sent as text/csv; .txt files keep text/plain.
                            if (extension == ".csv")
                            {
                                contentType = "text/csv";
                            }
                            await StorageAccountWrapper.UploadFileAsync(VPANEL_LOG_FILE_CONTAINER_NAME, machineInfoPath, blobName, contentType);
                            isUploaded = true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
                Utility.DebugPrint(TAG, e.Message);
                return false;
            }
            finally
            {
                if (isUploaded)
                {
                    // Runs in finally, so the stamp is written whenever any file went up, even if
                    // a later upload threw.
                    UpdateLastUploadDateTime(machineInfoDirPath, currentDateTime);
                }
            }

            return true;
        }

        /// <summary>
        /// Sends applog.txt, errorlog.txt and systemreport.txt from supportFilesDir as the flags
        /// select. A requested file that is absent is skipped without failing.
        /// </summary>
        public async Task<bool> UploadSupportFiles(string supportFilesDir, SupportFileType uploadFileType)
        {
            try
            {
                // With NONE the directory is not checked, and the method returns true having sent
                // nothing.
                if (uploadFileType > SupportFileType.NONE && Directory.Exists(supportFilesDir) == false)
                {
                    return false;
                }

                // コントロールAPIのログをアップロードする
                string filePath = "";
                string blobName;
                string contentType = "";
                if (uploadFileType.HasFlag(SupportFileType.APP_LOG))
                {
                    filePath = Path.Combine(supportFilesDir, "applog.txt");
                    // The blob uses the UUID name (applog_<uuid>.txt), not the local file name.
                    blobName = Path.Combine(DeviceID, CONTROL_API_LOG_FOLDER_NAME, _uploadApplogFileName);
                    if (File.Exists(filePath))
                    {
                        contentType = "text/plain";
                        await StorageAccountWrapper.UploadFileAsync(VPANEL_LOG_FILE_CONTAINER_NAME, filePath, blobName, contentType);
                    }
                }
                if (uploadFileType.HasFlag(SupportFileType.ERROR_LOG))
                {
                    filePath = Path.Combine(supportFilesDir, "errorlog.txt");
                    blobName = Path.Combine(DeviceID, CONTROL_API_LOG_FOLDER_NAME, _uploadErrorlogFileName);
                    if (File.Exists(filePath))
                    {
                        contentType = "text/plain";
                        await StorageAccountWrapper.UploadFileAsync(VPANEL_LOG_FILE_CONTAINER_NAME, filePath, blobName, contentType);
                    }
                }
                if (uploadFileType.HasFlag(SupportFileType.SYSTEM_REPORT))
                {
                    filePath = Path.Combine(supportFilesDir, "systemreport.txt");
                    // The system report goes under MachineInfo with a fixed name, so each upload
                    // for this DeviceID targets the same blob.
                    blobName = Path.Combine(DeviceID, MACHINEINFO_LOG_FOLDER_NAME, "systemreport.txt");
                    if (File.Exists(filePath))
                    {
                        contentType = "text/plain";
                        await StorageAccountWrapper.UploadFileAsync(VPANEL_LOG_FILE_CONTAINER_NAME, filePath, blobName, contentType);
                    }
                }
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
                Utility.DebugPrint(TAG, e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The caller picks the blob's file name. A missing source file is skipped and the method
        /// still returns true.
        /// </summary>
        public async Task<bool> UploadErrorMillingFile(string srcFilePath, string uploadFileName)
        {
            try
            {
                string contentType = "text/plain";
                var blobName = Path.Combine(DeviceID, ERROR_MILLING_FILES_FOLDER_NAME, uploadFileName);
                if (File.Exists(srcFilePath))
                {
                    await StorageAccountWrapper.UploadFileAsync(VPANEL_LOG_FILE_CONTAINER_NAME, srcFilePath, blobName, contentType);
                }
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
                Utility.DebugPrint(TAG, e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Like UploadErrorMillingFile but under CorrectionLogs; failures go only to telemetry and
        /// are not printed.
        /// </summary>
        public async Task<bool> UploadCorrectionLogAsync(string srcFilePath, string uploadFileName)
        {
            try
            {
                string contentType = "text/plain";
                var blobName = Path.Combine(DeviceID, CORRECTION_LOG_FOLDER_NAME, uploadFileName);
                if (File.Exists(srcFilePath))
                {
                    await StorageAccountWrapper.UploadFileAsync(VPANEL_LOG_FILE_CONTAINER_NAME, srcFilePath, blobName, contentType);
                }
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Keeps the source file's own name and uploads it as CSV into the same CorrectionLogs
        /// folder; a missing file returns true.
        /// </summary>
        public async Task<bool> UploadManualCorrectionLogAsync(string srcFilePath)
        {
            try
            {
                if (File.Exists(srcFilePath))
                {
                    string fileName = Path.GetFileName(srcFilePath);
                    var blobName = Path.Combine(DeviceID, CORRECTION_LOG_FOLDER_NAME, fileName);
                    string contentType = "text/csv";

                    await StorageAccountWrapper.UploadFileAsync(VPANEL_LOG_FILE_CONTAINER_NAME, srcFilePath, blobName, contentType);
                }
            }
            catch (Exception e)
            {
                ApplicationInsightsTelemetry.TrackException(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The awaited method catches every exception itself, so nothing escapes this async void
        /// handler onto the dispatcher.
        /// </summary>
        private async void HeartbeatDispatcher_Tick(object sender, EventArgs e) => await UpdateMachineStateReportedPropertiesAsync();

        /// <summary>
        /// Reports the machine's state properties to the device twin, as the heartbeat does.
        /// </summary>
        public async Task UpdateMachineStateReportedPropertiesAsync()
        {
            // Without a callback there is nothing to report, so no twin update is sent.
            if (GetMachineInfoFunc == null)
            {
                return;
            }
            try
            {
                // Only five MachineInfo fields are reported. A fresh MachineInfo would send
                // MachineStatus 0, CameraStatus 0, SpindleUnitWorkTimeSec -1, TotalWorkTimeSec -1
                // and an empty ConnectionPort.
                var machineInfo = GetMachineInfoFunc();

                string machineStatusName = "MachineStatus";
                string cameraStatusName = "CameraStatus";
                string spindleUnitWorkTimeSecName = "SpindleUnitWorkTimeSec";
                string totalWorkTimeSecName = "TotalWorkTimeSec";
                string connectionPortName = "ConnectionPort";
                // Update reported properties
                TwinCollection reportedProperties = new TwinCollection();
                reportedProperties[machineStatusName] = machineInfo.MachineStatus;
                reportedProperties[cameraStatusName] = machineInfo.CameraStatus;
                reportedProperties[spindleUnitWorkTimeSecName] = machineInfo.SpindleUnitWorkTimeSec;
                reportedProperties[totalWorkTimeSecName] = machineInfo.TotalWorkTimeSec;
                reportedProperties[connectionPortName] = machineInfo.ConnectionPort;
                // When the device is closed the field is null; the resulting exception is caught
                // and logged below.
                await _iotDeviceClient.UpdateReportedPropertiesAsync(reportedProperties);
            }
            catch (Exception ex)
            {
                Utility.DebugPrint(TAG, ex.Message);
                ApplicationInsightsTelemetry.TrackException(ex);
            }
        }

        /// <summary>
        /// Tries OpenDevice up to 30 times, since retryCount++ &lt; 30 tests 0 through 29 before
        /// incrementing. After each false result it sleeps one minute, so giving up takes about 30
        /// minutes. An exception skips the sleep and retries at once. IsNetworkConnectionDisabled
        /// is set only when every attempt failed.
        /// </summary>
        private static void tryToReopenDevliceClient(DwxIoTHubDevice dwxIotHubDevice)
        {
            int retryCount = 0;
            while (retryCount++ < 30)
            {
                try
                {
                    if (dwxIotHubDevice.OpenDevice())
                    {
                        return;
                    }

                    Utility.DebugPrint(TAG, "Try To Reopen");
                    // Blocks the thread-pool thread given by ConnectionStatusChanged's Task.Run
                    // for the full minute.
                    Thread.Sleep(1000 * 60 * 1);
                }
                catch (Exception exception)
                {
                    ApplicationInsightsTelemetry.TrackException(exception);
                    Utility.DebugPrint(TAG, exception.Message);
                }
            }

            dwxIotHubDevice.IsNetworkConnectionDisabled = true;
        }

        /// <summary>
        /// Called by the SDK on each connection change; only Disabled leads to action. The device
        /// is closed, and reopening runs on the thread pool so this callback returns without
        /// waiting for the retries.
        /// </summary>
        private void ConnectionStatusChanged(ConnectionStatus status, ConnectionStatusChangeReason reason)
        {
            // if device that was deleted using Device Explorer for IoT Hub, ConnectionStatus is Disabled.
            if (status == ConnectionStatus.Disabled)
            {
                CloseDevice();
                Task.Run(() =>
                {
                    tryToReopenDevliceClient(this);
                });
            }
            Utility.DebugPrint(TAG, "status : " + status.ToString() + ", reason : " + reason.ToString());
        }

        /// <summary>
        /// Binds eight direct-method names to their handlers and blocks until done. A null client
        /// returns true with nothing bound. An exception returns false, and handlers bound before
        /// it stay bound.
        /// </summary>
        public bool RegisterIoTHubCallback()
        {
            if (_iotDeviceClient == null)
            {
                return true;
            }

            // Same pattern as GetDeviceClient: the awaits run on the thread pool while the caller
            // waits on Result.
            return Task.Run(async () =>
            {
                try
                {
                    await _iotDeviceClient.SetMethodHandlerAsync("DownloadFile", DownloadFileDMethodHandler, null);
                    await _iotDeviceClient.SetMethodHandlerAsync("GetMachineInfo", GetMachineInfoDMethodHandler, null);
                    await _iotDeviceClient.SetMethodHandlerAsync("GetSystemReport", GetSystemReportDMethodHandler, null);
                    await _iotDeviceClient.SetMethodHandlerAsync("GetMillingImage", GetMillingImageDMethodHandler, null);
                    await _iotDeviceClient.SetMethodHandlerAsync("JobSkip", JobSkipDMethodHandler, null);
                    await _iotDeviceClient.SetMethodHandlerAsync("UploadMachineInfoFiles", UploadMachineInfoFilesDMethodHandler, null);
                    await _iotDeviceClient.SetMethodHandlerAsync("GetOverrideSetting", GetOverrideSettingDMethodHandler, null);
                    await _iotDeviceClient.SetMethodHandlerAsync("ResetOverrideSetting", ResetOverrideSettingDMethodHandler, null);
                    return true;
                }
                catch (Exception exception)
                {
                    ApplicationInsightsTelemetry.TrackException(exception);
                    Utility.DebugPrint(TAG, exception.Message);
                    return false;
                }
            }).Result;
        }

        /// <summary>
        /// Passing null as the handler removes each method binding.
        /// </summary>
        public bool UnRegisterIoTHubCallback()
        {
            if (_iotDeviceClient == null)
            {
                return true;
            }

            // The result is discarded, but Result still waits. That matters because the lambda
            // reads _iotDeviceClient, which CloseDevice clears right after this returns. The
            // method returns true in every case, including a failure inside the lambda.
            _ = Task.Run(async () =>
            {
                try
                {
                    await _iotDeviceClient.SetMethodHandlerAsync("DownloadFile", null, null);
                    await _iotDeviceClient.SetMethodHandlerAsync("GetMachineInfo", null, null);
                    await _iotDeviceClient.SetMethodHandlerAsync("GetSystemReport", null, null);
                    await _iotDeviceClient.SetMethodHandlerAsync("GetMillingImage", null, null);
                    await _iotDeviceClient.SetMethodHandlerAsync("JobSkip", null, null);
                    await _iotDeviceClient.SetMethodHandlerAsync("UploadMachineInfoFiles", null, null);
                    await _iotDeviceClient.SetMethodHandlerAsync("GetOverrideSetting", null, null);
                    await _iotDeviceClient.SetMethodHandlerAsync("ResetOverrideSetting", null, null);
                    return true;
                }
                catch (Exception exception)
                {
                    ApplicationInsightsTelemetry.TrackException(exception);
                    Utility.DebugPrint(TAG, exception.Message);
                    return false;
                }
            }).Result;

            return true;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Wraps the UTF-8 bytes of the JSON with the numeric status that the direct method's
        /// caller receives.
        /// </summary>
        private static MethodResponse CreateResponse(string responseJson, HttpStatusCode statusCode)
        {
            return new MethodResponse(Encoding.UTF8.GetBytes(responseJson), (int)statusCode);
        }

        /// <summary>
        /// Empty body with 204 (NoContent), the reply used when a needed callback is not set.
        /// </summary>
        private static MethodResponse CreateFailedResponse()
        {
            return CreateResponse(string.Empty, HttpStatusCode.NoContent);
        }

        /// <summary>
        /// Status 200 with the given JSON as body.
        /// </summary>
        private static MethodResponse CreateSucceedResponse(string responseJson)
        {
            return CreateResponse(responseJson, HttpStatusCode.OK);
        }

        /// <summary>
        /// Reads "url" from the request JSON and checks it with FileDownloader.CheckUrl. If that
        /// gives OK, a download into the user's Downloads folder starts without being awaited. The
        /// method-level status is 200 in every case; the outcome is in the payload's httpStatus,
        /// which Json.NET writes as a number such as 200 or 400.
        /// </summary>
        public Task<MethodResponse> DownloadFileDMethodHandler(MethodRequest methodRequest, object userContext)
        {
            Utility.DebugPrint(TAG, "DownloadFile Direct Method Handler is called!!!!");

            string downloadUrl = "";
            dynamic methodResponse = new System.Dynamic.ExpandoObject();

            try
            {
                dynamic methodRequestJson = Newtonsoft.Json.Linq.JObject.Parse(methodRequest.DataAsJson);
                // An absent "url" leaves downloadUrl empty, and that empty value is still passed
                // to CheckUrl.
                if (methodRequestJson.ContainsKey("url"))
                {
                    downloadUrl = methodRequestJson["url"];
                }

                FileDownloader downloader = new FileDownloader();

                // The assignment both records CheckUrl's status in the payload and supplies the
                // value compared with OK.
                if ((methodResponse.httpStatus = downloader.CheckUrl(downloadUrl)) == HttpStatusCode.OK)
                {
                    string savedDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads");
                    // Not awaited, so the reply is sent while the download may still run, and its
                    // result is not reported.
                    downloader.DownloadFileAsync(downloadUrl, savedDir);
                    methodResponse.requestPayload = Encoding.UTF8.GetString(methodRequest.Data);
                    methodResponse.url = downloadUrl;
                    methodResponse.downloadDir = savedDir;
                }
                else
                {
                    methodResponse.requestPayload = Encoding.UTF8.GetString(methodRequest.Data);
                    methodResponse.url = downloadUrl;
                    methodResponse.errorMessage = "The given URL is invalid.";
                }
            }
            catch (JsonReaderException jsonReader)
            {
                // Malformed request JSON is answered with httpStatus 400, and the raw payload is
                // echoed back.
                ApplicationInsightsTelemetry.TrackException(jsonReader);
                Utility.DebugPrint(TAG, jsonReader.StackTrace);
                methodResponse.requestPayload = Encoding.UTF8.GetString(methodRequest.Data);
                methodResponse.errorMessage = "Failed to parse request payload.";
                methodResponse.httpStatus = HttpStatusCode.BadRequest;
            }
            catch (Exception exception)
            {
                ApplicationInsightsTelemetry.TrackException(exception);
                Utility.DebugPrint(TAG, exception.StackTrace);
                methodResponse.requestPayload = Encoding.UTF8.GetString(methodRequest.Data);
                methodResponse.errorMessage = exception.Message;
                methodResponse.httpStatus = HttpStatusCode.BadRequest;
            }

            // The ExpandoObject serializes to one property per assigned member, such as
            // {"httpStatus":200,"requestPayload":"...","url":"...","downloadDir":"..."}.
            var responseJson = JsonConvert.SerializeObject(methodResponse);
            return Task.FromResult<MethodResponse>(CreateSucceedResponse(responseJson));
        }

        public Task<MethodResponse> GetMachineInfoDMethodHandler(MethodRequest methodRequest, object userContext)
        {
            if (GetMachineInfoFunc == null)
            {
                return Task.FromResult(CreateFailedResponse());
            }

            Utility.DebugPrint(TAG, "GetMachineInfo Direct Method Handler is called!!!!");
            // Serializes the whole MachineInfo, with the job list and error details as nested
            // objects.
            var responseJson = JsonConvert.SerializeObject(GetMachineInfoFunc());
            return Task.FromResult(CreateSucceedResponse(responseJson));
        }

        public Task<MethodResponse> GetSystemReportDMethodHandler(MethodRequest methodRequest, object userContext)
        {
            if (GetSystemReportFunc == null)
            {
                return Task.FromResult(CreateFailedResponse());
            }

            Utility.DebugPrint(TAG, "GetSystemReport Direct Method Handler is called!!!!");
            // The callback's string is returned under systemReportPath, as
            // {"systemReportPath":"..."}.
            var responseJson = JsonConvert.SerializeObject(new { systemReportPath = GetSystemReportFunc() });
            return Task.FromResult(CreateSucceedResponse(responseJson));
        }

        public async Task<MethodResponse> GetMillingImageDMethodHandler(MethodRequest methodRequest, object userContext)
        {
            if (GetMillingImageFunc == null)
            {
                return CreateFailedResponse();
            }

            Utility.DebugPrint(TAG, "GetMillingImage Direct Method Handler is called!!!!");
            // The only handler that awaits its callback, so the reply waits for the image callback
            // to finish.
            var responseJson = JsonConvert.SerializeObject(new { millingImagePath = await GetMillingImageFunc() });
            return CreateSucceedResponse(responseJson);
        }

        public Task<MethodResponse> JobSkipDMethodHandler(MethodRequest methodRequest, object userContext)
        {
            if (JobSkipFunc == null)
            {
                return Task.FromResult(CreateFailedResponse());
            }

            Utility.DebugPrint(TAG, "JobSkip Direct Method Handler is called!!!!");
            // Invoke runs the callback on the WPF UI thread and waits for it. Its bool result is
            // dropped, and the reply carries the same fixed text either way.
            Application.Current.Dispatcher.Invoke(() =>
            {
                JobSkipFunc();
            });
            var responseJson = JsonConvert.SerializeObject(new { Results = "'JobSkip'" });
            return Task.FromResult(CreateSucceedResponse(responseJson));
        }

        /// <summary>
        /// Needs both upload callbacks. Starts four uploads, then blocks until each ends and
        /// reports the four booleans.
        /// </summary>
        public Task<MethodResponse> UploadMachineInfoFilesDMethodHandler(MethodRequest methodRequest, object userContext)
        {
            if (UploadAllSupportFilesFunc == null || UploadDmsFileFunc == null)
            {
                return Task.FromResult(CreateFailedResponse());
            }

            Utility.DebugPrint(TAG, "UploadMachineInfoFiles Direct Method Handler is called!!!!");
            // Each callback runs on the current thread until it returns its task, while the two
            // local uploads go to the thread pool. All four start before any Result is read, so
            // they can overlap.
            var isUploadedSupportFiles = UploadAllSupportFilesFunc();
            var isUploadedVpanelErrorFiles = Task.Run(async () => { return await UploadVPanelErrorFile(); });
            var isUploadedVPanelMaintenanceFiles = Task.Run(async () => { return await UploadMaintenanceFile(); });
            var isUploadedDmsFiles = UploadDmsFileFunc();

            

            // Each Result blocks until that upload ends. The reply looks like
            // {"UploadAllSupportFilesFunc":true,"UploadVPanelErrorFiles":true,"UploadVPanelMaintenanceFiles":false,"UploadDmsFiles":true}.
            var responseJson = JsonConvert.SerializeObject(new { UploadAllSupportFilesFunc = isUploadedSupportFiles.Result, UploadVPanelErrorFiles = isUploadedVpanelErrorFiles.Result, UploadVPanelMaintenanceFiles = isUploadedVPanelMaintenanceFiles.Result, UploadDmsFiles = isUploadedDmsFiles.Result });
            return Task.FromResult(CreateSucceedResponse(responseJson));
        }

        public Task<MethodResponse> GetOverrideSettingDMethodHandler(MethodRequest methodRequest, object userContext)
        {
            // Both callbacks must be set, or the empty 204 reply is sent.
            if (GetMoveOverrideSpeedFunc == null || GetSpindleOverrideSpeedFunc == null)
            {
                return Task.FromResult(CreateFailedResponse());
            }

            Utility.DebugPrint(TAG, "GetOverrideSetting Direct Method Handler is called!!!!");
            var moveOverrideSpeed = GetMoveOverrideSpeedFunc();
            var spindleOverrideSpeed = GetSpindleOverrideSpeedFunc();
            // Example: move 100 and spindle 80 give
            // {"MoveOverrideSpeed":100,"SpindleOverrideSpeed":80}.
            var responseJson = JsonConvert.SerializeObject(new { MoveOverrideSpeed = moveOverrideSpeed, SpindleOverrideSpeed = spindleOverrideSpeed });
            return Task.FromResult(CreateSucceedResponse(responseJson));
        }

        public Task<MethodResponse> ResetOverrideSettingDMethodHandler(MethodRequest methodRequest, object userContext)
        {
            if (ResetOverrideSettingFunc == null)
            {
                return Task.FromResult(CreateFailedResponse());
            }

            Utility.DebugPrint(TAG, "ResetOverrideSetting Direct Method Handler is called!!!!");
            // The callback's bool is returned as IsResetSuccess, such as {"IsResetSuccess":false};
            // the direct-method status is 200 either way.
            var isResetSuccess = ResetOverrideSettingFunc();
            var responseJson = JsonConvert.SerializeObject(new { IsResetSuccess = isResetSuccess });
            return Task.FromResult(CreateSucceedResponse(responseJson));
        }

        #endregion
    }
}
