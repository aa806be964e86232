using System.Collections.Generic;

namespace RALTEMEX
{
  /// <summary>
  /// Implicit values are DSHOW = 0 and MSMF = 1. Reordering the members changes these numbers.
  /// </summary>
  public enum ApiPreference
  {
    DSHOW,
    MSMF,
  }

  /// <summary>
  /// Entry point for listing cameras, looking one up by id, and getting an ICamera for a given
  /// ICameraInfo.
  /// </summary>
  public interface ICameraManager
  {
    ApiPreference ApiPreference { get; }
    /// <summary>
    /// Getting camera device information by unique device id
    /// </summary>
    /// <param name="cameraId"></param>
    /// <returns></returns>
    ICameraInfo GetCameraInfo(string cameraId);
    /// <summary>
    /// Getting camera object
    /// </summary>
    /// <param name="cameraInfo"></param>
    /// <returns></returns>
    ICamera Camera(ICameraInfo cameraInfo);
    /// <summary>
    /// Getting camera information list
    /// </summary>
    /// <returns></returns>
    IEnumerable<ICameraInfo> GetCameraInfoList();
    /// <summary>
    /// Setting preffered api
    /// </summary>
    /// <param name="api"></param>
    void SetApiPreference(ApiPreference api);
  }
}
