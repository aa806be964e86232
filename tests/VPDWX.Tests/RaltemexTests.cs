using RALTEMEX;
using Xunit;

namespace VPDWX.Tests
{
    public class RaltemexTests
    {
        [Fact]
        public void FourCCConvertsBetweenTextAndCode()
        {
            int code = Utility.StringToFourCC("MJPG");

            Assert.Equal(0x47504A4D, code);
            Assert.Equal("MJPG", Utility.FourCCToString(code));
        }
    }
}
