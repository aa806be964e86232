/*
 * Layout of the whole shared control block that MMFAccessor casts the data mapping to; field order
 * is part of that contract.
 */
using System.Runtime.CompilerServices;

namespace RALTEMEX
{
  internal unsafe struct RALTEMEXData
  {
    public int status;
    public int should_put_error_message;

    public fixed byte error_message[256];

    public FrameInfo frame_info;

    public SaveImageInfo save_image_info;

    public RecordingInfo recording_info;

    public OneshotData oneshot_data;

    public PropertyData property_data;
  }
}
