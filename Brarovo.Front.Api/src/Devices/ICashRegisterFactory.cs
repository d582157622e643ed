using System;
using Brarovo.Front.Api.Data.Device.Settings;

namespace Brarovo.Front.Api.Devices
{
    /// <summary>
    /// Registered with the host, which lists it by code and creates its cash registers.
    /// </summary>
    public interface ICashRegisterFactory
    {
        string FactoryCode { get; }

        string Description { get; }

        /// <summary>
        /// The settings the host's device window starts from.
        /// </summary>
        DeviceSettings DefaultDeviceSettings { get; }

        ICashRegister Create(Guid deviceId, CashRegisterSettings settings);
    }
}
