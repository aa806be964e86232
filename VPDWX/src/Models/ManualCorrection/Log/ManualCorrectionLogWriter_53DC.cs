/*
 * Appends manual correction measurements as comma-separated lines to a CSV log kept per model and
 * serial number under the DWINDEX log directory. WriteLogAsync and WriteClearLogAsync both get the
 * file from GetLogFilePath and hand one line to WriteLogLineAsync. The clear entry uses minimum
 * times and zero dimensions in the same column layout. GetLogFilePath reuses the newest log file
 * in the folder, or names a new one from the current minute. Failures are caught, sent to
 * telemetry and a debug print, and reported as false or an empty path instead of being thrown.
 */
using System;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using JalreTra.Cloud.Azure;

namespace VPDWX.Models.ManualCorrection.Log
{
    /// <summary>
    /// 手動修正工程のログ書き込みクラス
    /// </summary> 
    public static class ManualCorrectionLogWriter_53DC
    {
        ///// 定数定義 /////////////////////////////////////////////////////////
        private const string _logDirectoryName = "ManualCorrectionLogs";

        /// <summary>
        /// {0} takes the creation time as yyyyMMddHHmm for a new file, or * to form the search
        /// pattern.
        /// </summary>
        private const string _logFileNameFormat = "{0}_ManualCorrectionLog.csv";
        
        /// <summary>
        /// 手動修正ログ記録
        /// </summary>
        /// <param name="modelName"></param>
        /// <param name="serialNumber"></param>
        /// <param name="step1MillingStartTime"></param>
        /// <param name="thicknessData"></param>
        /// <param name="step2MillingStartTime"></param>
        /// <param name="topBlockData"></param>
        /// <param name="rightBlockData"></param>
        /// <param name="bottomBlockData"></param>
        /// <param name="leftBlockData"></param>
        /// <returns></returns>
        public static async Task<bool> WriteLogAsync(string modelName,
                                                     string serialNumber,
                                                     DateTime step1MillingStartTime,
                                                     ManualCorrectionThicknessDimension thicknessData,
                                                     DateTime step2MillingStartTime,
                                                     ManualCorrectionBlockDimension topBlockData,
                                                     ManualCorrectionBlockDimension rightBlockData,
                                                     ManualCorrectionBlockDimension bottomBlockData,
                                                     ManualCorrectionBlockDimension leftBlockData)
        {
            // Any missing name or measurement set returns false before the file system is touched.
            if (string.IsNullOrEmpty(modelName) ||
                string.IsNullOrEmpty(serialNumber) ||
                thicknessData == null ||
                topBlockData == null ||
                rightBlockData == null ||
                bottomBlockData == null ||
                leftBlockData == null)
            {
                return false;
            }

            try
            {
                // This call also creates the log folder; an empty result means path resolution
                // failed and has already been logged.
                string log_file_path = GetLogFilePath(modelName, serialNumber);

                if (string.IsNullOrEmpty(log_file_path))
                {
                    return false;
                }


                // The round-trip "O" format keeps fractional seconds and the time zone offset, so
                // the time can be read back exactly.
                string step1MillingTime = step1MillingStartTime.ToString("O");
                string step2MillingTime = step2MillingStartTime.ToString("O");


                // Exceptions from building or writing the line go to the catch blocks below.
                await WriteLogLineAsync(log_file_path, modelName, serialNumber, step1MillingTime, thicknessData, step2MillingTime, 
                                        topBlockData, rightBlockData, bottomBlockData, leftBlockData);
            }
            catch (IOException iaex)
            {
                // IOException and any other exception are handled the same way: telemetry, a debug
                // print of the stack trace, then false.
                ApplicationInsightsTelemetry.TrackException(iaex);

                JalreTra.Utilities.Utility.DebugPrint("MillingMachineList",
                                                            $"OutputManualCorrectionLog Exception: {iaex.StackTrace}");
                return false;
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);

                JalreTra.Utilities.Utility.DebugPrint("MillingMachineList",
                                                            $"OutputManualCorrectionLog Exception: {ex.StackTrace}");
                return false;
            }

