/*
 * Backs a camera settings window for one milling machine. The constructor takes that machine's
 * camera, subscribes to its status changes and starts InitializeAsync without waiting for it.
 * InitializeAsync lists the devices that are free or already belong to this camera; if this
 * camera's device is among them, it restores the device's resolution and flip state into the bound
 * properties. The selection-changed commands rebuild the resolution list and reopen the camera
 * only when the selected device or resolution differs from what is open, and Disconnect closes the
 * camera and clears the selection. CanSelectCameraSetting and CanDisconnectCamera are re-raised
 * when the device list finishes loading and whenever the camera status changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using RALTEMEX;
using Livet;
using Livet.Commands;
using Livet.EventListeners;
using Livet.Messaging;
using Livet.Messaging.IO;
using VPDWX.Models;
using VPDWX.Utilities;

namespace VPDWX.ViewModels
{
    public class DWXCameraWindowViewModel : Common.ViewModelBase
    {
        /// <summary>
        /// 表示できる解像度の最小横幅
        /// </summary>
        private const int RESOLUTION_MIN_WIDTH = 640;

        /// <summary>
        /// 表示できる解像度の最大横幅
        /// </summary>
        private const int RESOLUTION_MAX_WIDTH = 1280;

        /// <summary>
        /// 表示できる解像度の最小縦幅
        /// </summary>
        private const int RESOLUTION_MIN_HEIGHT = 480;

        /// <summary>
        /// 表示できる解像度の最大縦幅
        /// </summary>
        private const int RESOLUTION_MAX_HEIGHT = 720;

        #region Fields
        /// <summary>
        /// The machine's camera, set once in the constructor. Every command and availability check
        /// works through it, and the Camera property wraps it.
        /// </summary>
        private DWXCamera _camera = null;
        #endregion Fields

        #region Properites

        /// <summary>
        /// Window のタイトルです
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 録画先のフォルダのパスです
        /// </summary>
        private readonly string _recordingFolderPath = string.Empty;

        /// <summary>
        /// 選択可能なカメラデバイスの情報リスト
        /// </summary>
        public ObservableSynchronizedCollection<ICameraInfo> DeviceList { get; set; } = new ObservableSynchronizedCollection<ICameraInfo>();

        /// <summary>
        /// 選択可能な解像度
        /// </summary>
        public ObservableSynchronizedCollection<DWXCameraResolution> ResolutionList { get; set; } = new ObservableSynchronizedCollection<DWXCameraResolution>();

        /// <summary>
        /// 対象の加工機のカメラ
        /// </summary>
        public DWXCamera Camera
        {
            get { return this._camera; }

            // Raises PropertyChanged only when a different instance is assigned.
            set
            {
                if (this._camera == value) return;
                this._camera = value;
                this.RaisePropertyChanged(nameof(this.Camera));
            }
        }

        /// <summary>
        /// 現在選択されているカメラデバイス
        /// </summary>
        public ICameraInfo SelectedCameraInfo
        {
            get => _SelectedCameraInfo;
            set
            {
                if (_SelectedCameraInfo == value) return;
                _SelectedCameraInfo = value;
                this.RaisePropertyChanged(nameof(this.SelectedCameraInfo));
            }
        }
        private ICameraInfo _SelectedCameraInfo = null;

        /// <summary>
        /// 現在選択されている解像度
        /// </summary>
        public DWXCameraResolution SelectedResolution
        {
            get => _SelectedResolution;
            set
            {
                if (_SelectedResolution == value) return;
                _SelectedResolution = value;
                this.RaisePropertyChanged(nameof(this.SelectedResolution));
            }
        }
        private DWXCameraResolution _SelectedResolution = null;

        /// <summary>
        /// Whether the device list has been loaded (SetDeviceList has run).
        /// </summary>
        public bool IsCompletedLoadingDeviceList { get; private set; }

        /// <summary>
        /// カメラの設定を変更できる状態か
        /// </summary>
        public bool CanSelectCameraSetting
        {
            get
            {
                // With no camera the null-conditional yields null, and null == false is false, so
                // settings stay locked. They also stay locked while the camera records, and until
                // SetDeviceList has set the loading flag.
                return (this._camera?.IsRecording == false && this.IsCompletedLoadingDeviceList == true);
            }
        }

        /// <summary>
        /// カメラを切断することができるか
        /// </summary>
        public bool CanDisconnectCamera
        {
            get
            {
                // Only the Ready status allows disconnecting; a null camera yields false.
                return (this._camera?.CameraStatus == CameraStatus.Ready);
            }
        }

        /// <summary>
        /// 水平反転処理を有効にするか
        /// </summary>
        public bool EnableHorizontalFlip
        {
            get => _enableHorizontalFlip;
            set
            {
                if (_enableHorizontalFlip == value) return;
                _enableHorizontalFlip = value;
                this.RaisePropertyChanged(nameof(this.EnableHorizontalFlip));
            }
        }
        private bool _enableHorizontalFlip = false;

        /// <summary>
        /// 垂直反転処理を有効にするか
        /// </summary>
        public bool EnableVerticalFlip
        {
            get => _enableVerticalFlip;
            set
            {
                if (_enableVerticalFlip == value) return;
                _enableVerticalFlip = value;
                this.RaisePropertyChanged(nameof(this.EnableVerticalFlip));
            }
        }

        private bool _enableVerticalFlip = false;

        #endregion Properites

        #region Commands

        public ViewModelCommand CameraSelectionChangedCommand
        {
            get
            {
                if (this._CameraSelectionChangedCommand == null)
                {
                    this._CameraSelectionChangedCommand = new ViewModelCommand(CameraSelectionChanged);
                }
                return this._CameraSelectionChangedCommand;
            }
        }

        private ViewModelCommand _CameraSelectionChangedCommand = null;

        /// <summary>
        /// Rebuilds the resolution list for the newly chosen device, then opens the camera with the
        /// selected resolution. Opening is skipped when no resolution is selected. It is also
        /// skipped when the same device, matched by SymbolicLink, is already open with an identical
        /// resolution, so picking the current combination again does not reopen it. Because the
        /// method is async void, the caller cannot await the Open call.
        /// </summary>
        public async void CameraSelectionChanged()
        {
            if (this.SelectedCameraInfo?.Name == null) return;

            // CalcResolutionList runs on the chosen device's camera before that device's
            // Resolutions are read and filtered, the same order InitializeAsync uses.
            CameraManager.Instance.Camera(SelectedCameraInfo).CalcResolutionList();
            // The chosen camera's resolutions are offered, as InitializeAsync offers the current one's.
            this.SetResolutionList(this.GetTargetCameraResolutionList(this.SelectedCameraInfo));
            ICameraResolution selectedCameraResolution = this.SelectedResolution?.CameraResolution;  // CameraSelectionChanged() が同時に複数回呼び出された時のため
            ICameraResolution cameraResolution = this.Camera?.CurrentCameraResolution;
            // Example: the selected device has the open camera's SymbolicLink and both resolutions
            // are MJPG, 30 fps, 1280x720. The result is true and no reopen happens, while a
            // different width alone makes it false.
            bool isSameCamera = this.IsSameCamera(this.SelectedCameraInfo, this._camera?.CurrentCameraInfo) &&
                                this.IsSameResolution(selectedCameraResolution, cameraResolution);
            if ((this.SelectedResolution == null) || isSameCamera) return;
            await this._camera.Open(this.SelectedCameraInfo, selectedCameraResolution);
        }

        public ViewModelCommand ResolutionSelectionChangedCommand
        {
            get
            {
                if (this._ResolutionSelectionChangedCommand == null)
                {
                    this._ResolutionSelectionChangedCommand = new ViewModelCommand(ResolutionSelectionChanged);
                }
                return this._ResolutionSelectionChangedCommand;
            }
        }

        private ViewModelCommand _ResolutionSelectionChangedCommand = null;

        /// <summary>
        /// Handles a change of resolution only. Unlike CameraSelectionChanged it leaves the
        /// resolution list as it is, then applies the same skip rules before opening the camera.
        /// </summary>
        public async void ResolutionSelectionChanged()
        {
            if (this.SelectedCameraInfo?.Name == null) return;
            CameraManager.Instance.Camera(SelectedCameraInfo);
            ICameraResolution selectedCameraResolution = this.SelectedResolution?.CameraResolution;  // CameraSelectionChanged() が同時に複数回呼び出された時のため
            ICameraResolution cameraResolution = this.Camera?.CurrentCameraResolution;
            bool isSameCamera = this.IsSameCamera(this.SelectedCameraInfo, this._camera?.CurrentCameraInfo) &&
                                this.IsSameResolution(selectedCameraResolution, cameraResolution);
            if ((this.SelectedResolution == null) || isSameCamera) return;

            await this._camera.Open(this.SelectedCameraInfo, selectedCameraResolution);
        }

        public ViewModelCommand FlipSettingChangedCommand
        {
            get
            {
                if (this._flipSettingChangedCommand == null)
                {
                    this._flipSettingChangedCommand = new ViewModelCommand(FlipSettingChanged);
                }
                return this._flipSettingChangedCommand;
            }
        }

        private ViewModelCommand _flipSettingChangedCommand = null;

        /// <summary>
        /// Maps the two check boxes to one FlipType: both on gives VerticalAndHorizontal, one on
        /// gives that direction, and neither gives None.
        /// </summary>
        public async void FlipSettingChanged()
        {
            FlipType flipType = FlipType.None;
            if (this.EnableHorizontalFlip && this.EnableVerticalFlip)
            {
                flipType = FlipType.VerticalAndHorizontal;
            }
            else if (this.EnableHorizontalFlip)
            {
                flipType = FlipType.Horizontal;
            }
            else if (this.EnableVerticalFlip)
            {
                flipType = FlipType.Vertical;
            }
            else
            {
                flipType = FlipType.None;
            }

            // Stored on the camera before flipping, because InitializeAsync reads CurrentFlipType
            // to restore both check boxes when the window is built again.
            this._camera.CurrentFlipType = flipType;
            await this._camera.FlipImage(flipType);
        }

        public ViewModelCommand DisconnectCommand
        {
            get
            {
                if (this._disconnectCommand == null)
                {
                    this._disconnectCommand = new ViewModelCommand(Disconnect);
                }
                return this._disconnectCommand;
            }
        }

        private ViewModelCommand _disconnectCommand = null;

        /// <summary>
        /// Runs only when a resolution is selected; with none, the camera is not closed and nothing
        /// is reset.
        /// </summary>
        public async void Disconnect()
        {
            if (this.SelectedResolution != null)
            {
                await this._camera.Close();
                this.ResolutionList.Clear();  // Closeを呼んだのちにクリアすること
                this._camera.ResetCurrentMachineCameraHistory();  // OpenしたCameraのプロパティをリセットして、解像度選択から解像度を削除する
                this.SelectedCameraInfo = null;  // カメラの選択を解除する
                // The Camera reference has not changed, so its setter would not notify. Raising
                // the property directly makes bindings reread the camera's properties after the
                // reset.
                this.RaisePropertyChanged(nameof(this.Camera));
            }
        }

        public ViewModelCommand OpenRecordingFolderCommand
        {
            get
            {
                if (this._openRecordingFolderCommand == null)
                {
                    // The command's can-execute predicate; a null or empty folder path disables
                    // it.
                    this._openRecordingFolderCommand = new ViewModelCommand(OpenRecordingFolder, () => this.CanOpenRecordingFolder);
                }
                return this._openRecordingFolderCommand;
            }
        }

        private ViewModelCommand _openRecordingFolderCommand = null;

        public bool CanOpenRecordingFolder => !string.IsNullOrEmpty(this._recordingFolderPath);

        /// <summary>
        /// Passes the folder path to Process.Start. Any exception it throws is caught and
        /// discarded, so a failed open leaves the window as it was.
        /// </summary>
        private void OpenRecordingFolder()
        {
            if (string.IsNullOrEmpty(this._recordingFolderPath)) return;
            try
            {
                System.Diagnostics.Process.Start(this._recordingFolderPath);
            }
            catch
            {
            }
        }

        #endregion Commands

        #region private method
        /// <summary>
        /// Devices match by SymbolicLink alone. Two null infos, or two infos with null links, count
        /// as the same.
        /// </summary>
        private bool IsSameCamera(ICameraInfo cameraInfoA, ICameraInfo cameraInfoB)
        {
            return cameraInfoA?.SymbolicLink == cameraInfoB?.SymbolicLink;
        }

        /// <summary>
        /// Equal only when FourCC, Fps, Width and Height all match. Two null resolutions compare
        /// equal, while null against a non-null one does not.
        /// </summary>
        private bool IsSameResolution(ICameraResolution resolutionA, ICameraResolution resolutionB)
        {
            return
                resolutionA?.FourCC == resolutionB?.FourCC &&
                resolutionA?.Fps == resolutionB?.Fps &&
                resolutionA?.Width == resolutionB?.Width &&
                resolutionA?.Height == resolutionB?.Height;
        }

        /// <summary>
        /// 選択可能なデバイス情報のリストを取得します
        /// </summary>
        /// <returns> 選択可能なデバイス情報のリスト </returns>
        private List<ICameraInfo> GetSelectableCameraInfoList()
        {
            // Keeps a device when it is this machine's current device or when its camera is not
            // Opened, so a device opened for another machine is left out. InitializeAsync runs
            // this on a thread-pool thread.
            var cameraManager = CameraManager.Instance;

            var cameraInfoList = cameraManager.GetCameraInfoList().ToList();
            List<ICameraInfo> selectableCameraInfoList = new List<ICameraInfo>();
            foreach (var cameraInfo in cameraInfoList)
            {
                var camera = cameraManager.Camera(cameraInfo);
                bool isSameCamera = this.IsSameCamera(this._camera?.CurrentCameraInfo, cameraInfo);
                if (isSameCamera || camera.Opened == false)
                {
                    selectableCameraInfoList.Add(cameraInfo);
                }
            }
            return selectableCameraInfoList;
        }
        /// <summary>
        /// カメラデバイスのリストを設定します
        /// </summary>
        /// <param name="cameraInfoList"> 選択可能なデバイスのリスト </param>        
        private void SetDeviceList(List<ICameraInfo> cameraInfoList)
        {
            // Cleared before adding so repeated loads don't duplicate entries. The loading flag
            // and CanSelectCameraSetting are raised only after the list is filled.
            this.DeviceList.Clear();
            foreach (var cameraInfo in cameraInfoList)
            {
                this.DeviceList.Add(cameraInfo);
            }

            this.IsCompletedLoadingDeviceList = true;
            this.RaisePropertyChanged(nameof(this.IsCompletedLoadingDeviceList));
            this.RaisePropertyChanged(nameof(this.CanSelectCameraSetting));
        }

        /// <summary>
        /// 選択可能な解像度のリストを設定します
        /// </summary>
        /// <param name="cameraResolutionList"> 選択可能な解像度のリスト </param>
        private void SetResolutionList(List<ICameraResolution> cameraResolutionList)
        {
            // Cleared first, so callers replace the list rather than append to it; each entry
            // wraps one resolution for display.
            this.ResolutionList.Clear();
            foreach (var cameraResolution in cameraResolutionList)
            {
                DWXCameraResolution resolution = new DWXCameraResolution(cameraResolution);
                this.ResolutionList.Add(resolution);
            }
        }

        /// <summary>
        /// 優先表示する解像度であるかどうか
        /// </summary>
        private bool IsPreferredResolution(ICameraResolution cameraResolution)
        {
            // Matches exact width and height pairs: 800x600 is preferred, for example, while
            // 1024x768 is not.
            var result =
                (cameraResolution.Width == 640 && cameraResolution.Height == 480) ||
                (cameraResolution.Width == 800 && cameraResolution.Height == 600) ||
                (cameraResolution.Width == 1280 && cameraResolution.Height == 720);
            return result;
        }

        /// <summary>
        /// 表示できる解像度であるかどうか
        /// </summary>
        private bool IsSelectableResolution(ICameraResolution cameraResolution)
        {
            // Bounds are inclusive: 640 to 1280 wide and 480 to 720 high. Example: 960x540 passes,
            // 1920x1080 fails on both, and 1280x800 fails on height.
            bool result =
                RESOLUTION_MIN_WIDTH <= cameraResolution.Width && cameraResolution.Width <= RESOLUTION_MAX_WIDTH &&
                RESOLUTION_MIN_HEIGHT <= cameraResolution.Height && cameraResolution.Height <= RESOLUTION_MAX_HEIGHT;

            return result;
        }

        /// <summary>
        /// MJPG 30fpsの表示対象の解像度のリストを取得します
        /// </summary>
        /// <param name="cameraInfo">カメラデバイスの情報</param>
        private List<ICameraResolution> GetTargetCameraResolutionList(ICameraInfo cameraInfo)
        {
            // A null device or null Resolutions yields an empty list, which SetResolutionList
            // turns into an empty ResolutionList.
            if (cameraInfo?.Resolutions == null)
            {
                return new List<ICameraResolution>();
            }
            List<ICameraResolution> selectableResolutionList = new List<ICameraResolution>();
            List<ICameraResolution> preferredResolutionList = new List<ICameraResolution>();
            foreach (var resolution in cameraInfo.Resolutions)
            {
                // Only MJPG at 30 fps is considered, and a preferred size is never also put in the
                // selectable list.
                if (resolution.FourCC == "MJPG" && resolution.Fps == 30)
                {
                    if (IsPreferredResolution(resolution))
                    {
                        preferredResolutionList.Add(resolution);
                    }
                    else if (IsSelectableResolution(resolution))
                    {
                        selectableResolutionList.Add(resolution);
                    }
                }
            }

            // 解像度 640x480 と 800x600 と 1280x720 があれば、優先的に表示する。
            if (preferredResolutionList.Count > 0)
            {
                // Example: with MJPG 30 fps modes 640x480, 1024x576 and 1280x720, the result is
                // 640x480 and 1280x720. A size like 1024x576 is offered only when no preferred
                // size exists.
                return preferredResolutionList;
            }

            // 表示できる解像度が存在すれば、それを表示する
            return selectableResolutionList;
        }

        /// <summary>
        /// Hooked by the constructor's listener to the camera's CameraStatus changes. It re-raises
        /// both availability properties so bound controls evaluate them again.
        /// </summary>
        private void OnCameraStatusChanged(object sender, PropertyChangedEventArgs eventArgs)
        {
            // カメラ設定の状態とカメラの切断状態のプロパティを更新する
            this.RaisePropertyChanged(nameof(this.CanSelectCameraSetting));
            this.RaisePropertyChanged(nameof(this.CanDisconnectCamera));
        }
        #endregion
        /// <summary>
        /// Loads the selectable devices off the UI thread, then fills DeviceList. If this machine's
        /// current device is in the list, it recomputes that device's resolutions, selects the
        /// device, picks the entry matching the open resolution and sets the flip check boxes from
        /// CurrentFlipType. Otherwise it clears every selection.
        /// </summary>
        public async Task InitializeAsync()
        {
            var list = await Task.Run(() => this.GetSelectableCameraInfoList());
            this.SetDeviceList(list);

            if (list.Any(cameraInfo => this.IsSameCamera(cameraInfo, this._camera?.CurrentCameraInfo)))
            {
                var selectedCameraInfo = list.First(cameraInfo => this.IsSameCamera(cameraInfo, this._camera?.CurrentCameraInfo));

                var camera = CameraManager.Instance.Camera(selectedCameraInfo);
                camera.CalcResolutionList();
                var resolutionList = this.GetTargetCameraResolutionList(selectedCameraInfo);
                this.SetResolutionList(resolutionList);
                this.SelectedCameraInfo = selectedCameraInfo;
                var currentWidth = this._camera.CurrentCameraResolution.Width;
                var currentHeight = this._camera.CurrentCameraResolution.Height;
                // Matches on width and height only, because the list already holds only MJPG 30
                // fps entries. If no entry has that size, indexing [0] throws
                // ArgumentOutOfRangeException.
                this.SelectedResolution = ResolutionList
                    .Where(r => r.CameraResolution.Width == currentWidth && r.CameraResolution.Height == currentHeight)
                    .ToList()[0];

                // VerticalAndHorizontal sets both check boxes; Horizontal or Vertical sets just
                // one.
                this.EnableHorizontalFlip = this._camera.CurrentFlipType == FlipType.Horizontal || this.Camera.CurrentFlipType == FlipType.VerticalAndHorizontal;
                this.EnableVerticalFlip = this._camera.CurrentFlipType == FlipType.Vertical || this.Camera.CurrentFlipType == FlipType.VerticalAndHorizontal;
            }
            else
            {
                this.SelectedCameraInfo = null;
                this.ResolutionList.Clear();
                this.SelectedResolution = null;
                this.EnableHorizontalFlip = false;
                this.EnableVerticalFlip = false;
            }
        }

        /// <summary>
        /// selectedMachineIndex indexes Model.MillingMachineList and must be in range.
        /// Initialization is started but not awaited, so the constructor returns before DeviceList
        /// is filled.
        /// </summary>
        public DWXCameraWindowViewModel(int selectedMachineIndex)
        {
            // CameraManagerにインスタンスを生成させる
            _ = CameraManager.Instance;
            var machine = Model.MillingMachineList[selectedMachineIndex];
            this._camera = machine.Camera;
            // Ends with the view model, which the window disposes when it closes.
            this.CompositeDisposable.Add(new PropertyChangedEventListener(this._camera)
            {
                { () => this._camera.CameraStatus, this.OnCameraStatusChanged },
            });

            var windowTitle = StringTable.Get("CameraFunction", "CameraFunction_Title");
            // Joins the localized window title and the machine's printer name with " - ".
            this.Title = $"{windowTitle} - {machine.PrinterName}";

            // Read once here; the field is readonly, so CanOpenRecordingFolder keeps the same
            // value for the window's lifetime.
            this._recordingFolderPath = this._camera.GetVideoFolderPath();

            _ = this.InitializeAsync();
        }

        /// <summary>
        /// 表示するときに使う情報を保持するクラス
        /// </summary>
        public class DWXCameraResolution
        {
            public string DisplayName { get; private set; }
            public ICameraResolution CameraResolution { get; private set; }
            public DWXCameraResolution(ICameraResolution cameraResolution)
            {
                // Built from width, height and fps, so 1280x720 at 30 fps shows as "1280x720
                // 30fps". The wrapped resolution is kept for opening the camera.
                this.DisplayName = $"{cameraResolution.Width}x{cameraResolution.Height} {cameraResolution.Fps}fps";
                this.CameraResolution = cameraResolution;
            }
        }
    }
}
