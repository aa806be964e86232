/*
 * Converts between a FourCC int and its four-character string, lowest byte first: MJPG becomes
 * 0x47504A4D and back again. StringToFourCC needs at least four characters.
 */
using System;

namespace RALTEMEX
{
  internal static class Utility
  {
    public static string FourCCToString(int fourcc)
    {
      return new string(
        new[]{
          Convert.ToChar(fourcc & 0xFF),
          Convert.ToChar(fourcc >> 8 & 0xFF),
          Convert.ToChar(fourcc >> 16 & 0xFF),
          Convert.ToChar(fourcc >> 24 & 0xFF)});
    }
    public static int StringToFourCC(string fourcc)
    {
      var chars = fourcc.ToCharArray();
      return (chars[3] & 0xFF) << 24 | (chars[2] & 0xFF) << 16 | (chars[1] & 0xFF) << 8 | chars[0] & 0xFF;
    }
  }
}
