/*
 * Records job and error events as JSON files, one directory per machine model and serial number
 * under the configured DWINDEX log folder. DwindexLogHelper keeps one EventJsonWriter per
 * directory. It swaps that writer for a new timestamped file when the current file grows past the
 * size limit or when the folder setting changes. Each EventJsonWriter write reads the whole file,
 * adds the event to the job or error list, and rewrites the whole file. Exceptions are caught and
 * reported to telemetry and debug output.
 */
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using VPDWX.Properties;

namespace VPDWX.Models
{
    public static class DwindexLogHelper
    {
        #region 定数プロパティ
        private const string DWINDEX_FOLDER_NAME = "DWINDEX";

        private const string DEFAULT_DATE_FORMAT_FOR_FILENAME = "yyyyMMddHHmmss";
        private const string LOG_VERSION_SUFFIX = "v3";

        //　DWINDEXディレクトリのパス
        private static readonly string _defaultLogDirectiory = Path.Combine
            (
                System.Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments),
                ApplicationAttribute.CompanyName,
                DWINDEX_FOLDER_NAME
            );

        // DWINDEXの追加機能ログファイル書き込みファイルの最大容量
        private const int MAX_JSON_FILE_SIZE = 10485760;
        #endregion

        #region メンバー
        /// <summary>
        /// Writers are keyed by their full directory path. CreateJsonFileWriter removes any
        /// existing writer for a directory before adding the new one, so at most one is kept per
        /// directory.
        /// </summary>
        private static List<EventJsonWriter> _jsonFileWriterList = new List<EventJsonWriter>();
        /// <summary>
        /// Last value of the LogDirectoryDWINDEX setting that GetJsonFileWriter saw. A different
        /// current value forces a new file.
        /// </summary>
        private static string _dwindexLogDirectory = string.Empty;
        private static string _jsonFilePath = string.Empty;
        #endregion

        #region インスタンスプロパティ
        public static string DefaultLogDirectory { get { return _defaultLogDirectiory; } }
        #endregion

        private static void CreateJsonFileWriter(string directoryPath)
        {

            // The file name is DWINDEX_ followed by the local time as yyyyMMddHHmmss, then
            // -v3.json, so each rollover starts a differently named file.
            string jsonFileTitle = DateTime.Now.ToString(DEFAULT_DATE_FORMAT_FOR_FILENAME);
            string jsonFileName = "DWINDEX_" + jsonFileTitle + "-" + LOG_VERSION_SUFFIX + ".json";

            _jsonFilePath = Path.Combine(directoryPath, jsonFileName);

            // The old writer is dropped, and its file stays on disk without being written again.
            var jsonFileWriter = _jsonFileWriterList.FirstOrDefault((writer) => writer.DirectoryPath == directoryPath);
            if (jsonFileWriter != null)
            {
                _jsonFileWriterList.Remove(jsonFileWriter);
            }

            _jsonFileWriterList.Add(new EventJsonWriter(jsonFileName, directoryPath));
        }

        /// <summary>
        /// DWINDEX追加機能新規ディレクトリを作成
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string AddDirectoryForMachine(string path, string model, string serialNumber)
        {
            // An empty configured path, or one containing invalid path characters, falls back to
            // the DWINDEX folder under the shared documents folder and company name.
            if (string.IsNullOrEmpty(path) || 0 <= path.IndexOfAny(Path.GetInvalidPathChars()))
            {
                path = DefaultLogDirectory;
            }

            // Model and serial number become subfolders. A null value makes Path.Combine throw,
            // and the callers' catch handles that.
            path = Path.Combine(path, model, serialNumber);

            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (Exception)
                {
                    // If the configured location cannot be created, the same subfolders are tried
                    // under the default folder. A failure there propagates to the caller's catch.
                    path = Path.Combine(DefaultLogDirectory, model, serialNumber);
                    Directory.CreateDirectory(path);
                }
            }

