/*
 * Holds what enumeration found for one camera: its index, id, name, symbolic link, and its
 * parameter and resolution capabilities wrapped in the public interfaces. The constructor copies
 * the device-layer sequences into lists once. Because this is a struct that keeps list references,
 * every copy of it shares those same lists.
 */
using System.Collections.Generic;
using System.Linq;
using CLI;

namespace RALTEMEX
{
  public struct CameraInfo : ICameraInfo
  {
    private string index_;
    private string id_;
    private string name_;
    private IEnumerable<ICameraParameterInfo> parameter_info_;
    private IEnumerable<ICameraResolution> resolutions_;
    private string symbolic_link_;

    internal CameraInfo(string index, string id, string name, string symbolic_link,
      IEnumerable<UVCParameter> parameters, IEnumerable<UVCResolution> resolutions)
    {
      index_ = index;
      id_ = id;
      name_ = name;
      symbolic_link_ = symbolic_link;

      var param_info = new List<ICameraParameterInfo>();
      foreach (var p in parameters)
      {
        param_info.Add(new CameraParameterInfo(p));
      }
      parameter_info_ = param_info;

      var plist = new List<ICameraResolution>();
      foreach (var p in resolutions)
      {
        plist.Add(new CameraResolution(p));
      }
      // Kept as a List so that CameraManager.CalcResolutionList can cast Resolutions back and
      // refill it in place.
      resolutions_ = plist;
    }
    public string Index
    {
      get
      {
        return index_;
      }
    }
    public string Id
    {
      get
      {
        return id_;
      }
    }
    public string Name
    {
      get
      {
        return name_;
      }
    }
    public IEnumerable<ICameraParameterInfo> ParameterInfo
    {
      get
      {
        return parameter_info_;
      }
    }
    public IEnumerable<ICameraResolution> Resolutions
    {
      get
      {
        return resolutions_;
      }
    }
    public string SymbolicLink
    {
      get
      {
        return symbolic_link_;
      }
    }
    /// <summary>
    /// Looks up by enum position, so the parameter list must follow CameraParameterInfoId order:
    /// Gamma (5) returns the sixth entry. A shorter list throws IndexOutOfRangeException, and
    /// ToArray copies the sequence on each call.
    /// </summary>
    public ICameraParameterInfo GetParameterInfo(CameraParameterInfoId id)
    {
      return ParameterInfo.ToArray()[(int)id];
    }
  }
}
