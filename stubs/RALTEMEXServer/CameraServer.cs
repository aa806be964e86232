// Stand-in for the camera server program RALTEMEX.exe (outside code: the program that drives the USB
// camera for RALTEMEX). Camera.Open starts it with "index api fps width height fourcc id"; it opens
// that camera of the USB layer (the CLI stand-in) at that mode, answers the commands of the pipe
// RALTEMEX_IN_<id> on RALTEMEX_OUT_<id>, and keeps the shared memory the client's MMFAccessor reads:
// RALTEMEX_DATA_MMF_<id> (status, property block, save results) and RALTEMEX_FRAME_MMF_<id> (frame
// slots of moving colour bars, BGR24, flipped as asked). It saves a still as JPEG, and records the frames
// between START RECORDING and STOP RECORDING as an MP4 video (Mp4Recording) at the path last set.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using CLI;
using RALTEMEX;

namespace RALTEMEXServer
{
    public sealed unsafe class CameraServer : IDisposable
    {
        // One slot is written while the client copies another.
        private const int FrameCount = 3;
        // Byte offsets of RALTEMEXData and FrameData as .NET lays them out: Mono loads no value type
        // over 1 MB, so these 11 MB structs are not named here; the small PropertyData is.
        private const int StatusOffset = 0;
        private const int FrameIndexOffset = 264;
        private const int SaveImageStatusOffset = 268;
        private const int SaveImageMessageOffset = 272;
        private const int PropertyOffset = 11000800;
        private const int DataSize = 11000992;
        private const int FrameHeaderSize = 20;
        private const int FrameSize = 11000020;
        // OpenCV's flip codes, which Camera.FlipTypeToParameter sends: 0 upside down, 1 mirrored, -1 both.
        private const int NoFlip = 2;

        private readonly object sendLock = new object();
        private readonly MemoryMappedFile dataMemory;
        private readonly MemoryMappedFile frameMemory;
        private readonly MemoryMappedViewAccessor dataView;
        private readonly MemoryMappedViewAccessor frameView;
        private readonly byte* data;
        private readonly byte* frames;
        private readonly NamedPipeServerStream commandPipe;
        private readonly NamedPipeServerStream replyPipe;
        private readonly EventWaitHandle saveImageEvent;
        private readonly EventWaitHandle startRecordingEvent;
        private readonly Mutex frameMutex;
        private volatile bool running = true;
        private volatile bool previewing;
        private volatile int flipCode = NoFlip;
        private string imagePath = string.Empty;
        private string videoPath = string.Empty;
        private readonly object recordLock = new object();
        private Mp4Recording recording;
        private int frameNumber;

        public static void Main(string[] args)
        {
            using (var server = new CameraServer(args[6]))
            {
                server.Run(int.Parse(args[0]), int.Parse(args[1]), int.Parse(args[2]), int.Parse(args[3]), int.Parse(args[4]), int.Parse(args[5]));
            }
        }

        private CameraServer(string id)
        {
            dataMemory = MemoryMappedFile.CreateNew("RALTEMEX_DATA_MMF_" + id, DataSize);
            dataView = dataMemory.CreateViewAccessor();
            dataView.SafeMemoryMappedViewHandle.AcquirePointer(ref data);
            frameMemory = MemoryMappedFile.CreateNew("RALTEMEX_FRAME_MMF_" + id, (long)FrameCount * FrameSize);
            frameView = frameMemory.CreateViewAccessor();
            frameView.SafeMemoryMappedViewHandle.AcquirePointer(ref frames);
            saveImageEvent = new EventWaitHandle(false, EventResetMode.AutoReset, "RALTEMEX_SAVE_IMAGE_EVENT_" + id);
            startRecordingEvent = new EventWaitHandle(false, EventResetMode.AutoReset, "RALTEMEX_START_RECORDING_EVENT_" + id);
            frameMutex = new Mutex(false, "RALTEMEX_FRAME_MUTEX_" + id);
            commandPipe = new NamedPipeServerStream("RALTEMEX_IN_" + id, PipeDirection.In);
            replyPipe = new NamedPipeServerStream("RALTEMEX_OUT_" + id, PipeDirection.Out);
        }

        private int* Status => (int*)(data + StatusOffset);

