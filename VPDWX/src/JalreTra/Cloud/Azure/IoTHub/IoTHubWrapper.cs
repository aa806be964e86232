using System.Threading.Tasks;
using Microsoft.Azure.Devices;
using Microsoft.Azure.Devices.Client;

namespace JalreTra.Cloud.Azure.IoTHub
{
    /// <summary>
    /// The program's IoT hub: the service connection string the registry is reached with, and
    /// the device clients the machines connect as.
    /// </summary>
    public class IoTHubWrapper
    {
        /// <summary>
        /// The hub's service connection string, the IoTHubConnectionString setting.
        /// </summary>
        public static string IoTHubConnString => VPDWX.Properties.Settings.Default.IoTHubConnectionString;

        /// <summary>
        /// Registers the device when the hub's registry lacks it, and connects as the device with the
        /// hub's host and shared access policy (its name and key).
        /// </summary>
        public async Task<DeviceClient> GetDeviceClient(string deviceId)
        {
            var registryManager = RegistryManager.CreateFromConnectionString(IoTHubConnString);
            if (await registryManager.GetDeviceAsync(deviceId) == null)
            {
                await registryManager.AddDeviceAsync(new Device(deviceId));
            }
            return DeviceClient.CreateFromConnectionString($"{IoTHubConnString};DeviceId={deviceId}");
        }
    }
}
