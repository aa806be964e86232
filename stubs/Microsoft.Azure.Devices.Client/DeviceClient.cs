// Stand-in for the Azure IoT Hub SDK's Microsoft.Azure.Devices.Client (not served): the device side
// that DwxIoTHubDevice uses. A client connects to the in-process hub (InProcessIoTHub) under the
// DeviceId of its connection string, when the hub takes its key and has that device registered, writes its reported properties there, and runs the direct
// method handlers it registered when the hub invokes a method on it.
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Azure.Devices.Shared;

namespace Microsoft.Azure.Devices.Client
{
    public enum ConnectionStatus
    {
        Disabled,
    }

    public enum ConnectionStatusChangeReason
    {
        Client_Close,
    }

    public delegate void ConnectionStatusChangesHandler(ConnectionStatus status, ConnectionStatusChangeReason reason);

    public delegate Task<MethodResponse> MethodCallback(MethodRequest methodRequest, object userContext);

    public class MethodRequest
    {
        public MethodRequest(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }

        public string DataAsJson => Encoding.UTF8.GetString(Data);
    }

    public class MethodResponse
    {
        public MethodResponse(byte[] result, int status)
        {
            Result = result;
            Status = status;
        }

        public byte[] Result { get; }

        public int Status { get; }
    }

    public class DeviceClient
    {
        private readonly Dictionary<string, Tuple<MethodCallback, object>> _methodHandlers = new Dictionary<string, Tuple<MethodCallback, object>>();
        private ConnectionStatusChangesHandler _connectionStatusChangesHandler;

        private DeviceClient(string deviceId)
        {
            DeviceId = deviceId;
            InProcessIoTHub.Connect(this);
        }

        public string DeviceId { get; }

        public uint OperationTimeoutInMilliseconds { get; set; }

        /// <summary>
        /// Connects with a device connection string ("HostName=…;DeviceId=…;SharedAccessKey=…", the key
        /// the device's own or, with SharedAccessKeyName, that policy's), as the hub authorizes it.
        /// </summary>
        public static DeviceClient CreateFromConnectionString(string connectionString)
        {
            InProcessIoTHub.Authorize(connectionString).TryGetValue("DeviceId", out var deviceId);
            if (string.IsNullOrEmpty(deviceId))
            {
                throw new ArgumentException("The connection string names no DeviceId.", nameof(connectionString));
            }
            return new DeviceClient(deviceId);
        }

        public void SetConnectionStatusChangesHandler(ConnectionStatusChangesHandler statusChangesHandler)
        {
            _connectionStatusChangesHandler = statusChangesHandler;
        }

        /// <summary>Registers the handler of a direct method; a null handler removes it.</summary>
        public Task SetMethodHandlerAsync(string methodName, MethodCallback methodHandler, object userContext)
        {
            lock (_methodHandlers)
            {
                if (methodHandler == null)
                {
                    _methodHandlers.Remove(methodName);
                }
                else
                {
                    _methodHandlers[methodName] = Tuple.Create(methodHandler, userContext);
                }
            }
            return Task.CompletedTask;
        }

        public Task UpdateReportedPropertiesAsync(TwinCollection reportedProperties)
        {
            InProcessIoTHub.UpdateReportedProperties(DeviceId, reportedProperties);
            return Task.CompletedTask;
        }

        public Task CloseAsync()
        {
            if (InProcessIoTHub.Disconnect(this))
            {
                _connectionStatusChangesHandler?.Invoke(ConnectionStatus.Disabled, ConnectionStatusChangeReason.Client_Close);
            }
            return Task.CompletedTask;
        }

        /// <summary>Runs the registered handler of a method invoked through the hub (501 when none is registered).</summary>
        internal Task<MethodResponse> InvokeMethodAsync(string methodName, string payloadJson)
        {
            Tuple<MethodCallback, object> handler;
            lock (_methodHandlers)
            {
                _methodHandlers.TryGetValue(methodName, out handler);
            }
            if (handler == null)
            {
                return Task.FromResult(new MethodResponse(new byte[0], 501));
            }
            return handler.Item1(new MethodRequest(Encoding.UTF8.GetBytes(payloadJson ?? "{}")), handler.Item2);
        }
    }
}
