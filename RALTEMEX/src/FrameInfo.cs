/*
 * Frame index block read from the shared data by MMFAccessor.GetFrameInfo.
 */
namespace RALTEMEX
{
  internal struct FrameInfo
  {
    public int index;
  }
}
