/*
 * Backs the notification-area icon. It picks the icon from the states of all machines, builds a
 * tooltip that lists each named machine grouped by model, and turns the two menu commands into
 * events for the view. It raises balloon messages through the Livet messenger for errors, finished
 * or canceled milling, needed maintenance, maintenance results and available updates. Two
 * four-entry arrays, indexed by position in `Model.MillingMachineList`, remember whether a
 * maintenance balloon was shown and which maintenance result was last announced, so repeated calls
 * do not repeat a balloon. The tooltip and result loops read exactly the first four list entries.
 */
using System;
using System.Windows;
using JalreTra;
using JalreTra.Common;
using JalreTra.Utilities;
using Livet.Commands;
using Livet.Messaging;
using Livet.Messaging.Windows;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Utilities;
using VPDWX.Views;

namespace VPDWX.ViewModels
{
    public class TaskbarIconViewModel : ViewModelBase
    {
        /// <summary>
        /// The icon stays offline until `UpdateTaskTrayIcon` first runs.
        /// </summary>
        private string _taskTrayIconPath = "../../Views/images/TrayOffline.ico";
        private string _toolTipText;

        private ViewModelCommand _showMainWindowCommand;
        private ViewModelCommand _exitCommand;
        /// <summary>
        /// Set to true once the current maintenance-needed balloon has been shown for that machine
        /// index. Reset when the machine no longer needs maintenance.
        /// </summary>
        private bool[] _showedMaintenanceRequiredBalloon = new bool[4];
        /// <summary>
        /// Holds the last maintenance result announced for each machine index. The entries start at
        /// the enum's default value, so the first call announces every machine whose `LastResult`
        /// differs from it.
        /// </summary>
        private MaintenanceResult[] _seqResult = new MaintenanceResult[4];

        /// <summary>
        /// タスクトレイに表示するアイコンのパス
        ///   key-値
        ///   Error-../../Views/images/TrayError.ico
        ///   Online-../../Views/images/TrayOnline.ico
        ///   Offline-../../Views/images/TrayOffline.ico
        /// </summary>
        public string TaskTrayIconPath
        {
            get { return _taskTrayIconPath; }
            set
            {
                if (_taskTrayIconPath == value)
                {
                    return;
                }
                _taskTrayIconPath = value;
                RaisePropertyChanged("TaskTrayIconPath");
            }
        }

        /// <summary>
        /// Tooltipの文字列
        ///   [A-100, Single]
        ///   Ready(00h00m)
        ///   [My-500, Double]
        ///   切削中 26%材料1(02h48m)残、20%材料2(00h48m)残
        /// </summary>
        public string ToolTipText
        {
            get { return _toolTipText; }
            private set
            {
                if (_toolTipText == value)
                {
                    return;
                }
                _toolTipText = value;
                RaisePropertyChanged("ToolTipText");
            }
        }

        /// <summary>
        /// 「本体を表示する」メニューに対するコマンド
        /// </summary>
        public ViewModelCommand ShowMainWindowCommand
        {
            get
            {
                if (_showMainWindowCommand == null)
                {
                    // The command is created on first read and the same instance is returned
                    // afterwards.
                    _showMainWindowCommand = new ViewModelCommand(TriggerToShowMainWindow);
                }

                return _showMainWindowCommand;
            }
        }

        /// <summary>
        /// View通知用イベント
        /// </summary>
        public event System.Action ShowMainWindowEvent;
        public event System.Action ExitMainWindowEvent;


        private void TriggerToShowMainWindow()
        {
            // Raises the event for the view. Nothing happens if no handler is attached.
            ShowMainWindowEvent?.Invoke();
        }

        /// <summary>
        /// 「終了」メニューに対するコマンド
        /// </summary>
        public ViewModelCommand ExitCommand
        {
            get
            {
                if (_exitCommand == null)
                {
                    _exitCommand = new ViewModelCommand(TriggerToExitMainWindow);
                }

                return _exitCommand;
            }
        }

        private void TriggerToExitMainWindow()
        {
            ExitMainWindowEvent?.Invoke();
        }

