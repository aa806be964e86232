// Stand-in for the milling machines' native controller library (a device, not rebuilt): the
// native controller types that each model's CControllerWrapper holds a pointer to. Each holds only
// the int Handle of its open SimulatedMachine, which SimulatedMachine.Open, Of and Close read.
namespace CYNEVIA.DWX42W
{
    public struct IDWX42WController
    {
        public int Handle;
    }
}

namespace CYNEVIA.DWX42Wi
{
    public struct IDWX42WiController
    {
        public int Handle;
    }
}

namespace BrivaVo.DWX52DC
{
    public struct IDWX52DCController
    {
        public int Handle;
    }
}

namespace CYNEVIA.DWX52D
{
    public struct IDWX52DController
    {
        public int Handle;
    }
}

namespace CYNEVIA.DWX52DCi
{
    public struct IDWX52DCiController
    {
        public int Handle;
    }
}

namespace CYNEVIA.DWX53DC
{
    public struct IDWX53DCController
    {
        public int Handle;
    }
}
