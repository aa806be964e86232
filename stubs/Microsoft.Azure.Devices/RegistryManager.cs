// Stand-in for the Azure IoT Hub SDK's Microsoft.Azure.Devices (not served): the service side's
// RegistryManager, which registers devices (Device), reads a device's twin and patches its tags in
// the in-process hub (Microsoft.Azure.Devices.Client.InProcessIoTHub), as IoTHubWrapper's device
// registration and DwxIoTHubDevice's device name do.
using System.Threading.Tasks;
using Microsoft.Azure.Devices.Client;
using Microsoft.Azure.Devices.Shared;

namespace Microsoft.Azure.Devices
{
    public class RegistryManager
    {
        private RegistryManager()
        {
        }

        /// <summary>The hub is in-process, so the service connection string only has its key checked.</summary>
        public static RegistryManager CreateFromConnectionString(string connectionString)
        {
            InProcessIoTHub.Authorize(connectionString);
            return new RegistryManager();
        }

        /// <summary>The registered device of the id, or null.</summary>
        public async Task<Device> GetDeviceAsync(string deviceId)
        {
            return InProcessIoTHub.IsRegistered(deviceId) ? new Device(deviceId) : null;
        }

        public async Task<Device> AddDeviceAsync(Device device)
        {
            InProcessIoTHub.Register(device.Id);
            return device;
        }

        /// <summary>The device's twin, or null when no device of that id is registered.</summary>
        public async Task<Twin> GetTwinAsync(string deviceId)
        {
            return InProcessIoTHub.GetTwin(deviceId);
        }

        /// <summary>Applies a JSON twin patch ({"tags": {…}}) to the twin whose ETag is given.</summary>
        public async Task<Twin> UpdateTwinAsync(string deviceId, string jsonTwinPatch, string etag)
        {
            var patch = new TwinCollection(jsonTwinPatch);
            var tags = patch.Contains("tags") ? new TwinCollection(((object)patch["tags"]).ToString()) : new TwinCollection();
            return InProcessIoTHub.UpdateTags(deviceId, tags, etag);
        }
    }

    public class Device
    {
        public Device(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
