/*
 * Image-save result block: an error status and a 256-byte path buffer.
 */
using System.Runtime.CompilerServices;

namespace RALTEMEX
{ 
  internal unsafe struct SaveImageInfo
  {
    public int error_status;

    public fixed byte path[256];
  }
}
