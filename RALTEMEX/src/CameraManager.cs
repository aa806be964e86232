/*
 * Enumerates camera devices through one shared UVCCamera and hands out one camera object per
 * device, as a lazily built singleton. Instance creates the device layer and runs its enumeration
 * once. GetCameraInfoList must run before GetCameraInfo or CalcResolutionList, because it builds
 * the id-keyed dictionary they read. Infos are keyed by a generated id and camera objects by
 * symbolic link; CreateUniqueId joins the two, so a device with a cached camera keeps its id
 * across enumerations. The API preference picks which set of device-layer calls is used and is
 * passed to each new camera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CLI;

namespace RALTEMEX
{
  public class CameraManager : ICameraManager
  {
    private static ApiPreference api_preference_;
    private static Dictionary<string, ICameraInfo> camera_info_list_;
    /// <summary>
    /// Volatile so that the unlocked null check in Instance sees a fully published reference.
    /// </summary>
    private static volatile CameraManager instance_;
    private static UVCCamera uvc_camera_;

    private Dictionary<string, ICamera> cameras_;

    private static object lock_object_ = new object();

    private CameraManager()
    {
      cameras_ = new Dictionary<string, ICamera>();
      // The constructor runs once, so DSHOW stays the preference until SetApiPreference changes
      // it.
      api_preference_ = ApiPreference.DSHOW;
    }

    public static ICameraManager Instance
    {
      get
      {
        if (instance_ == null)
        {
          lock (lock_object_)
          {
            // Checked again under the lock so that two threads racing past the first check build
            // only one manager.
            if (instance_ == null)
            {
              uvc_camera_ = new UVCCamera();
              instance_ = new CameraManager();
              uvc_camera_.EnumerateDevices();
            }
          }
        }

        return instance_;
      }
    }

    public ApiPreference ApiPreference
    {
      get
      {
        return api_preference_;
      }
    }

    public ICamera Camera(ICameraInfo cameraInfo)
    {
      // A camera is reused for a symbolic link only while it is open. A closed one is replaced by
      // a new instance that uses the current API preference.
      if(!cameras_.ContainsKey(cameraInfo.SymbolicLink))
      {
        cameras_[cameraInfo.SymbolicLink] = new Camera(cameraInfo.Index, cameraInfo.Id, api_preference_);
      }
      else if(cameras_[cameraInfo.SymbolicLink].Opened == false)
      {
        cameras_[cameraInfo.SymbolicLink] = new Camera(cameraInfo.Index, cameraInfo.Id, api_preference_);
      }
      return cameras_[cameraInfo.SymbolicLink];
    }

    public ICameraInfo GetCameraInfo(string cameraId)
    {
      return camera_info_list_[cameraId];
    }

    public IEnumerable<ICameraInfo> GetCameraInfoList()
    {
      // Rebuilt from scratch on each call, so devices with no cached camera get fresh random ids
      // every time.
      camera_info_list_ = new Dictionary<string, ICameraInfo>();
      for (uint i = 0; i < uvc_camera_.GetNumberOfCameras; ++i)
      {
        var name = string.Empty;
        var symbolic_name = string.Empty;
        IEnumerable<UVCParameter> parameters = null;
        IEnumerable<UVCResolution> resolutions = null;

        if(api_preference_ == ApiPreference.DSHOW)
        {
          name = uvc_camera_.GetDeviceNameDS((int)i);
          symbolic_name = uvc_camera_.GetSymbolicNameDS((int)i);
          parameters = uvc_camera_.GetParametrsDS((int)i);
          resolutions = uvc_camera_.GetSupportResolutionsDS((int)i);
        }
        else
        {
          name = uvc_camera_.GetDeviceName(i);
          symbolic_name = uvc_camera_.GetSymbolicName(i);
          parameters = uvc_camera_.GetParametrs(i);
          resolutions = uvc_camera_.GetSupportResolutions(i);
        }

        var id = CreateUniqueId(symbolic_name);

        var camera_info = new CameraInfo(
          i.ToString(),
          id,
          name,
          symbolic_name,
          parameters,
          resolutions);
        camera_info_list_[id] = camera_info;
      }
      return camera_info_list_.Values;
    }

    /// <summary>
    /// Fills the resolution list of the listed camera with the id anew from the USB layer; every
    /// copy of its CameraInfo gives that one list.
    /// </summary>
    internal static void CalcResolutionList(string cameraId)
    {
      var camera_info = camera_info_list_[cameraId];
      // Index holds the enumeration position as text, so it is parsed back to address the device
      // layer.
      var index = int.Parse(camera_info.Index);
      var resolutions = (List<ICameraResolution>)camera_info.Resolutions;
      resolutions.Clear();
      foreach (var resolution in api_preference_ == ApiPreference.DSHOW ? uvc_camera_.GetSupportResolutionsDS(index) : uvc_camera_.GetSupportResolutions((uint)index))
      {
        resolutions.Add(new CameraResolution(resolution));
      }
    }

    public void SetApiPreference(ApiPreference api)
    {
      api_preference_ = api;
    }

    private string CreateUniqueId(string symbolicName)
    {
      if (cameras_?.ContainsKey(symbolicName) ?? false)
      {
        return cameras_[symbolicName].Id;
      }

      var cameraId = new Random().Next().ToString();

      // Retries until the number matches no cached camera's id and no id already assigned in this
      // enumeration pass.
      while (cameras_.Any(camera => (camera.Value.Id == cameraId)) ||
        camera_info_list_.Any(cameraInfo =>(cameraInfo.Value.Id == cameraId)))
      {
        cameraId = new Random().Next().ToString();
      }

      return cameraId;
    }
  }

}
