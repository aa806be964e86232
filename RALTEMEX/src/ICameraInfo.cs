using System;
using System.Collections.Generic;

namespace RALTEMEX
{
  /// <summary>
  /// Bit values, so a Flags value may hold both Auto and Manual.
  /// </summary>
  public enum CameraParameterInfoFlags
  {
    Auto = 0x0001,
    Manual = 0x0002,
  };

  /// <summary>
  /// Implicit values run from Brightness = 0 to Focus = 16. GetParameterInfo indexes by them, so
  /// inserting or reordering members changes which parameter each id returns.
  /// </summary>
  public enum CameraParameterInfoId
  {
    Brightness,
    Contrast,
    Hue,
    Saturation,
    Sharpness,
    Gamma,
    ColorEnable,
    WhiteBalance,
    Backlight,
    Gain,
    Pan,
    Tilt,
    Roll,
    Zoom,
    Exposure,
    Iris,
    Focus
  }

  public interface ICameraParameterInfo
  {
    int DefaultValue { get; }
    bool Enable { get; }
    int Flags { get; }
    int Max { get; }
    int Min { get; }
    int Step { get; }
  }
  public interface ICameraResolution
  {
    string FourCC { get; }
    long Fps { get; }
    long Height { get; }
    long Width { get; }
  }

  public interface ICameraInfo
  {
    /// <summary>
    /// Getting device index
    /// </summary>
    string Index { get; }
    /// <summary>
    /// Getting unique device id
    /// </summary>
    string Id { get; }
    /// <summary>
    /// Getting device name
    /// </summary>
    string Name { get; }
    /// <summary>
    /// Getting each parameter setting information
    /// </summary>
    IEnumerable<ICameraParameterInfo> ParameterInfo { get; }
    /// <summary>
    /// Getting camera available resolution information
    /// </summary>
    IEnumerable<ICameraResolution> Resolutions { get; }
    /// <summary>
    /// Gettting symbolic link
    /// </summary>
    string SymbolicLink { get; }

    ICameraParameterInfo GetParameterInfo(CameraParameterInfoId id);
  }
}
