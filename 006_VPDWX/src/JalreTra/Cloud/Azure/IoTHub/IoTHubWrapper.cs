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
        private const string _IoTHubConnString_AzureCloud = "HostName=example-iothub.azure-devices.net;SharedAccessKeyName=iothubowner;SharedAccessKey=<iot-hub-key>";
        private const string _IoTHubConnString_AzureChinaCloud = "HostName=example-iothub-cn.azure-devices.cn;SharedAccessKeyName=iothubowner;SharedAccessKey=<iot-hub-key-cn>";

        /// <summary>
        /// Chosen by the system region on each access, as the storage account is.
        /// </summary>
        public static string IoTHubConnString => Utilities.WindowsSystemRegionSettings.IsSystemRegionChina ? _IoTHubConnString_AzureChinaCloud : _IoTHubConnString_AzureCloud;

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
