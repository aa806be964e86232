/*
 * Builds all text for a machine detail window in the constructor: a system report with a timestamp
 * and application-version header, and an error log read entry by entry from the remote controller.
 * The machine's operation status decides whether the controller is asked for a full report or only
 * a status word is written. It also decides which tab opens first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VPDWX.Utilities;
using VPDWX.Models;
using VPDWX.Common;
using System.Windows.Markup;
using JalreTra.Utilities;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// 装置詳細情報画面のデータモデルを定義します。
    /// </summary>
    public class VmReportWindow : ViewModelBase
    {
        #region private変数

        private string _systemReport = string.Empty;
        private string _errorLog = string.Empty;

        #endregion
        #region public + Properties

        /// <summary>
        /// 画面タイトルを取得・設定します。
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// 現在選択中のタブのインデックスを取得・設定します。
        /// </summary>
        public int SelectedIndex { get; set; }

        /// <summary>
        /// システムレポートを取得します。
        /// </summary>
        public string SystemReport
        {
            get
            {
                return _systemReport;
            }
            set
            {
                _systemReport = value;
            }
        }

        /// <summary>
        /// エラーログを取得します。
        /// </summary>
        public string ErrorLog
        {
            get
            {
                return _errorLog;
            }
            set
            {
                _errorLog = value;
            }
        }
        #endregion
        #region public method

        /// <summary>
        /// View初期化時に呼ぶメソッドを定義します。
        /// </summary>
        public VmReportWindow(
              MillingMachine millingMachine, bool isReportInitializing
            )
        {
            // With no machine, Title stays null and the report and log stay empty.
            if (millingMachine == null)
            {
                return;
            }

            // タイトル名
            Title = StringTable.Get("ReportTable", "Report_Title") + " - " + millingMachine.PrinterName;
            // 初期化モードが初期値の場合
            if (millingMachine.IsOperationStatusInitial)
            {
                // データ受け取りモードの場合
                if (isReportInitializing)
                {
                    // The banner appears only when the machine is in its initial state and the
                    // caller asked for a report during initialization.
                    this.SystemReport = this.SystemReport + "-- THIS REPORT IS IN INITIALIZING --" + "\r\n";
                }
            }
            // Uses the local clock at construction time; the '/' in the format is the current
            // culture's date separator.
            this.SystemReport = this.SystemReport + "Date: " + DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            this.SystemReport = this.SystemReport + " (" + ApplicationAttribute.Title + ": " + ApplicationAttribute.VersionString() + ")" + "\r\n";
            this.SystemReport = this.SystemReport + "-----" + "\r\n";

            uint errorLogCount;
            string reportStr;

            // The states are checked in this order, so a machine that is both offline and milling
            // reports "Offline". For these three states the controller is not queried and tab 2 is
            // selected. Every other case, including the initial state with isReportInitializing
            // set, fetches the full report and selects tab 0.
            if (millingMachine.IsOperationStatusOffline)
            {
                this.SystemReport += "Offline";
                this.SelectedIndex = 2;
            }
            else if (millingMachine.IsOperationStatusMilling)
            {
                this.SystemReport += "Milling";
                this.SelectedIndex = 2;
            }
            else if (millingMachine.IsOperationStatusInitial && !(isReportInitializing))
            {
                this.SystemReport += "Initializing";
                this.SelectedIndex = 2;
            }
            else
            {
                //システムレポートを取得する
                millingMachine.RemoteController.GetSystemReport(out reportStr);
                this.SystemReport += reportStr;
                this.SelectedIndex = 0;
            }

            // エラーログの件数を取得する
            if (millingMachine.RemoteController.GetErrorLogCount(out errorLogCount))
            {
                // If GetErrorLogCount fails, ErrorLog stays empty; a count of zero shows the
                // localized no-error text instead.
                if (errorLogCount == 0)
                {
                    ErrorLog = StringTable.Get("MaintenanceTable", "Maintenance_NoError");
                }
                else
                {
                    string errorLogFormat = "{0} {1}-{2} {3}";
                    // Entries are read by zero-based index up to the reported count, and an entry
                    // whose GetErrorLog call fails is skipped without adding a line.
                    for (uint count = 0; count < errorLogCount; count++)
                    {
                        DateTime occurrenceTime;
                        UInt16 majorErrorType;
                        UInt16 minorErrorType;
                        // エラーログの発生日時（単位:UTC), 大分類エラー, 小分類エラーを取得する
                        if (millingMachine.RemoteController.GetErrorLog(count, out occurrenceTime, out majorErrorType, out minorErrorType))
                        {
                            // 発生時刻はUTCで取得できるため、発ローカルタイムに変換して、文字列に変換する
                            string occurenceText = occurrenceTime.ToLocalTime().ToString("yyyy/MM/dd HH:mm:ss");
                            // The message text is looked up by the machine's model name together
                            // with both error codes.
                            string message = ErrorDictionary.GetErrorMessage(millingMachine.ModelName, majorErrorType, minorErrorType);
                            // Only the first line of the message is kept. A message without '\n'
                            // is kept whole.
                            int newLineIndex = message.IndexOf('\n');
                            if (newLineIndex >= 0)
                            {
                                message = message.Substring(0, newLineIndex);
                            }
                            // エラーログを作成する ex) yyyy/MM/dd HH:mm:ss 0577-0001 Error Code No.XX is generated. Cutting tool feed axis has the specific load due to …)
                            ErrorLog += string.Format(errorLogFormat, occurenceText, majorErrorType.ToString("X4"), minorErrorType.ToString("X4"), message) + "\r\n";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 初期化処理のエントリポイントを定義します。
        /// </summary>
        public void Initialize()
        {
        }
        #endregion
    }
}