            // Reached only after the line has been written.
            return true;
        }

        /// <summary>
        /// 手動修正クリアログ記録
        /// </summary>
        /// <param name="modelName"></param>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public static async Task<bool> WriteClearLogAsync(string modelName, string serialNumber)
        {
            // Unlike WriteLogAsync, only the model name and serial number are needed.
            if (string.IsNullOrEmpty(modelName) || string.IsNullOrEmpty(serialNumber))
            {
                return false;
            }

            try
            {
                string log_file_path = GetLogFilePath(modelName, serialNumber);

                if (string.IsNullOrEmpty(log_file_path))
                {
                    return false;
                }

                // Minimum time and zero dimensions mark a clear entry while keeping every
                // measurement column.
                var min_time_string = DateTime.MinValue.ToString("O");
                var min_time_thickness_data = new ManualCorrectionThicknessDimension(0);
                // One zero block instance fills all four side positions.
                var min_time_block_data = new ManualCorrectionBlockDimension(0);

                // Written to the same file as measurement lines, so a reader sees the clear in
                // sequence with them.
                await WriteLogLineAsync(log_file_path, modelName, serialNumber,
                                        min_time_string,
                                        min_time_thickness_data,
                                        min_time_string,
                                        min_time_block_data,
                                        min_time_block_data,
                                        min_time_block_data,
                                        min_time_block_data);
            }
            catch (IOException iaex)
            {
                ApplicationInsightsTelemetry.TrackException(iaex);

                JalreTra.Utilities.Utility.DebugPrint("MillingMachineList",
                                                            $"OutputManualCorrectionLog Exception: {iaex.StackTrace}");
                return false;
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);

                JalreTra.Utilities.Utility.DebugPrint("MillingMachineList",
                                                            $"OutputManualCorrectionLog Exception: {ex.StackTrace}");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 手動修正ログのファイルパスを取得
        /// </summary>
        /// <param name="modelName"></param>
        /// <param name="serialNumber"></param>
        /// <returns></returns>
        public static string GetLogFilePath(string modelName, string serialNumber)
        {
            // Empty names give an empty path, which both writers treat as failure.
            if (string.IsNullOrEmpty(modelName) || string.IsNullOrEmpty(serialNumber))
            {
                return string.Empty;
            }

            try
            {
                // Folder layout: LogDirectoryDWINDEX\model\serial\ManualCorrectionLogs.
                var log_dir_name = Path.Combine(Properties.Settings.Default.LogDirectoryDWINDEX,
                                                modelName, 
                                                serialNumber, 
                                                _logDirectoryName);

                // The folder must exist before ExistWritableLogFile, because
                // DirectoryInfo.GetFiles throws on a missing directory.
                if (!Directory.Exists(log_dir_name))
                {
                    Directory.CreateDirectory(log_dir_name);
                }

                // Reusing the existing file makes successive entries append to one log.
                if (ExistWritableLogFile(log_dir_name, out string log_file_path))
                {
                    return log_file_path;
                }
                else
                {
                    // Local time to the minute gives a 12-digit prefix before
                    // "_ManualCorrectionLog.csv".
                    var time = DateTime.Now.ToString("yyyyMMddHHmm");
                    var file_name = string.Format(_logFileNameFormat, time);

                    // Only the path is returned; the file is created by the append-mode
                    // StreamWriter on the first write.
                    return Path.Combine(log_dir_name, file_name);
                }
            }
            catch (IOException iaex)
            {
                // Errors while creating the folder or listing files end here, giving an empty
                // path.
                ApplicationInsightsTelemetry.TrackException(iaex);

                JalreTra.Utilities.Utility.DebugPrint("MillingMachineList",
                                                            $"OutputManualCorrectionLog Exception: {iaex.StackTrace}");
                return string.Empty;
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);

                JalreTra.Utilities.Utility.DebugPrint("MillingMachineList",
                                                            $"OutputManualCorrectionLog Exception: {ex.StackTrace}");
                return string.Empty;
            }
        }

