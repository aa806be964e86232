/*
 * Records video from a milling machine's camera and, when a recording is stopped with saving,
 * turns it into a short error clip that is uploaded and reported through
 * ErrorVideoUploadCompletedEvent. Open closes any current camera, gets one from CameraManager,
 * wires its events and opens it on a worker thread; OnOpened then stores the device-to-camera
 * history, applies the flip and starts preview. StartRecording picks a per-job file and a matching
 * short-clip path. StopRecording and StopRecordingWithFileSave set _needToDeleteRecordedVideo and
 * RecordedVideoPath before stopping, and OnVideoSaved reads them to either delete the file or cut
 * the last 40 seconds, upload the clip and prune the folder.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using RALTEMEX;
using JalreTra.Cloud.Azure;
using JalreTra.Utilities;

using Livet;

using Microsoft.WindowsAPICodePack.Shell;

using OpenCvSharp;

using VPDWX.Utilities;

using Settings = VPDWX.Properties.Settings;

#endregion

namespace VPDWX.Models
{
    /// <summary>
    /// Wraps one ICamera for its owning MillingMachine and exposes camera state as notifying
    /// properties, so a view can bind to status, preview image and the chosen resolution and flip.
    /// </summary>
    public class DWXCamera : NotificationObject
    {
        #region Events

        /// <summary>
        /// Raised from the OnVideoSaved background task after an upload attempt, with the owning
        /// machine, the error ID and parameter captured at stop time, and the uploaded path; the
        /// path is an empty string when the machine has no IoT client.
        /// </summary>
        public event Action<MillingMachine, int, int, string> ErrorVideoUploadCompletedEvent;

        #endregion Events

        #region Constants

        /// <summary>
        /// Tag passed to Utility.DebugPrint by the camera event handlers.
        /// </summary>
        private const string TAG = "DWXCamera";

        /// <summary>
        /// First part of every recorded file name, which FreeUpErrorVideoDirectory relies on when
        /// it groups files by their first two underscore-separated parts.
        /// </summary>
        private const string _videoFileNamePrefix = "DGSRecorder";

        /// <summary>
        /// Extra time StopRecordingWithFileSave keeps recording before it stops, so the saved clip
        /// also shows what happened after the error.
        /// </summary>
        private const int AdditionalRecordingTime_MilliSec = 10000;

        /// <summary>
        /// Longest clip length in seconds; OnVideoSaved cuts longer recordings down to their last
        /// 40 seconds.
        /// </summary>
        private const double TotalErrorRecordingTime_Sec = 40;

        /// <summary>
        /// Error ID read from the machine in StopRecordingWithFileSave and passed on by
        /// ErrorVideoUploadCompletedEvent.
        /// </summary>
        private int _errorId;

        /// <summary>
        /// Error parameter captured together with _errorId.
        /// </summary>
        private int _errorParameter;

        /// <summary>
        /// Machine that supplies the serial number, model name, device ID, recording job, error
        /// information and IoT client used throughout this class.
        /// </summary>
        private MillingMachine _ownerMillingMachine;

        #endregion Constants

        #region Fields

        /// <summary>
        /// Set true by StopRecording and false by StopRecordingWithFileSave; OnVideoSaved uses it
        /// to choose between deleting the recorded file and turning it into an error clip.
        /// </summary>
        private bool _needToDeleteRecordedVideo;

        #endregion Fields

        #region Error Filter Properties

        /// <summary>
        /// Error IDs for which IsRecordingTargetError returns true.
        /// </summary>
        private readonly List<ushort> TargetErrors = new List<ushort>
        {
            0x1000, // 4096
            0x1006, // 4102
            0x1018, // 4120
            0x1019, // 4121
            0x101A, // 4122
            0x101B, // 4123
            0x101C, // 4124
            0x101D, // 4125
            0x101E, // 4126
            0x101F, // 4127
            0x1020, // 4128
            0x1021, // 4129
            0x1022, // 4130
            0x1023, // 4131
            0x1024, // 4132
            0x1025, // 4133
            0x1026, // 4134
            0x1027, // 4135
            0x1028, // 4136
            0x1029, // 4137
            0x102A, // 4138
            0x102B, // 4139
            0x102C, // 4140
            0x102D, // 4141
            0x102E, // 4142
            0x1033, // 4147
            0x1034, // 4148
            0x1038, // 4152
            0x103A, // 4154
            0x103D, // 4157
            0x1049, // 4169
            0x104A, // 4170
            0x104E, // 4174
            0x104F, // 4175
            0x105E, // 4190
        };

        #endregion Error Filter Properties

        #region Recorded File Locks Resolve Properties

        private SemaphoreSlim SemaphoreSlim = new SemaphoreSlim(initialCount: 1, maxCount: 1);

        /// <summary>
        /// Path of the recording being stopped, stored before the camera is told to stop so
        /// OnVideoSaved knows which file to delete or cut.
        /// </summary>
        public string RecordedVideoPath { get; set; } = "";

        #endregion Recorded File Locks Resolve Properties

        #region Old Recorded File Removal

        private readonly CountdownEvent condition = new CountdownEvent(0);

        #endregion Old Recorded File Removal

        #region Short Error Properties

        /// <summary>
        /// Short-clip path for the recording in progress; empty when nothing is recording, and
        /// cleared again by both stop methods and ResetCamera.
        /// </summary>
        public string CurrentShortErrorVideoPath { get; set; } = "";

        /// <summary>
        /// Short-clip path kept by StopRecordingWithFileSave for OnVideoSaved, since
        /// CurrentShortErrorVideoPath is cleared at stop time; the background task clears it after
        /// an upload attempt.
        /// </summary>
        private string _shortErrorVideoPath = "";

        #endregion Short Error Properties

        #region Recorded File Path

        /// <summary>
        /// Only stores the owner; no camera exists until Open succeeds.
        /// </summary>
        public DWXCamera(MillingMachine _millingMachine)
        {
            _ownerMillingMachine = _millingMachine;
        }

        /// <summary>
        /// Returns a new GUID string on every read, so each short-clip name is unique.
        /// </summary>
        public static string PostfixErrorVideoFilename => Guid.NewGuid().ToString();

        /// <summary>
        /// Builds the short-clip path next to the recording by adding an underscore and a GUID
        /// before the extension: for example dir/DGSRecorder_42.mp4 becomes
        /// dir/DGSRecorder_42_&lt;guid&gt;.mp4.
        /// </summary>
        private string GetErrorFileNameShort(string LongFileName)
        {
            var FileName = Path.Combine(Path.GetDirectoryName(LongFileName), Path.GetFileNameWithoutExtension(LongFileName) + "_" + PostfixErrorVideoFilename + Path.GetExtension(LongFileName));

            Utility.DebugPrint(this.GetType().ToString(), "Short File Name: " + FileName);

            return FileName;
        }

        /// <summary>
        /// Deletes recordings oldest first, together with the clips cut from them, until
        /// NeedDeleteVideos says the folder is small enough; any exception is sent to telemetry and
        /// ends the cleanup.
        /// </summary>
        private void FreeUpErrorVideoDirectory()
        {
            var Directory = GetVideoFolderPath();
            var SearchPattern = "*.mp4";

            try
            {
                var directory = new DirectoryInfo(Directory);

                // The folder is listed again on each pass so the size check sees the result of the
                // previous deletion.
                while (true)
                {
                    var videoFiles = directory.GetFiles(SearchPattern, SearchOption.TopDirectoryOnly);

                    // Past this check, the oldest file's name is cut to its first two underscore
                    // parts: both DGSRecorder_42 and DGSRecorder_42_<guid> give DGSRecorder_42, so
                    // a recording and its short clips are deleted together. The oldest file always
                    // matches its own key, so each pass removes at least one file.
                    if (!NeedDeleteVideos(videoFiles))
                    {
                        return;
                    }

                    // 오래된 동영상파일(원래 파일과 그를 자른 파일들)로 부터 원본 파일명을 추정한다.
                    var originalVideoFileName = String.Join(@"_", Path.GetFileNameWithoutExtension(videoFiles.OrderBy(video => video.CreationTime).FirstOrDefault()?.Name).Split('_').Take(2));

                    // 오래된 동영상파일(원래 파일과 그를 자른 파일들)을 모두 삭제한다.
                    foreach (var video in videoFiles.Where(x => String.Join(@"_", Path.GetFileNameWithoutExtension(x.Name).Split('_').Take(2)) == originalVideoFileName))
                    {
                        if (video != null)
                        {
                            video.Delete();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
            }
        }

        /// <summary>
        /// Cleanup is needed only when there are more than two .mp4 files and their total size is
        /// above Settings.RecordingFolderMaxGBSize: for example, three files totaling 5 GB with a
        /// limit of 4 give true, while two files of any size give false.
        /// </summary>
        private bool NeedDeleteVideos(FileInfo[] videoFiles)
        {
            try
            {
                // 동영상 파일 개수 체크
                if (videoFiles.Count() <= 2)
                {
                    return false;
                }

                // 폴더 전체 GB 체크
                var sizeGB = videoFiles.Sum(file => file.Length) / 1024.0 / 1024.0 / 1024.0;
                if (sizeGB <= Settings.Default.RecordingFolderMaxGBSize)
                {
                    return false;
                }
            }
            catch
            {
                // Any failure while counting or sizing the files counts as no cleanup needed.
                return false;
            }

            return true;
        }
        #endregion  

        #region Camera Field

        #region Flip Type Field

        private FlipType _currentFlipType;
        /// <summary>
        /// Flip to apply when the camera opens; OnOpened passes it to FlipImage, and the setter
        /// raises a change notification only when the value differs.
        /// </summary>
        public FlipType CurrentFlipType
        {
            get { return _currentFlipType; }
            set
            {
                if (_currentFlipType == value)
                {
                    return;
                }

                _currentFlipType = value;
                RaisePropertyChanged();
            }
        }

        #endregion Flip Type Field

        private ICamera _camera;
        /// <summary>
        /// Setter always raises a change notification, even for the same instance; ResetCamera
        /// clears the backing field directly, so no notification is raised then.
        /// </summary>
        public ICamera Camera
        {
            get
            {
                return _camera;
            }
            set
            {
                _camera = value;
                RaisePropertyChanged();
            }
        }

        private ICameraInfo _currentCameraInfo;
        public ICameraInfo CurrentCameraInfo
        {
            get
            {
                return _currentCameraInfo;
            }
            set
            {
                if (_currentCameraInfo == value)
                {
                    return;
                }

                _currentCameraInfo = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Read through from the camera, or NotAvailable when there is none; OnStatusChanged raises
        /// the notification for this computed property.
        /// </summary>
        public CameraStatus CameraStatus
        {
            get
            {
                if (_camera != null)
                {
                    return _camera.Status;
                }

                return CameraStatus.NotAvailable;
            }
        }

        private ICameraResolution _currentCameraResolution;
        public ICameraResolution CurrentCameraResolution
        {
            get
            {
                return _currentCameraResolution;
            }
            set
            {
                if (_currentCameraResolution == value)
                {
                    return;
                }

                _currentCameraResolution = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Null when no camera is open, so a bound view shows nothing.
        /// </summary>
        public System.Windows.Media.ImageSource PreviewImageSource
        {
            get
            {
                if (_camera != null)
                {
                    return _camera.PreviewImageSource;
                }

                return null;
            }
        }

        public bool IsNotAvailable
        {
            get
            {
                return _camera == null || _camera.Status == CameraStatus.NotAvailable;
            }
        }

        /// <summary>
        /// False when there is no camera or its status is NotAvailable, whatever the camera's own
        /// Previewing flag says.
        /// </summary>
        public bool IsPreviewing
        {
            get
            {
                if (_camera != null)
                {
                    if (IsNotAvailable)
                    {
                        return false;
                    }

                    return _camera.Previewing;
                }
                return false;
            }
        }

        public bool IsRecording
        {
            get
            {
                return _camera != null && _camera.Status == CameraStatus.Recording; ;
            }
        }

        #region 이벤트 처리 오류가 날시만 호출 되도록 하는 메서드

        /// <summary>
        /// Tells whether an error ID is one of TargetErrors.
        /// </summary>
        public bool IsRecordingTargetError(ushort errorId)
        {
            return TargetErrors.Contains(errorId);
        }

        #endregion

        #region Common Methods

        /// <summary>
        /// Builds LogDirectoryDWINDEX/ModelName/ProductSerialNumber/ErrorVideo and creates it if
        /// needed; returns an empty string when the serial number is empty or the folder cannot be
        /// created.
        /// </summary>
        public string GetVideoFolderPath()
        {
            if (string.IsNullOrEmpty(_ownerMillingMachine.ProductSerialNumber))
            {
                return string.Empty;
            }

            var folderPath = Path.Combine(Settings.Default.LogDirectoryDWINDEX, _ownerMillingMachine.ModelName, _ownerMillingMachine.ProductSerialNumber, @"ErrorVideo");

            try
            {
                if (!Directory.Exists(folderPath))
                { 
                    Directory.CreateDirectory(folderPath); 
                }
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
                return string.Empty;
            }

            return folderPath;
        }

        /// <summary>
        /// Preview image path MillingImage.jpg in the machine's log folder, set as the camera's
        /// ImagePath by StartPreview; returns empty if the folder cannot be created.
        /// </summary>
        private string GetTempCameraImagePath()
        {
            var folderPath = Path.Combine(Settings.Default.LogDirectoryDWINDEX, _ownerMillingMachine.ModelName, _ownerMillingMachine.ProductSerialNumber);

            try
            {
                if (!Directory.Exists(folderPath))
                { 
                    Directory.CreateDirectory(folderPath); 
                }
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
                return string.Empty;
            }

            return Path.Combine(folderPath, "MillingImage.jpg");
        }

        /// <summary>
        /// Names the file after the machine's recording target job, such as DGSRecorder_42.mp4, so
        /// every recording for one job uses the same path; with no job the name is
        /// DGSRecorder_.mp4. An empty directoryPath makes CreateDirectory throw, which returns an
        /// empty string.
        /// </summary>
        private string GetNewVideoFileName(string directoryPath)
        {
            try
            {
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
                return string.Empty;
            }

            var lastestJob = _ownerMillingMachine.GetRecordingTargetJob();
            var videoFileName = $"{_videoFileNamePrefix}_{lastestJob?.ID}.mp4";

            return Path.Combine(directoryPath, videoFileName);
        }

        private string GetTempVideoFilePath()
        {
            var tempFolderPath = GetVideoFolderPath();
            var newTempFilePath = GetNewVideoFileName(tempFolderPath);

            Utility.DebugPrint(this.GetType().ToString(), "Temporary Video File: " + newTempFilePath);

            return newTempFilePath;
        }

        #endregion Common Methods

        #region Methods - for Image

        /// <summary>
        /// Deletes the previous image first so a stale file is never returned, then returns the
        /// camera's ImagePath only when SaveImage reports success; otherwise, or on any exception,
        /// returns an empty string.
        /// </summary>
        public async Task<string> GetMillingImage()
        {
            try
            {
                var jpgFilePath = _camera.ImagePath;

                if (File.Exists(jpgFilePath))
                {
                    File.Delete(jpgFilePath);
                }

                var result = await _camera.SaveImage();

                if (result)
                {
                    return jpgFilePath;
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                ApplicationInsightsTelemetry.TrackException(ex);
                return string.Empty;
            }
        }

        #endregion Methods - for Image

        #region Methods - for Common Camera Functions

        /// <summary>
        /// Returns true for a null camera or a null camera ID after clearing this machine's stored
        /// camera history, which treats that as choosing no camera. Returns false when no camera is
        /// found or the requested or default resolution is not supported. A true result only means
        /// the open was started: OnOpened or OnOpenFailed report the result.
        /// </summary>
        public async Task<bool> Open(ICameraInfo cameraInfo, ICameraResolution cameraResolution)
        {
            // Any camera already open is stopped and released first, so only one camera at a time
            // is wired to this object.
            await Close();

            if (cameraInfo == null)
            {
                ResetCurrentMachineCameraHistory();
                return true;
            }

            if (cameraInfo.Id == null)
            {
                ResetCurrentMachineCameraHistory();
                return true;
            }

            Camera = CameraManager.Instance.Camera(cameraInfo);

            if (_camera == null)
            {
                return false;
            }

            CurrentCameraInfo = cameraInfo;

            _camera.ShowConsole = false;
            // Each handler is removed before it is added, so a camera instance that is opened
            // again does not call the handlers twice.
            _camera.OpenedEvent -= OnOpened;
            _camera.OpenedEvent += OnOpened;
            _camera.OpenFailedEvent -= OnOpenFailed;
            _camera.OpenFailedEvent += OnOpenFailed;
            _camera.ClosedEvent -= OnClosed;
            _camera.ClosedEvent += OnClosed;
            _camera.ImageSavedEvent -= OnImageSaved;
            _camera.ImageSavedEvent += OnImageSaved;
            _camera.VideoSavedEvent -= OnVideoSaved;
            _camera.VideoSavedEvent += OnVideoSaved;
            _camera.ErrorEvent -= OnError;
            _camera.ErrorEvent += OnError;
            _camera.DisconnectedEvent -= OnDisconnected;
            _camera.DisconnectedEvent += OnDisconnected;
            _camera.StatusChangedEvent -= OnStatusChanged;
            _camera.StatusChangedEvent += OnStatusChanged;

            // Falls back to 640x480 at 30 fps in MJPG, which must be one of the camera's exact
            // listed resolutions.
            if (cameraResolution == null)
            {
                cameraResolution = GetCameraResolution(cameraInfo, DefaultResolutionWidth, DefaultResolutionHeight, DefaultFps, "MJPG");

                if (cameraResolution == null)
                {
                    return false;
                }
            }

            var fps = (int)cameraResolution?.Fps;
            var width = (int)cameraResolution?.Width;
            var height = (int)cameraResolution?.Height;
            var fourCC = cameraResolution?.FourCC;

            CurrentCameraResolution = cameraResolution;
            // Open is run on a worker thread so the caller's thread is not blocked while the
            // device opens.
            await Task.Run(() => _camera.Open(fps: fps, width: width, height: height, fourcc: fourCC));

            return true;
        }

        /// <summary>
        /// Does nothing unless a camera exists and is open. Preview and recording are stopped
        /// before closing, and recording goes through StopRecording, so that file is marked for
        /// deletion rather than upload. After the close it waits 250 ms before detaching handlers
        /// and clearing state.
        /// </summary>
        public async Task Close()
        {
            if (_camera == null)
            {
                return;
            }

            if (!_camera.Opened)
            {
                return;
            }

            if (_camera.Previewing)
            {
                await StopPreview();
            }

            if (_camera.Status == CameraStatus.Recording)
            {
                await StopRecording();
            }

            await _camera.Close();
            await Task.Delay(250);
            ResetCamera();
        }

        public async Task StartPreview()
        {
            // Sets ImagePath before preview starts, so GetMillingImage later saves to the
            // machine's MillingImage.jpg.
            _camera.ImagePath = GetTempCameraImagePath();
            await _camera?.StartPreview();
        }

        public async Task StopPreview()
        {
            await _camera?.StopPreview();
        }

        /// <summary>
        /// Ignored without a camera or while already recording. The short-clip path is derived from
        /// the new video path before recording starts, so both share the same job-based name.
        /// </summary>
        public async Task StartRecording()
        {
            if (_camera == null)
            {
                return;
            }

            if (IsRecording)
            {
                return;
            }

            _camera.VideoPath = GetTempVideoFilePath();
            CurrentShortErrorVideoPath = GetErrorFileNameShort(_camera.VideoPath);
            await _camera.StartRecording();
        }

        /// <summary>
        /// Stops a recording whose file is not kept: the flag and RecordedVideoPath are set before
        /// the camera is stopped, so OnVideoSaved deletes that file.
        /// </summary>
        public async Task StopRecording()
        {
            if (_camera == null)
            {
                return;
            }

            if (_camera.Status != CameraStatus.Recording)
            {
                return;
            }

            _needToDeleteRecordedVideo = true;
            RecordedVideoPath = _camera.VideoPath;
            CurrentShortErrorVideoPath = "";
            await _camera.StopRecording();

            await Task.Delay(100).ConfigureAwait(true);
        }

        /// <summary>
        /// Stops a recording and keeps it as an error clip. Recording goes on for 10 more seconds
        /// first, so with the 40-second cut in OnVideoSaved the clip covers roughly 30 seconds
        /// before this call and 10 after.
        /// </summary>
        public async Task StopRecordingWithFileSave()
        {
            if (_camera == null)
            {
                return;
            }

            if (_camera.Status != CameraStatus.Recording)
            {
                return;
            }

            _needToDeleteRecordedVideo = false;

            RecordedVideoPath = _camera.VideoPath;

            // The short-clip path is moved to a private field before the public one is cleared,
            // because OnVideoSaved writes the clip there.
            _shortErrorVideoPath = CurrentShortErrorVideoPath;
            CurrentShortErrorVideoPath = "";

            await Task.Delay(AdditionalRecordingTime_MilliSec);

            // Error ID and parameter are read after the extra 10 seconds, so they are the
            // machine's values at stop time.
            _errorId = _ownerMillingMachine.ErrorInformation.ID;
            _errorParameter = _ownerMillingMachine.ErrorInformation.Parameter;

            await _camera.StopRecording();
        }

        /// <summary>
        /// Sets the text the camera draws on video frames: an ID of 0x1006 with parameter 0x2 gives
        /// "1006-0002 ". An ID of 0 or less clears the text and turns the overlay off.
        /// </summary>
        public void UpdateErrorTextOnVideoFrame()
        {
            if (_camera == null)
            {
                return;
            }

            var errorInfo = _ownerMillingMachine.ErrorInformation;

            if (errorInfo.ID > 0)
            {
                var errorMsg = string.Format("{0:X4}-{1:X4} ", errorInfo.ID, errorInfo.Parameter);

                _camera.ErrorMessage = errorMsg;
                _camera.ShouldPutErrorMessage = true;
            }
            else
            {
                _camera.ErrorMessage = string.Empty;
                _camera.ShouldPutErrorMessage = false;
            }
        }

        /// <summary>
        /// Copies frames between startTime and endTime in seconds into dstFilePath as an x264
        /// video. Returns false when the source is missing or the writer cannot open; returns true
        /// otherwise, including when the source cannot be opened for reading.
        /// </summary>
        public bool CutOutVideo(string srcFilePath, double startTime, double endTime, string dstFilePath)
        {
            if (!File.Exists(srcFilePath))
            {
                return false;
            }

            // 동영상의 재생 위치를 메서드 호출자가 결정할 수 있도록 한다
            using (VideoCapture videoCapture = VideoCapture.FromFile(srcFilePath))
            {
                if (!videoCapture.IsOpened())
                { 
                    return true;
                }

                Console.Write("Capture : " + srcFilePath + "\n");

                // 코덱 fourcc(H.264) = 'x264', fourcc(mp4v) = 'mp4v'
                var fourCC = VideoWriter.FourCC('x', '2', '6', '4');
                // Output size and fps come from the camera's current resolution rather than from
                // the source file, so a camera must still be open when this runs.
                var size = new OpenCvSharp.Size((int)_currentCameraResolution.Width, (int)_currentCameraResolution.Height);

                using (var videoWriter = new VideoWriter(dstFilePath, fourCC, (int)_currentCameraResolution.Fps, size))
                {
                    if (!videoWriter.IsOpened())
                    { 
                        return false; 
                    }

                    Console.Write("Writer : " + dstFilePath + "\n");

                    var nextPlayTime = 0.0;

                    // Seeks 200 ms before the start: a start of 15.3 s seeks to 15100 ms, and
                    // frames whose position is still below 15.3 s are read and dropped below.
                    videoCapture.Set(VideoCaptureProperties.PosMsec, startTime * 1000.0 - 200);

                    // 동영상의 시작부터 끝까지 프레임마다
                    while (true)
                    {
                        // 프레임 이미지를 새 동영상에 기록하여 마치 잘라낸 것 같은 효과를 낸다
                        var frame = new Mat();
                        videoCapture.Read(frame);
                        if (frame.Empty())
                        {
                            break;
                        }

                        // Position in seconds reported after the read; it decides whether the
                        // frame is skipped, written or ends the copy.
                        nextPlayTime = videoCapture.Get(VideoCaptureProperties.PosMsec) / 1000;

                        // 잘라낼 재생위치 바깥이면 프레임 이미지를 새 동영상에 기록하지 않는다
                        if (nextPlayTime < startTime)
                        {
                            // Each frame is a new Mat and is disposed on every path to release its
                            // native memory.
                            frame.Dispose();
                            continue;
                        }
                        // 잘라낼 재생위치 바깥이면 루프를 빠져나간다
                        else if (nextPlayTime > endTime)
                        {
                            frame.Dispose();
                            break;
                        }

                        // 프레임 이미지를 새 동영상에 기록한다
                        videoWriter.Write(frame);

                        frame.Dispose();
                    }
                }
            }

            return true;
        }

        public async Task FlipImage(FlipType flipType)
        {
            if (_camera != null)
            {
                _camera.FlipType = flipType;

                if (flipType == FlipType.None)
                {
                    await _camera.StopFlipImage();
                }
                else
                {
                    await _camera.FlipImage();
                }

                Model.CameraFlipHistory[_ownerMillingMachine.DeviceID] = (int)flipType;
            }
        }

        /// <summary>
        /// Reads the Windows Shell media duration, which is given in 100-nanosecond units, the same
        /// unit as TimeSpan ticks.
        /// </summary>
        private TimeSpan GetVideoDuration(string videoPath)
        {
            using (var shell = ShellObject.FromParsingName(videoPath))
            {
                return TimeSpan.FromTicks((long)(ulong)shell.Properties.System.Media.Duration.ValueAsObject);
            }
        }

        #endregion Methods - for Common Camera Functions

        #region Methods - for Camera Status of DWX

        /// <summary>
        /// Returns the first listed resolution that matches width, height, fps and FourCC exactly,
        /// or null if none does.
        /// </summary>
        public ICameraResolution GetCameraResolution(ICameraInfo cameraInfo, int width, int height, int fps, string fourCC = "MJPG")
        {
            var result = cameraInfo.Resolutions.Where(
                resolution => resolution.Width == width &&
                resolution.Height == height &&
                resolution.Fps == fps &&
                resolution.FourCC == fourCC).FirstOrDefault();

            return result;
        }

        /// <summary>
        /// Resets only the entries that already exist for this device: connection to an empty
        /// string, resolution to null and flip to None. A null history dictionary is skipped.
        /// </summary>
        private void ResetCameraHistory(string deviceId)
        {
            if (Model.CameraConnectionHistory?.ContainsKey(deviceId) ?? false)
            {
                Model.CameraConnectionHistory[deviceId] = "";
            }

            if (Model.CameraResolutionHistory?.ContainsKey(deviceId) ?? false)
            {
                Model.CameraResolutionHistory[deviceId] = null;
            }

            if (Model.CameraFlipHistory?.ContainsKey(deviceId) ?? false)
            {
                Model.CameraFlipHistory[deviceId] = (int)FlipType.None;
            }
        }

        public void ResetCurrentMachineCameraHistory()
        {
            ResetCameraHistory(_ownerMillingMachine.DeviceID);
        }

        /// <summary>
        /// Detaches every handler that Open attached, then clears the camera, info and resolution
        /// fields directly without change notifications.
        /// </summary>
        private void ResetCamera()
        {
            if (_camera != null)
            {
                _camera.OpenedEvent -= OnOpened;
                _camera.OpenFailedEvent -= OnOpenFailed;
                _camera.ClosedEvent -= OnClosed;
                _camera.ImageSavedEvent -= OnImageSaved;
                _camera.VideoSavedEvent -= OnVideoSaved;
                _camera.ErrorEvent -= OnError;
                _camera.DisconnectedEvent -= OnDisconnected;
                _camera.StatusChangedEvent -= OnStatusChanged;
            }

            _camera = null;
            _currentCameraInfo = null;
            _currentCameraResolution = null;

            this.CurrentShortErrorVideoPath = "";
        }

        #endregion Methods - for Camera Status of DWX

        #region Event Handlers - for Common Camera Events

        /// <summary>
        /// Runs when the camera reports it opened. Any device whose history already points to this
        /// camera's symbolic link is reset first, so the link is stored for one device only; then
        /// the link and a copy of the resolution are saved under this machine's device ID. Overlay
        /// text and flip are applied before preview starts.
        /// </summary>
        private async void OnOpened()
        {
            _camera?.UpdateProperty();

            var oldHistory = Model.CameraConnectionHistory.FirstOrDefault(history => history.Value == CurrentCameraInfo?.SymbolicLink);

            // FirstOrDefault on the dictionary gives a pair with a null key when no match exists,
            // which this check filters out.
            if (!string.IsNullOrEmpty(oldHistory.Key))
            {
                ResetCameraHistory(oldHistory.Key);
            }

            Model.CameraConnectionHistory[_ownerMillingMachine.DeviceID] = CurrentCameraInfo?.SymbolicLink;
            Model.CameraResolutionHistory[_ownerMillingMachine.DeviceID] = new CameraResolution(CurrentCameraResolution);

            UpdateErrorTextOnVideoFrame();

            await FlipImage(CurrentFlipType);
            await StartPreview();
        }

        private void OnClosed()
        {
            Utility.DebugPrint(TAG, "Camera Closed.");
        }

        private void OnImageSaved()
        {
        }

        /// <summary>
        /// Runs when the camera reports a saved video. It returns early if RecordedVideoPath does
        /// not exist, and otherwise acts on the flag set by the stop method that was called.
        /// </summary>
        private void OnVideoSaved()
        {
            Utility.DebugPrint(TAG, "OnVideoSaved() : Video (" + RecordedVideoPath + ") has been saved successfully");
            try
            {
                if (!File.Exists(RecordedVideoPath))
                {
                    return;
                }

                if (_needToDeleteRecordedVideo == true)
                {
                    FileInfo deletingVideoFile = new FileInfo(RecordedVideoPath);
                    // A read-only file is made normal first, since Delete would fail on it.
                    if ((deletingVideoFile.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        deletingVideoFile.Attributes = FileAttributes.Normal;
                    }

                    Utility.DebugPrint(this.GetType().ToString(), RecordedVideoPath + " is deleting..");
                    deletingVideoFile.Delete();
                }
                else
                {
                    // 40 초 이상이면 잘라낸다
                    Task.Run(async () =>
                    {
                        // Clip work runs on a worker thread so the camera's event thread is not
                        // held while the video is read, cut and uploaded.
                        var totalRecordedTime = GetVideoDuration(RecordedVideoPath);

                        if (totalRecordedTime.CompareTo(TimeSpan.FromSeconds(TotalErrorRecordingTime_Sec)) > 0)
                        {
                            // A 55-second recording gives 55 - 40 = 15, so the clip is cut from 15
                            // s to 55 s, the last 40 seconds.
                            var elapsedTime = totalRecordedTime.Subtract(TimeSpan.FromSeconds(TotalErrorRecordingTime_Sec));
                            CutOutVideo(RecordedVideoPath, elapsedTime.TotalSeconds, totalRecordedTime.TotalSeconds, _shortErrorVideoPath);
                        }

                        else
                        {
                            // A recording of 40 seconds or less is copied whole, overwriting any
                            // file already at the short-clip path.
                            System.IO.File.Copy(RecordedVideoPath, _shortErrorVideoPath, true);
                        }

                        if (File.Exists(_shortErrorVideoPath))
                        {
                            // With no IoT client this resolves to an empty path rather than
                            // calling an upload.
                            var path = await (_ownerMillingMachine.IotDeviceClient?.UploadErrorVideo(_shortErrorVideoPath) ?? Task.FromResult<string>(string.Empty));

                            Utility.DebugPrint(TAG, path);

                            _shortErrorVideoPath = "";
                            // The event is raised only when a clip file exists; the error ID and
                            // parameter are those captured in StopRecordingWithFileSave.
                            ErrorVideoUploadCompletedEvent?.Invoke(_ownerMillingMachine, _errorId, _errorParameter, path);
                        }
                        // The folder is pruned on every pass, after the new clip has been written
                        // and handled.
                        FreeUpErrorVideoDirectory();
                    });
                }
            }
            catch (Exception err)
            {
                ApplicationInsightsTelemetry.TrackException(err);
                Utility.DebugPrint(TAG, err.Message);
            }
        }

        /// <summary>
        /// Detaches and clears the camera before logging, then shows a localized error message that
        /// includes the exception text, owned by the application's main window.
        /// </summary>
        private void OnOpenFailed(Exception exception)
        {
            ResetCamera();

            ApplicationInsightsTelemetry.TrackException(exception);

            var errorTitle = StringTable.Get("CameraFunction", "CameraFunction_Title");
            ShowMessageUtility.ShowErrorMessage(string.Format(StringTable.Get("CameraFunction", "CameraFunction_CameraOpenFailed"), exception.Message), errorTitle,
                                                System.Windows.Application.Current.MainWindow);
        }

        private void OnError(Exception exception)
        {
            ApplicationInsightsTelemetry.TrackException(exception);

            Utility.DebugPrint(TAG, "Error is occured (" + exception.Message + ")");
        }

        /// <summary>
        /// Detaches handlers and clears state without calling Close on the camera.
        /// </summary>
        private void OnDisconnected()
        {
            ResetCamera();
        }

        /// <summary>
        /// CameraStatus is computed from the camera, so its change is announced here by name.
        /// </summary>
        private void OnStatusChanged()
        {
            RaisePropertyChanged("CameraStatus");
        }

        #endregion Event Handlers - for Common Camera Events

        #endregion Camera Field

        #region Constants - for Video

        /// <summary>
        /// Default 640x480 at 30 fps, used by Open when no resolution is given.
        /// </summary>
        public const int DefaultResolutionWidth = 640;
        public const int DefaultResolutionHeight = 480;
        public const int DefaultFps = 30;

        #endregion Constants - for Video
    }
}