        /// <summary>
        /// タスクトレイのアイコンを更新する
        ///   エラー状態であればError
        ///   エラー以外でオフライン状態以外であればOnline
        ///   それ以外はOffline
        /// </summary>
        public void UpdateTaskTrayIcon()
        {
            bool hasError = false;
            bool hasOnline = false;

            // An error on any machine wins and ends the scan. Otherwise one machine that is not
            // offline is enough for the online icon. Example: one offline machine and one ready
            // machine give `TrayOnline.ico`.
            foreach (MillingMachine millingMachine in Model.MillingMachineList)
            {
                if (millingMachine.IsOperationStatusError)
                {
                    hasError = true;
                    break;
                }
                else if (!(millingMachine.IsOperationStatusOffline))
                {
                    hasOnline = true;
                }
            }

            if (hasError)
            {
                TaskTrayIconPath = "../../Views/images/TrayError.ico";
            }
            else if (hasOnline)
            {
                TaskTrayIconPath = "../../Views/images/TrayOnline.ico";
            }
            else
            {
                TaskTrayIconPath = "../../Views/images/TrayOffline.ico";
            }
        }

        public void UpdateToolTipText()
        {
            // The text is rebuilt from empty on every call. Each append goes through the private
            // setter, so every intermediate text raises a change notification.
            ToolTipText = "";

            string modelName = string.Empty;

            // Only indices 0 to 3 are read, and entries with an empty `Name` are skipped.
            for (int index = 0; index < 4; index++)
            {
                if (!String.IsNullOrEmpty(Model.MillingMachineList[index].Name))
                {
                    // `modelName` remembers the model of the last listed machine, so consecutive
                    // machines of one model share a single header line. Example: machines of
                    // models A, A, B give "A\n[x] s\n[y] s\nB\n[z] s".
                    if (modelName.CompareTo(Model.MillingMachineList[index].ModelName) == 0)
                    {
                        // モデル名が同じであれば、改行のみ
                        ToolTipText = ToolTipText + "\n";
                    }
                    else
                    {
                        // モデル名が異なる場合は、モデル名を改行して入れる
                        if (!String.IsNullOrEmpty(ToolTipText))
                        {
                            ToolTipText = ToolTipText + "\n";
                        }

                        ToolTipText = ToolTipText + Model.MillingMachineList[index].ModelName + "\n";

                        modelName = Model.MillingMachineList[index].ModelName;
                    }

                    string subStatusString = MessageStringBuilder.GetShortSubStatusString(Model.MillingMachineList[index]);
                    string statusString = MessageStringBuilder.GetStatusString(Model.MillingMachineList[index]);

                    // LAN machines are labeled with `PortIPAddress`, others with `PortID`,
                    // followed by the status and the short sub-status.
                    if (Model.MillingMachineList[index].Connection == Model.EConnection.LAN)
                    {
                        ToolTipText = ToolTipText + "[" + Model.MillingMachineList[index].PortIPAddress + "] ";
                    }
                    else
                    {
                        ToolTipText = ToolTipText + "[" + Model.MillingMachineList[index].PortID + "] ";
                    }

                    ToolTipText = ToolTipText + statusString + subStatusString;
                }
            }
        }

        public void ShowErrorBalloon(MillingMachine millingMachine)
        {
            // Each state balloon returns without a message unless the machine's matching flag is
            // set.
            if (!millingMachine.IsErrorOccur)
            {
                return;
            }
            var msg = millingMachine.PrinterName + " " + StringTable.Get("StatusTable", "Status_Error") + MessageStringBuilder.GetSubStatusString(millingMachine);

            Messenger.Raise(new BalloonTipMessage(millingMachine.ModelName, msg, Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Error, "BalloonTip"));
        }

        public void ShowMillingFinishedBalloon(MillingMachine millingMachine)
        {
            if (!millingMachine.IsMillingFinished)
            {
                return;
            }

            var msg = millingMachine.PrinterName + " " + StringTable.Get("StatusTable", "Status_Finish") + MessageStringBuilder.GetSubStatusString(millingMachine);

            Messenger.Raise(new BalloonTipMessage(millingMachine.ModelName, msg, Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Info, "BalloonTip"));
        }

        public void ShowMillingCanceledBalloon(MillingMachine millingMachine)
        {
            if (!millingMachine.IsMillingCanceled)
            {
                return;
            }

            var msg = millingMachine.PrinterName + " " + StringTable.Get("StatusTable", "Status_Canceled") + MessageStringBuilder.GetSubStatusString(millingMachine);

            Messenger.Raise(new BalloonTipMessage(millingMachine.ModelName, msg, Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Info, "BalloonTip"));
        }

