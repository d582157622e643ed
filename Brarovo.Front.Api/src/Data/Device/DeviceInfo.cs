/*
 * Mutable record of a device's run state, a free-text comment and its current settings.
 */
using Brarovo.Front.Api.Data.Device.Settings;

namespace Brarovo.Front.Api.Data.Device
{
    public sealed class DeviceInfo
    {
        public State State { get; set; }

        public string Comment { get; set; }

        public DeviceSettings Settings { get; set; }
    }
}