        // パスを指定して、次の書き込みが可能な既存ログファイルがあるか判定する
        private static bool ExistWritableLogFile(string directoryPath, out string logFilePath)
        {
            // The pattern becomes "*_ManualCorrectionLog.csv", matching any prefix.
            var filter = string.Format(_logFileNameFormat, "*");
            var directory_info = new DirectoryInfo(directoryPath);

            // Only files directly in the folder are searched, not subfolders.
            var files = directory_info.GetFiles(filter, SearchOption.TopDirectoryOnly);

            // An empty folder falls through to false, and the caller then names a new file.
            if (files.Any())
            {
                // 作成日時が一番近いファイルを返す
                var log = files.OrderByDescending(file => { return file.CreationTimeUtc; }).FirstOrDefault();

                // The chosen file is the one with the latest UTC creation time.
                if (log != null)
                {
                    logFilePath = Path.Combine(directoryPath, log.Name);
                    return true;
                }
            }

            // An out parameter must be assigned on every path, so it is set to empty on the false
            // result.
            logFilePath = string.Empty;
            return false;
        }

        /// <summary>
        /// ログファイル記録
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="modelName"></param>
        /// <param name="serialNumber"></param>
        /// <param name="step1MillingStartTime"></param>
        /// <param name="thicknessData"></param>
        /// <param name="step2MillingStartTime"></param>
        /// <param name="topBlockData"></param>
        /// <param name="rightBlockData"></param>
        /// <param name="bottomBlockData"></param>
        /// <param name="leftBlockData"></param>
        private static async Task WriteLogLineAsync(string filePath, 
                                                    string modelName,
                                                    string serialNumber,
                                                    string step1MillingStartTime, 
                                                    ManualCorrectionThicknessDimension thicknessData,
                                                    string step2MillingStartTime,
                                                    ManualCorrectionBlockDimension topBlockData,
                                                    ManualCorrectionBlockDimension rightBlockData,
                                                    ManualCorrectionBlockDimension bottomBlockData,
                                                    ManualCorrectionBlockDimension leftBlockData)
        {
            // Column order: model, serial, step 1 start, thickness ZX1, ZX2, ZY1, ZY2, step 2
            // start, then X1, X2, Y1, Y2, Y3, Z1, Z2 for top, right, bottom and left, which gives
            // 36 columns separated by ", ". The last group has no trailing separator, so no empty
            // column is added.
            string line = modelName + ", " +
                          serialNumber + ", " +
                          step1MillingStartTime + ", " +

                          (string.Format("{0}, {1}, {2}, {3}, ",
                                            thicknessData.ZX1, 
                                            thicknessData.ZX2, 
                                            thicknessData.ZY1,
                                            thicknessData.ZY2)) +


                          step2MillingStartTime + ", " +

                          (string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, ",
                                            topBlockData.X1, topBlockData.X2,
                                            topBlockData.Y1, topBlockData.Y2, topBlockData.Y3,
                                            topBlockData.Z1, topBlockData.Z2)) +

                          (string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, ",
                                            rightBlockData.X1, rightBlockData.X2,
                                            rightBlockData.Y1, rightBlockData.Y2, rightBlockData.Y3,
                                            rightBlockData.Z1, rightBlockData.Z2)) +

                          (string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}, ",
                                            bottomBlockData.X1, bottomBlockData.X2,
                                            bottomBlockData.Y1, bottomBlockData.Y2, bottomBlockData.Y3,
                                            bottomBlockData.Z1, bottomBlockData.Z2)) +

                          (string.Format("{0}, {1}, {2}, {3}, {4}, {5}, {6}",
                                            leftBlockData.X1, leftBlockData.X2,
                                            leftBlockData.Y1, leftBlockData.Y2, leftBlockData.Y3,
                                            leftBlockData.Z1, leftBlockData.Z2));

            // The true argument opens the file in append mode; the using block closes the file
            // after each line, so no handle stays open between writes.
            using (var writer = new StreamWriter(filePath, true))
            {
                // WriteLineAsync ends the line with Environment.NewLine.
                await writer.WriteLineAsync(line);
            }
        }
    }
}
