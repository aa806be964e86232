/*
 * Mirrors the camera property block inside the shared RALTEMEXData. It is read by pointer cast, so
 * field order and types must stay in step with the layout the writer uses.
 */
namespace RALTEMEX
{
  internal struct PropertyData
  {
    public bool is_pre_capture_updated;
    public bool is_open; // same as RALTEMEXData.status
    public bool should_save_image;
    public bool should_save_video;
    public bool auto_exposure;
    public bool auto_focus;
    public int backlight;
    public int brightness;
    public int contrast;
    public bool enable_color;
    public int exposure;
    public int focus;
    public int gain;
    public int gamma;
    public int height;
    public int hue;
    public int iris;
    public int pan;
    public int roll;
    public int saturation;
    public int sharpness;
    public int tilt;
    public int white_balance;
    public int width;
    public int zoom;
    public int fps;
    public int flip_type;
  }
}
