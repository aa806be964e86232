/*
 * Presents one device-layer resolution entry as width, height, frame rate and a four-character
 * FourCC string decoded by Utility.FourCCToString.
 */
using CLI;

namespace RALTEMEX
{
  public struct CameraResolution : ICameraResolution
  {
    private UVCResolution resolution_;
    internal CameraResolution(UVCResolution resolution)
    {
      resolution_ = resolution;
    }

    public string FourCC
    {
      get
      {
        // If the wrapped entry is null, ?. yields a null value and .Value throws
        // InvalidOperationException; the other properties behave the same way.
        return Utility.FourCCToString((int)(resolution_?.fourcc).Value);
      }
    }

    public long Fps
    {
      get
      {
        return (resolution_?.fps).Value;
      }
    }

    public long Height
    {
      get
      {
        return (resolution_?.height).Value;
      }
    }

    public long Width
    {
      get
      {
        return (resolution_?.width).Value;
      }
    }
  }
}