        private int* FrameIndex => (int*)(data + FrameIndexOffset);

        private PropertyData* Property => (PropertyData*)(data + PropertyOffset);

        private void Run(int index, int api, int fps, int width, int height, int fourcc)
        {
            commandPipe.WaitForConnection();
            replyPipe.WaitForConnection();

            var camera = new UVCCamera();
            camera.EnumerateDevices();
            var dshow = api == (int)ApiPreference.DSHOW;

            if (index >= camera.GetNumberOfCameras || !(dshow ? camera.GetSupportResolutionsDS(index) : camera.GetSupportResolutions((uint)index))
                .Any(mode => mode.fps == fps && mode.width == width && mode.height == height && mode.fourcc == fourcc))
            {
                Send(string.Format("NG,Camera {0} does not open at {1}x{2} {3} fps", index, width, height, fps));
                return;
            }

            *Property = new PropertyData { fps = fps, width = width, height = height, fourcc = fourcc };
            var parameters = (dshow ? camera.GetParametrsDS(index) : camera.GetParametrs((uint)index)).ToArray();

            foreach (CameraParameterInfoId parameter in Enum.GetValues(typeof(CameraParameterInfoId)))
            {
                // Brightness is the field brightness, WhiteBalance white_balance.
                SetProperty(Regex.Replace(parameter.ToString(), "(?<=.)(?=[A-Z])", "_"), parameters[(int)parameter].default_value);
            }

            WriteFrame(width, height);
            *Status = (int)CameraStatus.Ready;
            Send("READY");

            var capture = new Thread(() =>
            {
                while (running)
                {
                    Thread.Sleep(1000 / fps);
                    WriteFrame(width, height);
                    Record();

                    if (previewing)
                    {
                        Send("PREVIEW");
                    }
                }
            });
            capture.Start();

            using (var reader = new StreamReader(commandPipe, Encoding.UTF8))
            {
                string command;

                // A closed pipe ends the server as EXIT does.
                while (running && (command = reader.ReadLine()) != null)
                {
                    Handle(command);
                }
            }

            running = false;
            capture.Join();
        }

        private void Handle(string command)
        {
            var comma = command.IndexOf(',');
            var argument = comma < 0 ? string.Empty : command.Substring(comma + 1);

            switch (comma < 0 ? command : command.Substring(0, comma))
            {
                case "EXIT":
                    running = false;
                    break;
                case "START PREVIEW":
                    previewing = true;
                    break;
                case "STOP PREVIEW":
                    previewing = false;
                    break;
                case "FLIP IMAGE":
                    flipCode = int.Parse(argument);
                    break;
                case "STOP FLIP IMAGE":
                    flipCode = NoFlip;
                    break;
                case "SET IMAGE_PATH":
                    imagePath = argument;
                    break;
                case "SET VIDEO_PATH":
                    videoPath = argument;
                    break;
                case "SET PROP":
                    var fields = argument.Split(',');
                    // Flags arrive as True/False, numbers as the client formats them.
                    var value = bool.TryParse(fields[1], out var flag) ? (flag ? 1 : 0) : double.Parse(fields[1], CultureInfo.InvariantCulture);
                    Send(SetProperty(fields[0], value) ? "PROP" : "NG,No property " + fields[0]);
                    break;
                case "GET ALL_PROP":
                    Send("ALL_PROP");
                    break;
                case "SAVE IMAGE":
                    SaveImage();
                    break;
                case "START RECORDING":
                    try
                    {
                        lock (recordLock)
                        {
                            recording = new Mp4Recording(videoPath, (int)Property->fps, (int)Property->width, (int)Property->height);
                        }
                        Record();
                        *Status = (int)CameraStatus.Recording;
                        Send("RECORDING");
                    }
                    catch (Exception)
                    {
                        // No file at the video path: the status stays Ready.
                        Send("RECORDING_ERROR");
                    }
                    startRecordingEvent.Set();
                    break;
                case "STOP RECORDING":
                    lock (recordLock)
                    {
                        recording?.Finish();
                        recording = null;
                    }
                    *Status = (int)CameraStatus.Ready;
                    Send("READY");
                    Send("VIDEO_SAVED");
                    break;
                default:
                    Send("NG,Not supported: " + command);
                    break;
            }
        }

