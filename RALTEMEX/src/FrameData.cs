/*
 * One fixed-size slot in the frame memory map. Slots sit back to back and are reached by pointer
 * arithmetic.
 */
using System.Runtime.CompilerServices;

namespace RALTEMEX
{
  internal unsafe struct FrameData
  {
    public int index;
    public int size;
    public int stride;
    public int width;
    public int height;

    public fixed byte buffer[11000000];
  }
}
