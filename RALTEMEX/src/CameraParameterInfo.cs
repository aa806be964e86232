/*
 * Exposes one device parameter's default, enable flag, flags and range as read-only properties.
 * Each property returns the matching field of the wrapped UVCParameter, and Min, Max and Step are
 * passed on from the device layer without checks.
 */
using CLI;

namespace RALTEMEX
{
  public struct CameraParameterInfo : ICameraParameterInfo
  {
    private UVCParameter parameter_;
    internal CameraParameterInfo(UVCParameter parameter)
    {
      parameter_ = parameter;
    }
    public int DefaultValue
    {
      get
      {
        return parameter_.default_value;
      }
    }
    public bool Enable
    {
      get
      {
        return parameter_.enable;
      }
    }
    public int Flags
    {
      get
      {
        return parameter_.flags;
      }
    }
    public int Max
    {
      get
      {
        return parameter_.max;
      }
    }
    public int Min
    {
      get
      {
        return parameter_.min;
      }
    }
    public int Step
    {
      get
      {
        return parameter_.step;
      }
    }
  }
}