        private bool SetProperty(string name, double value)
        {
            var field = typeof(PropertyData).GetField(name.ToLowerInvariant());

            if (field == null)
            {
                return false;
            }

            object property = *Property;
            field.SetValue(property, value);
            *Property = (PropertyData)property;
            return true;
        }

        private void WriteFrame(int width, int height)
        {
            var slot = (*FrameIndex + 1) % FrameCount;
            var frame = frames + (long)slot * FrameSize;
            var stride = (width * 3 + 3) & ~3;
            var mirrored = flipCode == 1 || flipCode == -1;
            var upsideDown = flipCode == 0 || flipCode == -1;
            var shift = frameNumber++ * 4;

            for (int y = 0; y < height; y++)
            {
                var row = frame + FrameHeaderSize + y * stride;
                // The upper half is bright and the lower half dim, so an upside-down image shows.
                var level = (byte)((upsideDown ? height - 1 - y : y) < height / 2 ? 255 : 128);

                for (int x = 0; x < width; x++)
                {
                    // Bars white, yellow, cyan, green, magenta, red, blue, black: bit 0 blue, 1 red, 2 green.
                    var colour = 7 - ((mirrored ? width - 1 - x : x) + shift) % width * 8 / width;
                    row[x * 3] = (byte)((colour & 1) != 0 ? level : 0);
                    row[x * 3 + 1] = (byte)((colour & 4) != 0 ? level : 0);
                    row[x * 3 + 2] = (byte)((colour & 2) != 0 ? level : 0);
                }
            }

            // FrameData's index, size, stride, width and height.
            var header = (int*)frame;
            header[0] = slot;
            header[1] = stride * height;
            header[2] = stride;
            header[3] = width;
            header[4] = height;

            frameMutex.WaitOne();
            *FrameIndex = slot;
            frameMutex.ReleaseMutex();
        }

        /// <summary>The frame last written, over its slot of the frame memory.</summary>
        private Bitmap LastFrame()
        {
            var header = (int*)(frames + (long)*FrameIndex * FrameSize);
            return new Bitmap(header[3], header[4], header[2], PixelFormat.Format24bppRgb, (IntPtr)(header + 5));
        }

        /// <summary>Adds the frame last written to the video being recorded, as a JPEG.</summary>
        private void Record()
        {
            lock (recordLock)
            {
                if (recording == null)
                {
                    return;
                }

                using (var bitmap = LastFrame())
                using (var jpeg = new MemoryStream())
                {
                    bitmap.Save(jpeg, ImageFormat.Jpeg);
                    recording.Add(jpeg.ToArray());
                }
            }
        }

        private void SaveImage()
        {
            var status = (int*)(data + SaveImageStatusOffset);

            try
            {
                using (var bitmap = LastFrame())
                {
                    bitmap.Save(imagePath, ImageFormat.Jpeg);
                }

                *status = 0;
            }
            catch (Exception e)
            {
                *status = 1;
                var message = Encoding.UTF8.GetBytes(e.Message);
                var length = Math.Min(message.Length, 255);
                Marshal.Copy(message, 0, (IntPtr)(data + SaveImageMessageOffset), length);
                data[SaveImageMessageOffset + length] = 0;
            }

            saveImageEvent.Set();
            Send("IMAGE_SAVED");
        }

        private void Send(string reply)
        {
            lock (sendLock)
            {
                try
                {
                    var bytes = Encoding.UTF8.GetBytes(reply + "\n");
                    replyPipe.Write(bytes, 0, bytes.Length);
                    replyPipe.Flush();
                }
                catch (IOException)
                {
                    // The client has gone: stop as on EXIT.
                    running = false;
                }
            }
        }

        public void Dispose()
        {
            commandPipe.Dispose();
            replyPipe.Dispose();
            dataView.SafeMemoryMappedViewHandle.ReleasePointer();
            frameView.SafeMemoryMappedViewHandle.ReleasePointer();
            dataView.Dispose();
            frameView.Dispose();
            dataMemory.Dispose();
            frameMemory.Dispose();
            saveImageEvent.Dispose();
            startRecordingEvent.Dispose();
            frameMutex.Dispose();
        }
    }
}
