// Stand-in for the Azure IoT hub itself (a server that can't be had here): one in-process hub that
// keeps each device's tags and reported properties and its connected DeviceClient. A device exists
// once a client has connected under its id. A test invokes a direct method on a connected device
// with InvokeMethodAsync and reads what the device reported with GetReportedProperties; the
// service side (RegistryManager) reads and patches the twin's tags through GetTwin/UpdateTags.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Azure.Devices.Shared;

namespace Microsoft.Azure.Devices.Client
{
    public static class InProcessIoTHub
    {
        private class Device
        {
            public readonly TwinCollection Tags = new TwinCollection();
            public readonly TwinCollection Reported = new TwinCollection();
            public int TagsVersion = 1;
            public DeviceClient Client;
        }

        private static readonly Dictionary<string, Device> Devices = new Dictionary<string, Device>();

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

        internal static void Connect(DeviceClient client)
        {
            lock (Devices)
            {
                if (!Devices.TryGetValue(client.DeviceId, out var device))
                {
                    Devices[client.DeviceId] = device = new Device();
                }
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

        private static Device Find(string deviceId)
        {
            return deviceId != null && Devices.TryGetValue(deviceId, out var device) ? device : null;
        }
    }
}
