// Stand-in for the Azure IoT hub itself (a server that can't be had here): one in-process hub that
// keeps each registered device's key, tags and reported properties and its connected DeviceClient.
// Its owner policy's key is made as the hub starts; ConnectionString is the hub's service connection
// string. A device exists once the registry (RegistryManager) has added it, and a client connects
// only to a registered device, with the owner policy's key or the device's own. A test invokes a
// direct method on a connected device with InvokeMethodAsync and reads what the device reported with
// GetReportedProperties; the service side reads and patches the twin's tags through GetTwin/UpdateTags.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Azure.Devices.Shared;

namespace Microsoft.Azure.Devices.Client
{
    public static class InProcessIoTHub
    {
        private const string OwnerPolicy = "iothubowner";
        private static readonly string OwnerKey = NewKey();

        private class Device
        {
            public readonly string Key = NewKey();
            public readonly TwinCollection Tags = new TwinCollection();
            public readonly TwinCollection Reported = new TwinCollection();
            public int TagsVersion = 1;
            public DeviceClient Client;
        }

        private static readonly Dictionary<string, Device> Devices = new Dictionary<string, Device>();

        /// <summary>The hub's service connection string, with its owner policy's name and key.</summary>
        public static string ConnectionString => $"HostName=InProcessIoTHub;SharedAccessKeyName={OwnerPolicy};SharedAccessKey={OwnerKey}";

        /// <summary>
        /// The parts of a connection string; refused (UnauthorizedAccessException) unless its key is
        /// its shared access policy's or, without a policy, its registered device's.
        /// </summary>
        public static Dictionary<string, string> Authorize(string connectionString)
        {
            var parts = (connectionString ?? string.Empty).Split(';').Select(part => part.Split(new[] { '=' }, 2))
                .Where(pair => pair.Length == 2).ToDictionary(pair => pair[0].Trim(), pair => pair[1].Trim());
            parts.TryGetValue("SharedAccessKey", out var key);
            parts.TryGetValue("DeviceId", out var deviceId);
            lock (Devices)
            {
                var expected = parts.TryGetValue("SharedAccessKeyName", out var policy) ? (policy == OwnerPolicy ? OwnerKey : null) : Find(deviceId)?.Key;
                if (key == null || key != expected)
                {
                    throw new UnauthorizedAccessException("The connection string's key is not the hub's or its device's.");
                }
            }
            return parts;
        }

        /// <summary>Adds a device of the id to the registry, with a key of its own.</summary>
        public static void Register(string deviceId)
        {
            lock (Devices)
            {
                Devices.Add(deviceId, new Device());
            }
        }

        public static bool IsRegistered(string deviceId)
        {
            lock (Devices)
            {
                return Find(deviceId) != null;
            }
        }

        /// <summary>Invokes a direct method on the device's connected client (404 when it is not connected).</summary>
        public static Task<MethodResponse> InvokeMethodAsync(string deviceId, string methodName, string payloadJson)
        {
            DeviceClient client;
            lock (Devices)
            {
                client = Find(deviceId)?.Client;
            }
            return client?.InvokeMethodAsync(methodName, payloadJson) ?? Task.FromResult(new MethodResponse(new byte[0], 404));
        }

        /// <summary>A copy of the device's reported properties, or null for an unknown device.</summary>
        public static TwinCollection GetReportedProperties(string deviceId)
        {
            lock (Devices)
            {
                var device = Find(deviceId);
                return device == null ? null : new TwinCollection(device.Reported.ToJson());
            }
        }

        /// <summary>A copy of the device's twin (tags and ETag), or null for an unknown device.</summary>
        public static Twin GetTwin(string deviceId)
        {
            lock (Devices)
            {
                var device = Find(deviceId);
                return device == null ? null : new Twin { Tags = new TwinCollection(device.Tags.ToJson()), ETag = device.TagsVersion.ToString() };
            }
        }

        /// <summary>Merges a tags patch into the twin if its ETag still matches, and returns the new twin.</summary>
        public static Twin UpdateTags(string deviceId, TwinCollection tagsPatch, string etag)
        {
            lock (Devices)
            {
                var device = Find(deviceId) ?? throw new ArgumentException($"Device {deviceId} is not registered.", nameof(deviceId));
                if (etag != device.TagsVersion.ToString())
                {
                    throw new InvalidOperationException($"The twin of {deviceId} has changed since ETag {etag}.");
                }
                device.Tags.Merge(tagsPatch);
                device.TagsVersion++;
                return GetTwin(deviceId);
            }
        }

        /// <summary>Connects the client to its device; refused (UnauthorizedAccessException) when the device is not registered.</summary>
        internal static void Connect(DeviceClient client)
        {
            lock (Devices)
            {
                var device = Find(client.DeviceId) ?? throw new UnauthorizedAccessException($"Device {client.DeviceId} is not registered.");
                device.Client = client;
            }
        }

        /// <summary>Disconnects the client if it is its device's connection; false when it was not.</summary>
        internal static bool Disconnect(DeviceClient client)
        {
            lock (Devices)
            {
                var device = Find(client.DeviceId);
                if (device?.Client != client)
                {
                    return false;
                }
                device.Client = null;
                return true;
            }
        }

        internal static void UpdateReportedProperties(string deviceId, TwinCollection patch)
        {
            lock (Devices)
            {
                var device = Find(deviceId);
                device.Reported.Merge(patch);
            }
        }

        private static string NewKey()
        {
            return Convert.ToBase64String(Guid.NewGuid().ToByteArray());
        }

        private static Device Find(string deviceId)
        {
            return deviceId != null && Devices.TryGetValue(deviceId, out var device) ? device : null;
        }
    }
}
