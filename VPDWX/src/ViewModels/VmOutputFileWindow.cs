/*
 * Keeps an ordered list of file paths and hands it to the machine's job manager for output. Paths
 * come from a multi-select file dialog or from files dropped on the list, and the user can remove
 * or reorder them. Initialize registers listeners that re-evaluate both output commands whenever
 * the machine's operation status or the list changes. If the list is empty, Initialize opens the
 * dialog at once and cancels the window when nothing is picked. SelectedFileIndex drives whether
 * Delete, Up and Down are enabled. Output asks for confirmation, runs the job manager inside a
 * modal progress window, reports any error and then requests the window to close.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using JalreTra.Utilities;
using Livet.Commands;
using Livet.EventListeners;
using VPDWX.Common;
using VPDWX.Models;
using VPDWX.Properties;
using VPDWX.Utilities;
using VPDWX.Views;

namespace VPDWX.ViewModels
{
    /// <summary>
    /// 出力ファイルウィンドウのビューモデル
    /// </summary>
    public partial class VmOutputFileWindow : ViewModelBase
    {
        /// <summary>
        /// Given in the constructor; supplies the printer name for the title, the operation status
        /// flags read by CanOutputFile, and the JobManager that performs the output.
        /// </summary>
        private MillingMachine _machine;
        /// <summary>
        /// Built once in the constructor and reused as the caption of every message box and of the
        /// progress window.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 出力ファイルリストの個別データね
        /// </summary>
        public ObservableCollection<string> FileNames { get; private set; }

        /// <summary>
        /// 出力ファイルリストビューの選択インデックス
        /// </summary>
        public int SelectedFileIndex {
            get {
                return this._selectedFileIndex;
            }
            // Delete, Up and Down base their CanExecute on this index (Down also on the list
            // count), so all three are re-queried on every assignment, including the ones Up and
            // Down make after moving an item.
            set {
                this._selectedFileIndex = value;

                this.DeleteCommand.RaiseCanExecuteChanged();
                this.UpCommand.RaiseCanExecuteChanged();
                this.DownCommand.RaiseCanExecuteChanged();

                this.RaisePropertyChanged();
            }
        }
        /// <summary>
        /// -1 means no selection; CanDelete, CanUp and CanDown all return false for it.
        /// </summary>
        private int _selectedFileIndex = -1;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VmOutputFileWindow(MillingMachine machine)
        {
            this._machine = machine;

            // Example: the table text for OutputFile_Title, then " - ", then the printer name.
            this.Title = StringTable.Get("OutputFileTable", "OutputFile_Title") + " - " + this._machine.PrinterName;

            // Starts empty, so the first Initialize call always opens the file dialog.
            this.FileNames = new ObservableCollection<string>();
        }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize()
        {
            // CanOutputFile reads the machine's status flags, so both output buttons must be
            // re-queried when OperationStatus changes; the listener lives in CompositeDisposable
            // so it is released together with this view model.
            this.CompositeDisposable.Add(new PropertyChangedEventListener(this._machine) {
                { () => this._machine.OperationStatus, (s, e) => {
                    this.OutputCommand.RaiseCanExecuteChanged();
                    this.PriorityOutputCommand.RaiseCanExecuteChanged();
                } }
            });

            // Any add, remove or move changes the count that CanOutputFile checks, so both output
            // commands are re-queried here too.
            this.CompositeDisposable.Add(new Livet.EventListeners.CollectionChangedEventListener(this.FileNames) {
                (s, e) => {
                    this.OutputCommand.RaiseCanExecuteChanged();
                    this.PriorityOutputCommand.RaiseCanExecuteChanged();
                }
            });

            // An empty list on open means the user must pick files first; if the dialog returns
            // nothing, the whole window is cancelled rather than shown empty.
            if (this.FileNames.Count < 1) {
                if (!this.AddFile()) {
                    this.CancelCommand.Execute();
                }
            }
        }

        /// <summary>
        /// 出力ファイルリストに出力ファイルを追加する
        /// </summary>
        private bool AddFile()
        {
            // The filter is made of "label|patterns" pairs joined by '|': one entry for the six
            // output extensions and one for all files. FileDrop accepts the same six extensions.
            string filters = "Output File(*.rml,*.prn,*.nc,*.ncd,*.nct,*.txt)|*.rml;*.prn;*.nc;*.ncd;*.nct;*.txt";
            filters += "|";
            filters += "All(*.*)|*.*";

            // Starts in the last saved folder and falls back to My Documents when that folder is
            // missing or the setting is empty.
            var outputFileDirectory = Settings.Default.OutputFileDirectory;
            if (!Directory.Exists(outputFileDirectory)) {
                outputFileDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);
            }

            // The view handles the message keyed "OpenFile" and fills Response with the chosen
            // full paths; MultiSelect allows several to come back at once.
            var selected = this.Messenger.GetResponse(new Livet.Messaging.IO.OpeningFileSelectionMessage("OpenFile") {
                Filter = filters,
                InitialDirectory = outputFileDirectory,
                MultiSelect = true
            });
            // Null or empty means the dialog was cancelled; false lets Initialize close the
            // window, while Add ignores it.
            if (selected.Response == null || selected.Response.Length == 0) {
                return false;
            }

            // Paths are appended in the order returned; duplicates of paths already in the list
            // are not filtered.
            foreach (var fileName in selected.Response) {
                this.FileNames.Add(fileName);
            }

            // 出力ファイルフォルダを保存する
            Settings.Default.OutputFileDirectory = this.FileNames[0].Substring(0, this.FileNames[0].LastIndexOf('\\'));
            // Persists the folder to user settings so the next dialog opens there.
            Settings.Default.Save();

            return true;
        }

        /// <summary>
        /// 出力ファイルリストの出力ファイルを出力する
        /// </summary>
        private void OutputFiles()
        {
            // Checked again here because the machine status can change while the confirmation box
            // is open; the warning includes the printer name.
            if (!this.CanOutputFile()) {
                var message = StringTable.Get("MainTable", "Main_NotOutput");
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, this._machine.PrinterName, string.Empty, message);
                return;
            }

            // 出力ファイルリストが空で出力ボタンが押下された場合は「出力ファイル指定画面」をキャンセルする
            if (this.FileNames.Count == 0) {
                this.CancelCommand.Execute();
                return;
            }

            // These locals are captured by the lambda, written on the progress window's worker
            // task, and read only after ShowDialog returns.
            var result = OutputError.None;
            uint errorFileIndex = 0;
            uint errorParam = 0;
            // VmProgressWindow starts the action on a background task in its constructor; a null
            // cancel action hides its cancel button. ToList passes a copy, so later edits to
            // FileNames cannot affect the job. ShowDialog blocks until the progress view model
            // requests closing, which happens after the action ends.
            using (var vm = new VmProgressWindow(() => {
                result = this._machine.JobManager.Output(this.FileNames.ToList(), out errorFileIndex, out errorParam);
            }, null, StringTable.Get("OutputFileTable", "OutputFile_Analyzing"))) {
                vm.Title = this.Title;
                // Owned by the main window so the progress dialog stays over it while modal.
                var view = new ProgressWindow(vm) { Owner = Application.Current.MainWindow };
                view.ShowDialog();
            }

            Utility.DebugPrint("Output", "Complete Preprocessing.");

            // If Output throws, VmProgressWindow swallows the exception and result stays None, so
            // no message is shown in that case.
            if (result != OutputError.None) {
                // The failing file's index and the extra error parameter both go into the message
                // text.
                var message = MessageStringBuilder.GetOutputErrorMessage(result, errorFileIndex, errorParam);
                ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, message);
            }
        }

        #region AddCommand

        /// <summary>
        /// 出力ファイルを追加するためのコマンド
        /// </summary>
        /// <returns>追加コマンド</returns>
        public ViewModelCommand AddCommand {
            get {
                if (this._addCommand == null) {
                    // Created lazily on first access; every later access returns the same
                    // instance.
                    this._addCommand = new ViewModelCommand(Add);
                }
                return this._addCommand;
            }
        }
        private ViewModelCommand _addCommand;

        /// <summary>
        /// 出力ファイルリストに出力ファイルを追加する
        /// </summary>
        private void Add()
        {
            // The result is ignored: cancelling the dialog from the Add button leaves the list
            // unchanged and the window open.
            this.AddFile();
        }

        #endregion

        #region DeleteCommand

        /// <summary>
        /// 出力ファイルを削除するためのコマンド
        /// </summary>
        /// <returns>削除コマンド</returns>
        public ViewModelCommand DeleteCommand {
            get {
                if (this._deleteCommand == null) {
                    // The list calls CanDelete to decide whether the button is enabled; it is
                    // re-queried through the SelectedFileIndex setter.
                    this._deleteCommand = new ViewModelCommand(Delete, CanDelete);
                }
                return this._deleteCommand;
            }
        }
        private ViewModelCommand _deleteCommand;

        /// <summary>
        /// 出力ファイルを削除する
        /// </summary>
        private void Delete()
        {
            // Guards against an execution that bypasses CanExecute while nothing is selected.
            if (this.SelectedFileIndex < 0) {
                return;
            }

            this.FileNames.RemoveAt(this.SelectedFileIndex);
        }

        /// <summary>
        /// 出力ファイルが削除可能状態にあるかを判定する
        /// </summary>
        /// <returns>出力ファイルが削除可能状態にあるかの結果</returns>
        /// <remarks>出力ファイルが１つでも存在する、出力ファイルを選択する</remarks>
        private bool CanDelete()
        {
            // A non-negative index can only exist while the list has at least one item, so this
            // single check covers both conditions in the remarks.
            return 0 <= this.SelectedFileIndex;
        }

        #endregion

        #region UpCommand

        /// <summary>
        /// 選択中の出力ファイルを１つ上に移動させるためのコマンド
        /// </summary>
        /// <returns>移動コマンド</returns>
        public ViewModelCommand UpCommand {
            get {
                if (this._upCommand == null) {
                    this._upCommand = new ViewModelCommand(Up, CanUp);
                }
                return this._upCommand;
            }
        }
        private ViewModelCommand _upCommand;

        /// <summary>
        /// 対象の出力ファイルを１つ上に移動させる
        /// </summary>
        private void Up()
        {
            // The top item (index 0) and the no-selection value -1 cannot move up.
            if (this.SelectedFileIndex <= 0) {
                return;
            }

            // Example: [a, b, c] with index 2 removes c to give [a, b], inserts it at 1 to give
            // [a, c, b], and selects 1. Reselecting keeps the moved file highlighted and
            // re-queries Up/Down.
            int index = this.SelectedFileIndex;
            string movingFile = this.FileNames[index];
            this.FileNames.RemoveAt(index);
            this.FileNames.Insert(index - 1, movingFile);
            this.SelectedFileIndex = index - 1;
        }

        /// <summary>
        /// 出力ファイルリストビューの選択インデックスが上に移動可能状態にあるかどうかを判定する
        /// </summary>
        /// <returns>移動可能状態にあるかの判定結果</returns>
        private bool CanUp()
        {
            return (0 < this.SelectedFileIndex);
        }

        #endregion

        #region DownCommand

        /// <summary>
        /// 選択中の出力ファイルを１つ下に移動させるためのコマンド
        /// </summary>
        /// <returns>移動コマンド</returns>
        public ViewModelCommand DownCommand {
            get {
                if (this._downCommand == null) {
                    this._downCommand = new ViewModelCommand(Down, CanDown);
                }
                return this._downCommand;
            }
        }
        private ViewModelCommand _downCommand;

        /// <summary>
        /// 対象の出力ファイルを１つ下に移動させる
        /// </summary>
        private void Down()
        {
            // The last item (index Count - 1) cannot move down, and -1 means no selection.
            if (this.SelectedFileIndex < 0 || this.FileNames.Count - 1 <= this.SelectedFileIndex) {
                return;
            }

            // Example: [a, b, c] with index 0 removes a to give [b, c], inserts it at 1 to give
            // [b, a, c], and selects 1.
            int index = this.SelectedFileIndex;
            string movingFile = this.FileNames[index];
            this.FileNames.RemoveAt(index);
            this.FileNames.Insert(index + 1, movingFile);
            this.SelectedFileIndex = index + 1;
        }

        /// <summary>
        /// 出力ファイルリストビューの選択インデックスが下に移動可能状態にあるかどうかを判定する
        /// </summary>
        /// <returns>移動可能状態にあるかの判定結果</returns>
        private bool CanDown()
        {
            // Example: with 3 files, indexes 0 and 1 can move down, while 2 and -1 cannot.
            return (0 <= this.SelectedFileIndex && this.SelectedFileIndex < this.FileNames.Count - 1);
        }

        #endregion

        #region OutputCommand

        /// <summary>
        /// 出力ファイルを出力するためのコマンド
        /// </summary>
        /// <returns>出力コマンド</returns>
        public ViewModelCommand OutputCommand {
            get {
                if (this._outputCommand == null) {
                    // CanOutputFile decides whether the button is enabled, and OutputFiles checks
                    // it again after confirmation.
                    this._outputCommand = new ViewModelCommand(Output, CanOutputFile);
                }
                return this._outputCommand;
            }
        }
        private ViewModelCommand _outputCommand;

        /// <summary>
        /// 出力ファイルリストで出力ボタンが押下された場合の処理
        /// </summary>
        private void Output()
        {
            // The table text takes the printer name as its {0} argument.
            var message = string.Format(StringTable.Get("OutputFileTable", "OutputFile_Confirm"), this._machine.PrinterName);
            MessageBoxResult button = ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, message, MessageBoxButton.OKCancel);
            // Any result other than OK, including closing the box, leaves the window open and the
            // list intact.
            if (button != MessageBoxResult.OK) {
                return;  // [キャンセル] ボタンの処理
            }

            this.OutputFiles();
            // Closing is requested once OutputFiles returns, whether output succeeded, failed with
            // a message, or was refused by the status check.
            this.RequiredCloseWindow = true;
        }

        /// <summary>
        /// 出力ファイルリストの出力ファイルを受渡できる状態にあるかどうかを判定する
        /// </summary>
        /// <returns>受渡可能状態にあるかの判定結果</returns>
        /// <remarks>
        /// 操作状態(Operation Status)が下記の状態にあるとき出力ファイルを受渡できる
        ///  ・準備中(Preparing)
        ///  ・加工中(Milling)
        ///  ・加工終了(Finish)
        ///  ・ポーズ(Pause)
        /// 出力ファイルが1つ以上存在する
        /// </remarks>
        private bool CanOutputFile()
        {
            // An empty list can never be output, whatever the machine status.
            if (this.FileNames.Count <= 0) {
                return false;
            }

            // Any one of the four status flags is enough.
            return this._machine.IsOperationStatusReady || this._machine.IsOperationStatusMilling || this._machine.IsOperationStatusFinish || this._machine.IsOperationStatusPause;
        }

        #endregion

        #region PriorityOutputCommand

        /// <summary>
        /// 出力ファイルを優先出力するためのコマンド
        /// </summary>
        /// <returns>優先出力コマンド</returns>
        public ViewModelCommand PriorityOutputCommand {
            get {
                if (this._priorityOutputCommand == null) {
                    this._priorityOutputCommand = new ViewModelCommand(PriorityOutput, CanPriorityOutput);
                }
                return this._priorityOutputCommand;
            }
        }
        private ViewModelCommand _priorityOutputCommand;

        /// <summary>
        /// 優先出力: no model's controller has a call that outputs files ahead of the queue, so the
        /// command is never enabled and the window shows no button for it; run, it reports the
        /// unknown error.
        /// </summary>
        private void PriorityOutput()
        {
            // Executing the command only reports the unknown-error message and closes the window.
            this.PriorityOutputError();
        }

        private bool CanPriorityOutput()
        {
            // A constant false keeps the command's CanExecute false for any list or machine state.
            return false;
        }

        /// <summary>
        /// 出力ファイルリストで優先出力ボタンが押下された場合の処理 エラー。
        /// </summary>
        private void PriorityOutputError()
        {
            System.Console.WriteLine("error!");

            var message = StringTable.Get("OutputFileTable", "OutputFile_ErrorUnknown");
            ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, message);

            // The window closes after the error has been reported.
            this.RequiredCloseWindow = true;
        }

        #endregion

        #region FileDropCommand

        /// <summary>
        /// 出力ファイルリストにドロップしたときのコマンド
        /// </summary>
        /// <returns>ドロップコマンド</returns>
        public ListenerCommand<DragEventArgs> FileDropCommand {
            get {
                if (this._fileDropCommand == null) {
                    // Receives the raw DragEventArgs from the view's drop event binding.
                    this._fileDropCommand = new ListenerCommand<DragEventArgs>(FileDrop);
                }
                return this._fileDropCommand;
            }
        }
        private ListenerCommand<DragEventArgs> _fileDropCommand;

        /// <summary>
        /// 出力ファイルリストビューにファイルがドロップされた際の動作。ドラッグ＆ドロップでファイル追加した時のイベントハンドラの処理
        /// </summary>
        /// <param name="e">DragEventArgs</param>
        private void FileDrop(DragEventArgs e)
        {
            // Null when the drop carries no file list, for example dragged text, and then nothing
            // happens.
            var dropFiles = this.GetPathByDropFile(this, e);
            
            if (dropFiles != null) {
                // ドラッグ＆ドロップしたファイルが出力ファイル形式かチェック
                var viewFileExtensions = new List<string> { ".rml", ".prn", ".nc", ".ncd", ".nct", ".txt" };
                foreach (var dropFile in dropFiles) {
                    // A path without an extension gives "", which is not in the list and is
                    // rejected.
                    var ext = Path.GetExtension(dropFile).ToLower(); // 拡張子取得
                    // All or nothing: one unsupported file rejects the whole drop before any path
                    // is added.
                    if (!viewFileExtensions.Contains(ext)) {
                        var message = StringTable.Get("MainTable", "Main_InvalidFileFormat");
                        ShowMessageUtility.ShowWarningMessage(ShowMessageUtility.GetActiveWindow(), this.Title, string.Empty, string.Empty, message);
                        return;
                    }
                }

                // ドロップファイルをリストに追加
                foreach (var dropFile in dropFiles) {
                    // Appended in drop order with no duplicate check.
                    this.FileNames.Add(dropFile);
                }
            }
        }
        
        private string[] GetPathByDropFile(object sender, DragEventArgs e)
        {
            // With autoConvert true, the data is read as a file list; the "as" cast gives null if
            // it is not a string array.
            return e.Data.GetDataPresent(DataFormats.FileDrop, true) ? e.Data.GetData(DataFormats.FileDrop, true) as string[] : null;
        }
        #endregion
    }
}
