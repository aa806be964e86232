/*
 * Drives one camera through a separate server process: Open starts FILE_NAME with the camera's
 * index, API, format and Id, connects a named pipe, and starts a loop that reads server replies,
 * which OnRecieve dispatches. Commands go out as comma-separated text, either through SendAsync
 * or, for property writes, through the blocking SetProp, and one semaphore serializes them.
 * Status, property values, error text and images are read from a shared-memory accessor. Named
 * events keyed by Id wake callers awaiting a one-shot, an image save or a recording start. Until
 * READY moves Status off NotAvailable, and after Close, commands are not sent.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace RALTEMEX
{
    /// <summary>
    /// The long-valued camera properties start at -1 and FourCC starts empty until the first READY
    /// or ALL_PROP reply fills them from shared memory.
    /// </summary>
    public class Camera : ICamera, INotifyPropertyChanged
    {
        /// <summary>
        /// Server executable started by Open, given as a bare name rather than a full path.
        /// </summary>
        public static readonly string FILE_NAME = "RALTEMEX.exe";

        /// <summary>
        /// Capture API fixed at construction; it is sent to the server as its integer value and
        /// selects the DSHOW- or MSMF-specific property handling below.
        /// </summary>
        ApiPreference api_preference_;
        /// <summary>
        /// Cancels the receive loop; a new source is created on every StartRecieveThread.
        /// </summary>
        CancellationTokenSource cancel_;
        string image_path_ = string.Empty;
        /// <summary>
        /// While true, property setters keep values locally and SetProp sends nothing;
        /// UpdateProperty, READY and the DSHOW Exposure/Focus setters set it.
        /// </summary>
        bool is_update_only_;
        /// <summary>
        /// Shared-memory view for this Id, from which status, error text, property values and image
        /// data are read.
        /// </summary>
        MMFAccessor mmf_;
        /// <summary>
        /// Lets one command use the pipe at a time; SendAsync waits on it asynchronously and
        /// SetProp synchronously, so a property round trip never interleaves with another command.
        /// </summary>
        SemaphoreSlim semaphore_ = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Named auto-reset events created in the constructor; each Set by the server releases one
        /// waiting StartRecording, SaveImage or OneshotImage call.
        /// </summary>
        EventWaitHandle start_recording_event_;
        EventWaitHandle save_image_event_;
        string video_path_ = string.Empty;
        EventWaitHandle oneshot_event_;
        WriteableBitmap oneshot_image_source_;
        NamedPipeClient pipe_;
        WriteableBitmap preview_image_source_;
        Mutex preview_mutex_;
        bool previewing_;
        Task recieve_thread_;
        /// <summary>
        /// Signalled by a PROP reply; it starts set and SetProp resets it before each request.
        /// </summary>
        ManualResetEvent return_property_event_;
        /// <summary>
        /// Server process from the last Open, or null once Close has run.
        /// </summary>
        Process server_process_ = null;
        /// <summary>
        /// Stays NotAvailable from construction until a READY reply, and returns to it in Close.
        /// </summary>
        CameraStatus status_ = CameraStatus.NotAvailable;
        FlipType flip_type_ = FlipType.None;

        bool auto_exposure_, auto_focus_, color_enable_;
        /// <summary>
        /// -1 in these fields marks a value not yet read from the server.
        /// </summary>
        long backlight_ = -1, brightness_ = -1, contrast_ = -1, exposure_ = -1, focus_ = -1;
        string fourcc_ = string.Empty;
        double fps_ = -1;
        long gain_ = -1, gamma_ = -1, height_ = -1, hue_ = -1, iris_ = -1, pan_ = -1, roll_ = -1;
        long saturation_ = -1, sharpness_ = -1, tilt_ = -1, white_balance_ = -1, width_ = -1, zoom_ = -1;

        /// <summary>
        /// Index and Id are not checked; Id suffixes the names of the events and mutex, so two
        /// instances with one Id would share those kernel objects and wake each other's waits.
        /// </summary>
        internal Camera(string index, string id, ApiPreference api)
        {
            Index = index;
            Id = id;
            api_preference_ = api;

            // Listens to its own PropertyChanged so that ImagePath and VideoPath changes are
            // forwarded to the server.
            PropertyChanged += OnListnerPropertyChanged;//リスナーを追加

            ShowConsole = true;

            // Named objects are shared with any process that opens the same name, which lets the
            // server signal these waits across processes; AutoReset means one Set wakes one waiter
            // and then clears.
            oneshot_event_ = new EventWaitHandle(false, EventResetMode.AutoReset, "RALTEMEX_ONESHOT_EVENT_" + Id);
            save_image_event_ = new EventWaitHandle(false, EventResetMode.AutoReset, "RALTEMEX_SAVE_IMAGE_EVENT_" + Id);
            start_recording_event_ = new EventWaitHandle(false, EventResetMode.AutoReset, "RALTEMEX_START_RECORDING_EVENT_" + Id);
            preview_mutex_ = new Mutex(false, "RALTEMEX_FRAME_MUTEX_" + Id);

            // Created signalled, so a wait before any SetProp would pass at once.
            return_property_event_ = new ManualResetEvent(true);

            pipe_ = new NamedPipeClient();
            pipe_.Id = Id;
            // OnRecieve handles each message the pipe client reports through RecieveEvent.
            pipe_.RecieveEvent += OnRecieve;

            mmf_ = new MMFAccessor();
            mmf_.Id = Id;
        }

        public event Closed ClosedEvent;
        public event Error ErrorEvent;
        public event ImageSaved ImageSavedEvent;
        public event Oneshot OneshotEvent;
        public event Opened OpenedEvent;
        public event OpenFailed OpenFailedEvent;
        public event Preview PreviewEvent;
        public event VideoSaved VideoSavedEvent;
        public event Disconnected DisconnectedEvent;
        public event StatusChanged StatusChangedEvent;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call it without
        /// arguments; handlers run synchronously on whatever thread sets the property.
        /// </summary>
        private void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Pass-through to shared memory; reads give null and writes are discarded while Status is
        /// NotAvailable.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                if (Status == CameraStatus.NotAvailable)
                {
                    return null;
                }

                return mmf_.ErrorMessage;
            }

            set
            {
                if (Status == CameraStatus.NotAvailable)
                {
                    return;
                }

                mmf_.ErrorMessage = value;
            }
        }

        /// <summary>
        /// Passed to the server as the first command-line argument.
        /// </summary>
        public string Index { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// Raising only on a real change also keeps an IMAGE_PATH reply that repeats the current
        /// value from being sent back to the server by OnListnerPropertyChanged.
        /// </summary>
        public string ImagePath
        {
            get
            {
                return image_path_;
            }

            set
            {
                if (image_path_ == value)
                {
                    return;
                }

                image_path_ = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Every read copies the latest one-shot image from shared memory into the cached bitmap,
        /// so re-reading the property refreshes it.
        /// </summary>
        public ImageSource OneshotImageSource
        {
            get
            {
                UpdateOneshotImageSource();

                return oneshot_image_source_;
            }
        }

        /// <summary>
        /// True as soon as the pipe is connected, which is before READY; Status, not this, decides
        /// whether commands are sent.
        /// </summary>
        public bool Opened
        {
            get
            {
                return pipe_.IsConnected;
            }
        }

        public ImageSource PreviewImageSource
        {
            get
            {
                UpdatePreviewImageSource();

                return preview_image_source_;
            }
        }

        /// <summary>
        /// Follows the last StartPreview or StopPreview call, set whether or not the command
        /// actually went out.
        /// </summary>
        public bool Previewing
        {
            get { return previewing_; }
        }

        /// <summary>
        /// Empty string unless Status is RecordingError.
        /// </summary>
        public string RecordingErrorMessage
        {
            get
            {
                if (Status != CameraStatus.RecordingError)
                {
                    return string.Empty;
                }

                return mmf_.RecordingErrorMessage;
            }
        }

        public bool ShouldPutErrorMessage
        {
            get
            {
                if (Status == CameraStatus.NotAvailable)
                {
                    return false;
                }

                return mmf_.ShouldPutErrorMessage;
            }

            set
            {
                if (Status == CameraStatus.NotAvailable)
                {
                    return;
                }

                mmf_.ShouldPutErrorMessage = value;
            }
        }

        public bool ShowConsole { get; set; }

        /// <summary>
        /// The setter raises PropertyChanged every time, even for an unchanged value, and queues
        /// StatusChangedEvent on the application dispatcher, so that event runs later on the UI
        /// thread.
        /// </summary>
        public CameraStatus Status
        {
            get
            {
                return status_;
            }

            set
            {
                status_ = value;
                RaisePropertyChanged();

                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        StatusChangedEvent?.Invoke();
                    }));
            }
        }

        public object Tag { get; set; }

        public string VideoPath
        {
            get
            {
                return video_path_;
            }

            set
            {
                if (video_path_ == value)
                {
                    return;
                }

                video_path_ = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Changing it sends nothing; FlipImage must be called to apply the new value.
        /// </summary>
        public FlipType FlipType
        {
            get { return flip_type_; }

            set
            {
                if (flip_type_ == value)
                {
                    return;
                }

                flip_type_ = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Nothing is sent for an unchanged value; otherwise SetProp returns what the server
        /// reports, and only a reported change is stored and raised. Under DSHOW the requested
        /// value is kept instead of the reported one.
        /// </summary>
        public bool AutoExposure
        {
            get
            {
                return auto_exposure_;
            }

            set
            {
                if (auto_exposure_ != value)
                {
                    bool res = SetProp(PropertyId.AUTO_EXPOSURE, value);

                    if (api_preference_ == ApiPreference.DSHOW)
                    {
                        res = value;
                    }

                    if (auto_exposure_ != res)
                    {
                        auto_exposure_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public bool AutoFocus
        {
            get
            {
                return auto_focus_;
            }

            set
            {
                if (auto_focus_ != value)
                {
                    bool res = SetProp(PropertyId.AUTO_FOCUS, value);

                    if (api_preference_ == ApiPreference.DSHOW)
                    {
                        res = value;
                    }

                    if (auto_focus_ != res)
                    {
                        auto_focus_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public long Backlight
        {
            get
            {
                return backlight_;
            }

            set
            {
                if (backlight_ != value)
                {
                    long res = SetProp(PropertyId.BACKLIGHT, value);

                    if (backlight_ != res)
                    {
                        backlight_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Example: setting 300 when the server reports 255 back stores 255 and raises Brightness;
        /// if the server reports the old value, nothing is stored and no event is raised.
        /// </summary>
        public long Brightness
        {
            get
            {
                return brightness_;
            }

            set
            {
                if (brightness_ != value)
                {
                    long res = SetProp(PropertyId.BRIGHTNESS, value);

                    if (brightness_ != res)
                    {
                        brightness_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public bool ColorEnable
        {
            get
            {
                return color_enable_;
            }

            set
            {
                if (color_enable_ != value)
                {
                    bool res = SetProp(PropertyId.COLOR_ENABLE, value);

                    if (color_enable_ != res)
                    {
                        color_enable_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public long Contrast
        {
            get
            {
                return contrast_;
            }

            set
            {
                if (contrast_ != value)
                {
                    long res = SetProp(PropertyId.CONTRAST, value);

                    if (contrast_ != res)
                    {
                        contrast_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public long Exposure
        {
            get
            {
                return exposure_;
            }

            set
            {
                if (exposure_ != value)
                {
                    long res = SetProp(PropertyId.EXPOSURE, value);

                    // Under DSHOW a manual exposure turns AutoExposure off locally only: the flag
                    // is forced on so the nested setter's SetProp sends nothing, then restored so
                    // an enclosing update-only state such as READY's survives.
                    if (exposure_ != res)
                    {
                        exposure_ = res;

                        if (api_preference_ == ApiPreference.DSHOW)
                        {
                            bool was_update_only = is_update_only_;
                            is_update_only_ = true;
                            AutoExposure = false;
                            is_update_only_ = was_update_only;
                        }

                        RaisePropertyChanged();
                    }
                }
            }
        }

        public long Focus
        {
            get
            {
                return focus_;
            }

            set
            {
                if (focus_ != value)
                {
                    long res = SetProp(PropertyId.FOCUS, value);

                    if (focus_ != res)
                    {
                        focus_ = res;

                        // Same pattern as Exposure, clearing AutoFocus locally without sending it.
                        if (api_preference_ == ApiPreference.DSHOW)
                        {
                            bool was_update_only = is_update_only_;
                            is_update_only_ = true;
                            AutoFocus = false;
                            is_update_only_ = was_update_only;
                        }

                        RaisePropertyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// FourCC, Fps, Width and Height have no setters; they change only when
        /// UpdatePropertyFromMMF reads them, and Width and Height size the image bitmaps.
        /// </summary>
        public string FourCC
        {
            get
            {
                return fourcc_;
            }
        }

        public double Fps
        {
            get
            {
                return fps_;
            }
        }

        public long Gain
        {
            get
            {
                return gain_;
            }

            set
            {
                if (gain_ != value)
                {
                    long res = SetProp(PropertyId.GAIN, value);

                    if (gain_ != res)
                    {
                        gain_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public long Gamma
        {
            get
            {
                return gamma_;
            }

            set
            {
                if (gamma_ != value)
                {
                    long res = SetProp(PropertyId.GAMMA, value);

                    if (gamma_ != res)
                    {
                        gamma_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public long Height
        {
            get
            {
                return height_;
            }
        }

        public long Hue
        {
            get
            {
                return hue_;
            }

            set
            {
                if (hue_ != value)
                {
                    long res = SetProp(PropertyId.HUE, value);

                    if (hue_ != res)
                    {
                        hue_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public long Iris
        {
            get
            {
                return iris_;
            }

            set
            {
                if (iris_ != value)
                {
                    long res = SetProp(PropertyId.IRIS, value);

                    if (iris_ != res)
                    {
                        iris_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public long Pan
        {
            get
            {
                return pan_;
            }

            set
            {
                if (pan_ != value)
                {
                    long res = SetProp(PropertyId.PAN, value);

                    if (pan_ != res)
                    {
                        pan_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public long Roll
        {
            get
            {
                return roll_;
            }

            set
            {
                if (roll_ != value)
                {
                    long res = SetProp(PropertyId.ROLL, value);

                    if (roll_ != res)
                    {
                        roll_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public long Saturation
        {
            get
            {
                return saturation_;
            }

            set
            {
                if (saturation_ != value)
                {
                    long res = SetProp(PropertyId.SATURATION, value);

                    if (saturation_ != res)
                    {
                        saturation_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public long Sharpness
        {
            get
            {
                return sharpness_;
            }

            set
            {
                if (sharpness_ != value)
                {
                    long res = SetProp(PropertyId.SHARPNESS, value);

                    if (sharpness_ != res)
                    {
                        sharpness_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public long Tilt
        {
            get
            {
                return tilt_;
            }

            set
            {
                if (tilt_ != value)
                {
                    long res = SetProp(PropertyId.TILT, value);

                    if (tilt_ != res)
                    {
                        tilt_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public long WhiteBalance
        {
            get
            {
                return white_balance_;
            }

            set
            {
                if (white_balance_ != value)
                {
                    long res = SetProp(PropertyId.WHITE_BALANCE, value);

                    if (white_balance_ != res)
                    {
                        white_balance_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public long Width
        {
            get
            {
                return width_;
            }
        }

        public long Zoom
        {
            get
            {
                return zoom_;
            }

            set
            {
                if (zoom_ != value)
                {
                    long res = SetProp(PropertyId.ZOOM, value);

                    if (zoom_ != res)
                    {
                        zoom_ = res;
                        RaisePropertyChanged();
                    }
                }
            }
        }

        public async Task Close()
        {
            // The read loop is cancelled first, then EXIT goes out while Status is still
            // available, because SendAsync drops commands once Status is NotAvailable.
            StopRecieveThread();//読み取りスレッドを終了する。
            await SendAsync("EXIT");
            // From here on every command and property write is skipped.
            Status = CameraStatus.NotAvailable;
            mmf_?.Close();
            pipe_?.Close();
            try
            {
                // Waits up to one second for the server to exit; exited is null when no process
                // was started.
                bool? exited = await Task.FromResult(server_process_?.WaitForExit(1000));
                // The process is killed only when the wait timed out and it is still running; any
                // exception in this block is swallowed.
                if(exited != null && (bool)exited == false && server_process_ != null && server_process_.HasExited == false)//プロセスが起動中の場合第ニ引数の時間待ち終了
                {
                    server_process_?.Kill();//起動プロセスを停止
                    server_process_?.Close();//起動プロセスを終了
                    server_process_?.Dispose();
                }
            }
            catch 
            {
            }
            // Cleared whether or not the process was killed, so the next Open starts a new one.
            server_process_ = null;
            // ClosedEvent is raised on the dispatcher in every case, including when Close runs
            // because opening failed.
            await Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    ClosedEvent?.Invoke();
                }));
        }

        public async Task Oneshot()
        {
            await SendAsync("ONESHOT");
        }

        /// <summary>
        /// If the command could not be sent, returns the current image without waiting; otherwise
        /// waits with no timeout for the server's one-shot event, then copies the image.
        /// </summary>
        public async Task<ImageSource> OneshotImage()
        {
            if (!await SendAsync("ONESHOT"))
            {
                return OneshotImageSource;
            }
            await Task.Run(() =>
            {
                return oneshot_event_.WaitOne();
            });

            return OneshotImageSource;
        }

        /// <summary>
        /// A camera that is already available is closed first. Returns true once the pipe is
        /// connected and reading has started; the server's READY reply later sets Status and raises
        /// OpenedEvent, while NG before that raises OpenFailedEvent.
        /// </summary>
        public async Task<bool> Open(int fps, int width, int height, string fourcc)
        {
            try
            {
                if (Status != CameraStatus.NotAvailable)
                {
                    await Close();
                }

                server_process_ = new Process();
                server_process_.StartInfo.FileName = FILE_NAME;
                // Space-separated arguments: index, API as an integer, fps, width, height, the
                // FourCC packed to an integer by Utility.StringToFourCC, and Id; fps 30 at 640x480
                // gives "<index> <api> 30 640 480 <fourcc> <id>".
                server_process_.StartInfo.Arguments = string.Format("{0} {1} {2} {3} {4} {5} {6}",
                    Index, (int)api_preference_, fps, width, height, Utility.StringToFourCC(fourcc), Id);

                // CreateNoWindow only takes effect when UseShellExecute is false, so hiding the
                // console needs both settings and showing it uses the shell.
                if (ShowConsole)
                {
                    server_process_.StartInfo.CreateNoWindow = false;
                    server_process_.StartInfo.UseShellExecute = true;
                }
                else
                {
                    server_process_.StartInfo.CreateNoWindow = true;
                    server_process_.StartInfo.UseShellExecute = false;
                }

                // Exited is raised only when EnableRaisingEvents is set; its handler does nothing.
                server_process_.EnableRaisingEvents = true;
                server_process_.Exited += Process_Exited;
                server_process_.Start();
            }
            catch (Exception e)
            {
                // Status is NotAvailable here, so Close sends nothing; it releases the pipe,
                // shared memory and any started process, and queues ClosedEvent before
                // OpenFailedEvent.
                await Close();

                await Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        OpenFailedEvent?.Invoke(e);
                    }));

                return false;
            }

            try
            {
                pipe_.Connect();
            }
            catch (Exception e)
            {
                await Close();

                await Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        OpenFailedEvent?.Invoke(e);
                    }));

                return false;
            }

            // The read loop must start after Connect, because it stops as soon as Opened, the pipe
            // connection, is false.
            StartRecieveThread();

            return true;
        }

        /// <summary>
        /// Waits up to five seconds for the server's save event even if the command was not sent,
        /// then throws with the shared-memory error text if SaveImageStatus is non-zero; returns
        /// false on timeout.
        /// </summary>
        public async Task<bool> SaveImage()
        {
            await SendAsync("SAVE IMAGE");
            TimeSpan timeOutSpan = new TimeSpan(0, 0, 0, 5);
            bool result = await Task.Run(() =>
            {
                return save_image_event_.WaitOne(timeOutSpan);
            });

            if (mmf_.SaveImageStatus != 0)
            {
                throw new Exception(mmf_.SaveImageErrorMessage);
            }

            return result;
        }

        public async Task SaveShortVideo(DateTime start_time, int length, string path)
        {
            // Start time, length and path go out as one comma-separated command; the / in the
            // custom date pattern becomes the current culture's date separator.
            await SendAsync(string.Format("SAVE SHORT_VIDEO,{0},{1},{2}", start_time.ToString("yyyy/MM/dd HH:mm:ss"), length, path));
        }

        public async Task ShowPropSettings()
        {
            // Goes through SendAsync rather than SetProp, so no PROP reply is awaited and no
            // property value changes.
            await SendAsync("SET PROP,PROP_SETTINGS,0");
        }

        public async Task ShowWindow()
        {
            await SendAsync("SHOW WINDOW");
        }

        public async Task StartPreview()
        {
            await SendAsync("START PREVIEW");
            previewing_ = true;
        }

        public async Task StartRecording()
        {
            if (!await SendAsync("START RECORDING"))
            {
                return;
            }

            // Once sent, returns only after the server signals that recording started, with no
            // timeout.
            await Task.Run(() =>
            {
                return start_recording_event_.WaitOne();
            });
        }

        public async Task StopPreview()
        {
            await SendAsync("STOP PREVIEW");
            previewing_ = false;
        }

        public async Task StopRecording()
        {
            await SendAsync("STOP RECORDING");
        }

        /// <summary>
        /// FlipType None maps to an empty parameter, in which case nothing is sent.
        /// </summary>
        public async Task FlipImage()
        {
            string parameter = FlipTypeToParameter();

            if (!string.IsNullOrEmpty(parameter))
            {
                await SendAsync("FLIP IMAGE," + parameter);
            }
        }

        public async Task StopFlipImage()
        {
            await SendAsync("STOP FLIP IMAGE");
        }

        /// <summary>
        /// The flag is set before asking, so the setters run when the ALL_PROP reply is applied
        /// store values without echoing SET PROP commands; that reply clears it.
        /// </summary>
        public async Task UpdateProperty()
        {
            is_update_only_ = true;
            await SendAsync("GET ALL_PROP");
        }

        /// <summary>
        /// Reads the resolutions this camera supports again from the USB layer, into the list that
        /// its CameraInfo.Resolutions gives.
        /// </summary>
        public void CalcResolutionList()
        {
            CameraManager.CalcResolutionList(Id);
        }

        /// <summary>
        /// Picks the field for id from the shared-memory snapshot as a double and converts it with
        /// Convert.ChangeType; an id without a case gives 0. To long it rounds to nearest with ties
        /// to even (2.5 becomes 2); to bool any non-zero value becomes true.
        /// </summary>
        T GetPropertyValueById<T>(PropertyId id, PropertyData property)
        {
            double val = 0;
            
            switch (id)
            {
                case PropertyId.FOURCC:
                    val = property.fourcc;
                    break;

                case PropertyId.FPS:
                    val = property.fps;
                    break;

                case PropertyId.WIDTH:
                    val = property.width;
                    break;

                case PropertyId.HEIGHT:
                    val = property.height;
                    break;

                case PropertyId.BRIGHTNESS:
                    val = property.brightness;
                    break;

                case PropertyId.CONTRAST:
                    val = property.contrast;
                    break;

                case PropertyId.SATURATION:
                    val = property.saturation;
                    break;

                case PropertyId.HUE:
                    val = property.hue;
                    break;

                case PropertyId.GAIN:
                    val = property.gain;
                    break;

                case PropertyId.SHARPNESS:
                    val = property.sharpness;
                    break;

                case PropertyId.GAMMA:
                    val = property.gamma;
                    break;

                case PropertyId.BACKLIGHT:
                    val = property.backlight;
                    break;

                case PropertyId.COLOR_ENABLE:
                    val = property.color_enable;
                    break;

                case PropertyId.WHITE_BALANCE:
                    val = property.white_balance;
                    break;

                case PropertyId.PAN:
                    val = property.pan;
                    break;

                case PropertyId.TILT:
                    val = property.tilt;
                    break;

                case PropertyId.ROLL:
                    val = property.roll;
                    break;

                case PropertyId.IRIS:
                    val = property.iris;
                    break;

                case PropertyId.EXPOSURE:
                    val = property.exposure;
                    break;

                case PropertyId.AUTO_EXPOSURE:
                    val = property.auto_exposure;
                    break;

                case PropertyId.ZOOM:
                    val = property.zoom;
                    break;

                case PropertyId.FOCUS:
                    val = property.focus;
                    break;

                case PropertyId.AUTO_FOCUS:
                    val = property.auto_focus;
                    break;
            }

            return (T)Convert.ChangeType(val, typeof(T));
        }

        async Task<bool> SendAsync(string command)
        {
            // Commands are dropped silently when the camera is not available or the pipe is down.
            // No error is raised; the result tells whether the command was sent.
            if (Status == CameraStatus.NotAvailable)
            {
                return false;
            }

            if (!pipe_.IsConnected)
            {
                return false;
            }

            await semaphore_.WaitAsync();

            try
            {
                await pipe_.SendCommandAsync(command);
                return true;
            }
            catch (Exception e)
            {
                // Send failures reach ErrorEvent on the dispatcher and reach the caller only as
                // false; the semaphore is released in finally either way.
                await Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        ErrorEvent?.Invoke(e);
                    }));
                return false;
            }
            finally
            {
                semaphore_.Release();
            }
        }

        /// <summary>
        /// Sends one property change and returns the value the server reports back, converted to T;
        /// while unavailable or in update-only mode the requested value comes straight back.
        /// </summary>
        T SetProp<T>(PropertyId id, T param)
        {
            if (Status == CameraStatus.NotAvailable)
            {
                return param;
            }

            // While this flag is set, property setters only store the value and send nothing.
            // UpdateProperty sets it, and the ALL_PROP reply clears it once the values from shared
            // memory have been applied. READY holds it while it applies them.
            if (is_update_only_)
            {
                return param;
            }

            // A synchronous wait, so a setter blocks its caller, for example the UI thread, until
            // the round trip ends.
            semaphore_.Wait();

            try
            {
                // Reset before sending so a PROP signal left from earlier cannot end this wait
                // early.
                return_property_event_.Reset();

                // The enum member name is sent verbatim, e.g. "SET PROP,BRIGHTNESS,128"; a bool
                // parameter formats as True or False.
                pipe_.SendCommand(string.Format("SET PROP,{0},{1}", Enum.GetName(typeof(PropertyId), id), param));

                // Waits at most one second; shared memory is read whether or not PROP arrived in
                // time.
                return_property_event_.WaitOne(1000);
                PropertyData property;
                mmf_.GetPropertyData(out property);

                param = GetPropertyValueById<T>(id, property);
            }
            catch (Exception e)
            {
                // On failure the requested value is returned unchanged and the error is queued to
                // ErrorEvent without waiting.
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        ErrorEvent?.Invoke(e);
                    }));
            }
            finally
            {
                semaphore_.Release();
            }

            return param;
        }

        /// <summary>
        /// Reads one message per pass while the pipe is connected and no cancellation is requested.
        /// Read errors go to ErrorEvent and the loop continues; a dropped connection triggers
        /// Close, which cancels the token and ends the loop.
        /// </summary>
        void StartRecieveThread()
        {
            cancel_ = new CancellationTokenSource();

            recieve_thread_ = Task.Run(async () =>
            {
                while (Opened)
                {
                    if (cancel_.Token.IsCancellationRequested)
                    {
                        break;
                    }

                    try
                    {
                        await pipe_.ReadCommandAsync(cancel_.Token);
                    }
                    catch (Exception e)
                    {
                        await Application.Current.Dispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                ErrorEvent?.Invoke(e);
                            }));
                    }

                    if (!pipe_.IsConnected)
                    {
                        await Close();
                    }
                }
            }, cancel_.Token);
        }

        void StopRecieveThread()
        {
            // Only requests cancellation; it does not wait for the loop to end.
            cancel_?.Cancel();
        }

        string FlipTypeToParameter()
        {
            // Codes sent to the server: Vertical 1, Horizontal 0, both -1; None and any other
            // value give an empty string.
            switch (flip_type_)
            {
                case FlipType.None:
                default:
                    return string.Empty;

                case FlipType.Vertical:
                    return "1";

                case FlipType.Horizontal:
                    return "0";

                case FlipType.VerticalAndHorizontal:
                    return "-1";
            }
        }

        /// <summary>
        /// Forwards only ImagePath and VideoPath, and only while the pipe is up and Status is
        /// available, so changes made before READY stay local. An IMAGE_PATH or VIDEO_PATH message
        /// that changes the value is also sent back this way.
        /// </summary>
        private async void OnListnerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(!Opened || Status == CameraStatus.NotAvailable)
            {
                //処理を行わない
                return;
            }

            //画像パスを書き換えた時、パスを書き込みます。
            if (e.PropertyName.Equals("ImagePath"))
            {
                await SendAsync("SET IMAGE_PATH," + image_path_);
            }
            // 動画パスを書き換えた時、パスを書き込みます。
            if (e.PropertyName.Equals("VideoPath"))
            {
                await SendAsync("SET VIDEO_PATH," + video_path_);
            }
        }

        /// <summary>
        /// Does nothing; the read loop closes the camera when the pipe disconnects.
        /// </summary>
        void Process_Exited(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Strips CR and LF, splits on commas and switches on the first field; unknown keywords are
        /// ignored and still return true. A missing second field for NG, IMAGE_PATH or VIDEO_PATH
        /// throws, goes to ErrorEvent and returns false; only that field is used, so a path
        /// containing a comma is cut there.
        /// </summary>
        async Task<bool> OnRecieve(string recieve)
        {
            try
            {
                string[] arr = recieve.Replace("\r", "").Replace("\n", "").Split(',');

                switch (arr[0])
                {
                    // Before READY an NG counts as an open failure, afterwards as a runtime error;
                    // both events are invoked directly rather than through the dispatcher.
                    case "NG":
                        if (Status == CameraStatus.NotAvailable)
                        {
                            OpenFailedEvent?.Invoke(new Exception(arr[1]));
                        }
                        else
                        {
                            ErrorEvent?.Invoke(new Exception(arr[1]));
                        }
                        break;

                    case "READY":
                        // This runs before Status is assigned. The update-only flag keeps SetProp
                        // from sending, so the setters only store what the server reported.
                        bool was_update_only = is_update_only_;
                        is_update_only_ = true;
                        UpdatePropertyFromMMF();
                        is_update_only_ = was_update_only;

                        CameraStatus old_status = Status;
                        Status = (CameraStatus)Enum.ToObject(typeof(CameraStatus), mmf_.Status);

                        // OpenedEvent fires only on the first READY after opening; later READY
                        // messages just refresh properties and Status.
                        if (old_status == CameraStatus.NotAvailable)
                        {
                            OpenedEvent?.Invoke();
                        }

                        break;

                    // RECORDING and RECORDING_ERROR carry no data; the new status is read from
                    // shared memory.
                    case "RECORDING":
                        Status = (CameraStatus)Enum.ToObject(typeof(CameraStatus), mmf_.Status);
                        break;

                    case "RECORDING_ERROR":
                        Status = (CameraStatus)Enum.ToObject(typeof(CameraStatus), mmf_.Status);
                        break;

                    case "PROP":
                        // Wakes the SetProp call waiting for this reply.
                        return_property_event_.Set();
                        break;

                    case "ALL_PROP":
                        UpdatePropertyFromMMF();
                        // Ends the update-only phase begun by UpdateProperty, after the values are
                        // stored.
                        is_update_only_ = false;
                        break;

                    case "PREVIEW":
                        // Raising the name makes bound views read PreviewImageSource again, whose
                        // getter copies the newest frame.
                        RaisePropertyChanged("PreviewImageSource");

                        await Application.Current.Dispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                PreviewEvent?.Invoke();
                            }));
                        break;

                    case "ONESHOT":
                        RaisePropertyChanged("OneshotImageSource");
                        await Application.Current.Dispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                OneshotEvent?.Invoke();
                            }));
                        break;

                    case "IMAGE_PATH":
                        ImagePath = arr[1];
                        break;

                    case "VIDEO_PATH":
                        VideoPath = arr[1];
                        break;

                    case "IMAGE_SAVED":
                        await Application.Current.Dispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                ImageSavedEvent?.Invoke();
                            }));
                        break;

                    case "VIDEO_SAVED":
                        await Application.Current.Dispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                VideoSavedEvent?.Invoke();
                            }));
                        break;

                    case "DISCONNECTED":
                        // Close runs before DisconnectedEvent, so handlers see Status already
                        // NotAvailable.
                        await Close();

                        await Application.Current.Dispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                DisconnectedEvent?.Invoke();
                            }));
                        break;
                }

                return true;
            }
            catch (Exception e)
            {
                await Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        ErrorEvent?.Invoke(e);
                    }));
            }

            return false;
        }

        private void UpdateOneshotImageSource()
        {
            // Skipped while unavailable; Width and Height stay -1 until the first READY.
            if (Status == CameraStatus.NotAvailable)
            {
                return;
            }

            // The bitmap is recreated as 96 dpi Bgr24 whenever its size differs from Width x
            // Height, then filled in place from shared memory.
            if (oneshot_image_source_ == null ||
                oneshot_image_source_.Width != Width ||
                oneshot_image_source_.Height != Height)
            {
                oneshot_image_source_ = new WriteableBitmap((int)Width, (int)Height, 96, 96, PixelFormats.Bgr24, null);
            }

            mmf_.GetOneshotImageSource((int)Width, (int)Height, ref oneshot_image_source_);
        }

        private void UpdatePreviewImageSource()
        {
            if (Status == CameraStatus.NotAvailable)
            {
                return;
            }

            if (preview_image_source_ == null ||
                preview_image_source_.Width != Width ||
                preview_image_source_.Height != Height)
            {
                preview_image_source_ = new WriteableBitmap((int)Width, (int)Height, 96, 96, PixelFormats.Bgr24, null);
            }
            FrameInfo frame_info;
            // The frame info gives the buffer index, so the preview copies the frame at the index
            // currently recorded in shared memory.
            mmf_.GetFrameInfo(out frame_info);
            mmf_.GetFrameImageSource((int)Width, (int)Height, frame_info.index, ref preview_image_source_);
        }

        /// <summary>
        /// Values with no setters go straight to fields with explicit notifications; the rest go
        /// through the setters, which only store and raise because callers hold the update-only
        /// flag. Fps is rounded to a whole number by Convert.ToInt64, e.g. 29.97 becomes 30.
        /// </summary>
        private void UpdatePropertyFromMMF()
        {
            PropertyData property;
            mmf_.GetPropertyData(out property);
            

            fourcc_ =Utility.FourCCToString(Convert.ToInt32(property.fourcc));
            RaisePropertyChanged("FourCC");

            fps_ = Convert.ToInt64(property.fps);
            RaisePropertyChanged("Fps");

            width_ = Convert.ToInt64(property.width);
            RaisePropertyChanged("Width");

            height_ = Convert.ToInt64(property.height);
            RaisePropertyChanged("Height");

            Brightness = Convert.ToInt64(property.brightness);
            Contrast = Convert.ToInt64(property.contrast);
            Saturation = Convert.ToInt64(property.saturation);
            Hue = Convert.ToInt64(property.hue);
            Gain = Convert.ToInt64(property.gain);
            Sharpness = Convert.ToInt64(property.sharpness);
            Gamma = Convert.ToInt64(property.gamma);
            Backlight = Convert.ToInt64(property.backlight);
            ColorEnable = Convert.ToBoolean(property.color_enable);
            WhiteBalance = Convert.ToInt64(property.white_balance);
            Pan = Convert.ToInt64(property.pan);
            Tilt = Convert.ToInt64(property.tilt);
            Roll = Convert.ToInt64(property.roll);
            Iris = Convert.ToInt64(property.iris);
            // Exposure is applied before AutoExposure: under DSHOW the Exposure setter may clear
            // AutoExposure, and the next line then stores the server's value.
            Exposure = Convert.ToInt64(property.exposure);
            AutoExposure = Convert.ToBoolean(property.auto_exposure);
            Zoom = Convert.ToInt64(property.zoom);
            Focus = Convert.ToInt64(property.focus);

            // AutoFocus is read only under MSMF; under DSHOW it keeps its local value, which the
            // Focus setter above may have cleared.
            if (api_preference_ == ApiPreference.MSMF)
            {
                AutoFocus = Convert.ToBoolean(property.auto_focus);
            }
        }

        /// <summary>
        /// Member names are sent verbatim in SET PROP commands, so renaming one changes what the
        /// server receives.
        /// </summary>
        enum PropertyId
        {
            FOURCC, FPS, WIDTH, HEIGHT, BRIGHTNESS, CONTRAST,
            SATURATION, HUE, GAIN, SHARPNESS, GAMMA, BACKLIGHT, COLOR_ENABLE,
            WHITE_BALANCE, PAN, TILT, ROLL, IRIS, EXPOSURE, AUTO_EXPOSURE,
            ZOOM, FOCUS, AUTO_FOCUS
        }
    }
}