            return path;
        }

        public static void CreateJobJson(Job job, MachineInfo machineInfo)
        {

            if (job == null || machineInfo == null)
            {
                return;
            }

            // Only started jobs that have a name are logged.
            if (!job.IsStarted || String.IsNullOrEmpty(job.Name))
            {
                return;
            }

            try
            {
                GetJsonFileWriter(AddDirectoryForMachine(Settings.Default.LogDirectoryDWINDEX,
                    machineInfo.ModelName,
                    machineInfo.SerialNumber))
                        .WriteJobJson(job, machineInfo);
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
                Utility.DebugPrint("JobManager", "JobJsonCreationError : " + ex.Message);
            }
        }

        public static void CreateErrorJson(ErrorDetailInfo errorDetailInfo, MachineInfo machineInfo)
        {

            if (errorDetailInfo == null || machineInfo == null)
            {
                return;
            }
            try
            {
                GetJsonFileWriter(AddDirectoryForMachine(Settings.Default.LogDirectoryDWINDEX,
                    machineInfo.ModelName,
                    machineInfo.SerialNumber))
                        .WriteErrorJson(errorDetailInfo, machineInfo);
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
                Utility.DebugPrint("JobManager", "ErrorJsonCreationError : " + ex.Message);
            }
        }

        private static EventJsonWriter GetJsonFileWriter(string jsonFileWritingPath)
        {

            var jsonFileWriter = _jsonFileWriterList.FirstOrDefault((writer) => writer.DirectoryPath == jsonFileWritingPath);

            // A new file is started when no writer exists for this directory, or when the folder
            // setting differs from the last value seen.
            if (jsonFileWriter == null || _dwindexLogDirectory != Settings.Default.LogDirectoryDWINDEX)
            {
                _dwindexLogDirectory = Settings.Default.LogDirectoryDWINDEX;
                CreateJsonFileWriter(jsonFileWritingPath);
            }

            // The limit of 10485760 bytes is 10 MiB. Only a file strictly larger than that rolls
            // over to a new file in the same directory.
            if (jsonFileWriter != null && jsonFileWriter.IsReachedMaxFileSize(MAX_JSON_FILE_SIZE))
            {
                CreateJsonFileWriter(jsonFileWritingPath);
            }

            // The writer is looked up again because CreateJsonFileWriter may have replaced the one
            // found above.
            return _jsonFileWriterList.FirstOrDefault((writer) => writer.DirectoryPath == jsonFileWritingPath);
        }
    }

    public class EventJsonWriter
    {
        #region インスタンスプロパティ
        public string DirectoryPath { get; private set; }
        #endregion

        #region メンバー
        private string _jsonFileName = string.Empty;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="jsonFileName">作業日報ビューア　ファイル名</param>
        /// <param name="directoryPath">作業日報ビューア　ファイルパス</param>
        public EventJsonWriter(string jsonFileName, string directoryPath)
        {
            _jsonFileName = jsonFileName;
            DirectoryPath = directoryPath;
        }

        /// <summary>
        /// A missing file counts as not full, which is the state of a new writer before its first
        /// write.
        /// </summary>
        public bool IsReachedMaxFileSize(int maxFileSize)
        {
            if (!File.Exists(JsonFilePath))
            {
                return false;
            }

            var fileInfo = new FileInfo(JsonFilePath);
            return maxFileSize < fileInfo.Length;
        }

        public void WriteJobJson(Job job, MachineInfo machineInfo)
        {
            try
            {
                // The existing contents are loaded and the job appended, then File.CreateText
                // truncates and rewrites the file. The cost of each write therefore grows with
                // file size up to the rollover limit.
                var millingMachineEventInfos = GetMillingMachineEventInfos();
                // The machine fields are overwritten on every write, so the file carries the
                // values from the latest event.
                millingMachineEventInfos.ModelName = machineInfo.ModelName;
                millingMachineEventInfos.SerialNumber = machineInfo.SerialNumber;
                millingMachineEventInfos.PrinterName = machineInfo.PrinterName;
                millingMachineEventInfos.Jobs.Add(job);
                using (StreamWriter sw = File.CreateText(JsonFilePath))
                {
                    var serializer = new JsonSerializer();
                    serializer.Serialize(sw, millingMachineEventInfos);
                }
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
                Utility.DebugPrint("JobManager", "Error in job json writing : " + ex.Message);
            }
        }

        public void WriteErrorJson(ErrorDetailInfo errorDetailInfo, MachineInfo machineInfo)
        {
            try
            {
                var millingMachineEventInfos = GetMillingMachineEventInfos();
                millingMachineEventInfos.ModelName = machineInfo.ModelName;
                millingMachineEventInfos.SerialNumber = machineInfo.SerialNumber;
                millingMachineEventInfos.PrinterName = machineInfo.PrinterName;
                // Errors go to OutOfMillingErrors, kept separate from Jobs in the same file.
                millingMachineEventInfos.OutOfMillingErrors.Add(errorDetailInfo);
                using (StreamWriter sw = File.CreateText(JsonFilePath))
                {
                    var serializer = new JsonSerializer();
                    serializer.Serialize(sw, millingMachineEventInfos);
                }
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
                Utility.DebugPrint("JobManager", "Error in error json writing : " + ex.Message);
            }
        }

        /// <summary>
        /// JSONファイルから作業情報を取得する
        /// </summary>
        private MillingMachineEventInfos GetMillingMachineEventInfos()
        {
            // A missing file, an empty file that deserializes to null, or a read or parse failure
            // all yield an empty object. The next write then replaces whatever the file held with
            // only the new event.
            var millingMachineEventInfos = new MillingMachineEventInfos();
            try
            {
                if (File.Exists(JsonFilePath))
                {
                    using (StreamReader sr = File.OpenText(JsonFilePath))
                    {
                        var serializer = new JsonSerializer();
                        millingMachineEventInfos = (MillingMachineEventInfos)serializer.Deserialize(sr, typeof(MillingMachineEventInfos)) ?? new MillingMachineEventInfos();
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
                Utility.DebugPrint("EventJsonWriter", ex.Message);
            }

            return millingMachineEventInfos;
        }

        private string JsonFilePath
        {
            get
            {
                // The path is rebuilt on each access from the directory and file name fixed at
                // construction.
                return Path.Combine(DirectoryPath, _jsonFileName);
            }
        }

        public class MillingMachineEventInfos
        {
            /// <summary>
            /// Both lists are created here, so Add works on an object that was not read from a
            /// file.
            /// </summary>
            public MillingMachineEventInfos()
            {
                Jobs = new List<Job>();
                OutOfMillingErrors = new List<ErrorDetailInfo>();
            }

            public string ModelName { get; set; }

            public string SerialNumber { get; set; }

            public string PrinterName { get; set; }

            public List<Job> Jobs { get; set; }

            public List<ErrorDetailInfo> OutOfMillingErrors { get; set; }
        }
    }
}
