using System.Linq;
using System.Threading.Tasks;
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
        /// Connects as the device on the hub, with the hub's host and key.
        /// </summary>
        public Task<DeviceClient> GetDeviceClient(string deviceId)
        {
            var parts = IoTHubConnString.Split(';');
            string hostName = parts.First(part => part.StartsWith("HostName="));
            string key = parts.First(part => part.StartsWith("SharedAccessKey="));
            return Task.FromResult(DeviceClient.CreateFromConnectionString($"{hostName};DeviceId={deviceId};{key}"));
        }
    }
}
