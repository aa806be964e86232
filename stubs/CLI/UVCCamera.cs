// Stand-in for the USB camera layer (the native "CLI" UVC library, a device): it reports one
// simulated camera with its resolutions and parameters, so RALTEMEX's camera listing runs here.
using System.Collections.Generic;

namespace CLI
{
    public class UVCResolution
    {
        public int fourcc;
        public int fps;
        public int width;
        public int height;
    }

    public class UVCParameter
    {
        public int default_value;
        public bool enable;
        public int flags;
        public int max;
        public int min;
        public int step;
    }

    public class UVCCamera
    {
        private const string Name = "Simulated UVC Camera";
        private const string SymbolicName = @"\\?\usb#vid_0000&pid_0000#simulated";
        private const int ParameterCount = 17;
        private readonly List<string> devices = new List<string>();

        public uint GetNumberOfCameras => (uint)devices.Count;

        public void EnumerateDevices()
        {
            devices.Clear();
            devices.Add(SymbolicName);
        }

        public string GetDeviceName(uint index) => Name;
        public string GetSymbolicName(uint index) => devices[(int)index];
        public IEnumerable<UVCParameter> GetParametrs(uint index) => GetParametrsDS((int)index);
        public IEnumerable<UVCResolution> GetSupportResolutions(uint index) => GetSupportResolutionsDS((int)index);
        public string GetDeviceNameDS(int index) => Name;
        public string GetSymbolicNameDS(int index) => devices[index];

        public IEnumerable<UVCParameter> GetParametrsDS(int index)
        {
            for (int i = 0; i < ParameterCount; i++)
            {
                yield return new UVCParameter { default_value = 128, enable = true, flags = 2, min = 0, max = 255, step = 1 };
            }
        }

        public IEnumerable<UVCResolution> GetSupportResolutionsDS(int index)
        {
            const int mjpg = 'M' | 'J' << 8 | 'P' << 16 | 'G' << 24;
            yield return new UVCResolution { fourcc = mjpg, fps = 30, width = 640, height = 480 };
            yield return new UVCResolution { fourcc = mjpg, fps = 30, width = 1280, height = 720 };
        }
    }
}