        /// <summary>
        /// メンテナンスが必要になった場合、バルーンを表示する
        /// </summary>
        /// <param name="millingMachine"></param>
        public void ShowMaintenanceRequiredBalloon(MillingMachine millingMachine)
        {
            // The machine's position in the list selects its flag in
            // `_showedMaintenanceRequiredBalloon`.
            int index = Model.MillingMachineList.IndexOf(millingMachine);
            string subStatusString = MessageStringBuilder.GetSubStatusString(millingMachine);
            // An empty sub-status means no maintenance is needed. The flag is cleared so that a
            // later need shows a balloon again.
            if (string.IsNullOrEmpty(subStatusString))
            {
                // 必要なメンテナンスが無いのでバルーンを出さないようにする
                _showedMaintenanceRequiredBalloon[index] = false;
                return;
            }
            // The balloon appears once per maintenance need, until the sub-status becomes empty
            // again.
            if (_showedMaintenanceRequiredBalloon[index])
            {
                // すでにバルーン表示済み
                return;
            }
            // Offline machines get no balloon and their flag stays unset, so the balloon can
            // appear after the machine comes back online.
            if (millingMachine.IsOperationStatusOffline)
            {
                // オフライン中はバルーンを表示しない
                return;
            }

            _showedMaintenanceRequiredBalloon[index] = true;

            string message = millingMachine.PrinterName + " " + MessageStringBuilder.GetOperationStatusString(millingMachine) + subStatusString;
            Messenger.Raise(new BalloonTipMessage(millingMachine.ModelName, message, Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Info, "BalloonTip"));
        }

        /// <summary>
        /// メンテナンスの結果を表示する。
        /// </summary>
        public void ShowMaintenanceResultBalloon()
        {
            for (int index = 0; index < 4; index++)
            {
                // Only a change in `LastResult` since the previous call is announced.
                if (_seqResult[index] == Model.MillingMachineList[index].MaintenanceStatus.LastResult)
                {
                    continue;
                }

                // While `IsInfiniteLoop` is set, `_seqResult` is left unchanged, so the new result
                // is picked up on a later call.
                if (Model.MillingMachineList[index].MaintenanceStatus.IsInfiniteLoop)
                {
                    // シーケンス実行中は前回結果の表示を行わない。
                    continue;
                }
                _seqResult[index] = Model.MillingMachineList[index].MaintenanceStatus.LastResult;

                // `NOT_COMPLETED` is recorded as seen but not announced.
                if (_seqResult[index] == MaintenanceResult.NOT_COMPLETED)
                {
                    // 未実施はある条件じゃないと表示しないのに合わせて、
                    // バルーンの表示もしない。
                    continue;
                }

                string subStatusString = MessageStringBuilder.GetSubStatusString(Model.MillingMachineList[index]);
                string resultMessage = MessageStringBuilder.GetMaintenanceResultString(Model.MillingMachineList[index]);
                string message = Model.MillingMachineList[index].PrinterName + " " + resultMessage + subStatusString;

                Messenger.Raise(new BalloonTipMessage(Model.MillingMachineList[index].ModelName, message, Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Info, "BalloonTip"));

            }
        }

        public void ShowUpdateAvailableBalloon(string version)
        {
            // Both the running version and the offered version must parse. If either is invalid,
            // no balloon appears.
            CyneviaAppVersion currentVersion = CyneviaAppVersion.CreateFrom(ApplicationAttribute.VersionFull);
            if (currentVersion.IsInvalid())
            {
                return;
            }
            CyneviaAppVersion updateVersion = CyneviaAppVersion.CreateFrom(version);
            if (updateVersion.IsInvalid())
            {
                return;
            }
            // The format string receives the offered version first and the running version second,
            // each as its `UserStr` text.
            var msg = String.Format(StringTable.Get("SoftwareUpdate", "SoftwareUpdate_UpdateIsAvailable"), updateVersion.UserStr, currentVersion.UserStr);

            Messenger.Raise(new BalloonTipMessage(ApplicationAttribute.Title, msg, Hardcodet.Wpf.TaskbarNotification.BalloonIcon.Info, "BalloonTip"));
        }
    }
}
