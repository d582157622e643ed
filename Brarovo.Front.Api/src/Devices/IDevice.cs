using System;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Settings;

namespace Brarovo.Front.Api.Devices
{
    /// <summary>
    /// What the host does with every device: start, stop, set up, remove and describe it.
    /// </summary>
    public interface IDevice
    {
        Guid DeviceId { get; }

        string DeviceName { get; }

        void Start();

        void Stop();

        void Setup(DeviceSettings settings);

        void RemoveDevice();

        DeviceInfo GetDeviceInfo();
    }
}
