/*
 * Declares the public camera contract: callback delegate types, the flip and status enums, and the
 * ICamera interface with its events, device property accessors and asynchronous commands.
 * CameraManager.Camera hands out instances of it, one per symbolic link.
 */
using System;
using System.Security.AccessControl;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using CLI;

namespace RALTEMEX
{
  public delegate void Closed();
  public delegate void Disconnected();
  public delegate void Error(Exception ex);
  public delegate void ImageSaved();
  public delegate void Oneshot();
  public delegate void OneshotImage(ImageSource source);
  public enum FlipType
  {
    None,
    Vertical,
    Horizontal,
    VerticalAndHorizontal,
  }

  /// <summary>
  /// NotAvailable is 0, so it is the value of any CameraStatus field that was never set.
  /// </summary>
  public enum CameraStatus
  {
    NotAvailable,
    Ready,
    Recording,
    RecordingError,
  }

  /// <summary>
  /// Property setters such as Brightness or Zoom take long values, while ICameraParameterInfo
  /// reports int ranges, so callers checking against Min and Max convert between the two.
  /// </summary>
  public interface ICamera
  {
    event Closed ClosedEvent;
    event Error ErrorEvent;
    event ImageSaved ImageSavedEvent;
    event Oneshot OneshotEvent;
    event Opened OpenedEvent;
    event OpenFailed OpenFailedEvent;
    event Preview PreviewEvent;
    event VideoSaved VideoSavedEvent;
    event Disconnected DisconnectedEvent;
    event StatusChanged StatusChangedEvent;
    string ErrorMessage { get; set; }
    string Index { get;}
    string Id { get;}
    string ImagePath { get; set; }
    ImageSource OneshotImageSource { get;}
    bool Opened { get;}
    ImageSource PreviewImageSource { get;}
    bool Previewing { get;}
    string RecordingErrorMessage { get;}
    bool ShouldPutErrorMessage { get; set; }
    bool ShowConsole { get; set; }
    CameraStatus Status { get;}
    object Tag { get; set; }
    string VideoPath { get; set; }
    FlipType FlipType { get; set; }
    bool AutoExposure { get; set; }
    bool AutoFocus { get; set; }
    long Backlight { get; set; }
    long Brightness { get; set; }
    bool ColorEnable { get; set; }
    long Contrast { get; set; }
    long Exposure { get; set; }
    long Focus { get; set; }
    string FourCC { get;}
    /// <summary>
    /// A double here, whereas ICameraResolution.Fps and the fps argument of Open are integers.
    /// </summary>
    double Fps { get;}
    long Gain { get; set; }
    long Gamma { get; set; }
    long Height { get;} //  指定フレーム入力サイズ縦
    long Hue { get; set; }
    long Iris { get; set; }
    long Pan { get; set; }
    long Roll { get; set; }
    long Saturation { get; set; }
    long Sharpness { get; set; }
    long Tilt { get; set; }
    long WhiteBalance { get; set; }
    long Width { get;} //  指定フレーム入力サイズ横
    long Zoom { get; set; }

    Task Close();
    Task Oneshot();
    Task<ImageSource> OneshotImage();
    Task<bool> Open(int fps, int width, int height, string fourcc);
    Task<bool> SaveImage();
    Task SaveShortVideo(DateTime start_time, int length, string path);
    Task ShowPropSettings();
    Task ShowWindow();
    Task StartPreview();
    Task StartRecording();
    Task StopPreview();
    Task StopRecording();
    Task FlipImage();
    Task StopFlipImage();
    Task UpdateProperty();
    void CalcResolutionList();
  }
}
