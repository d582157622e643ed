using System;
using System.Collections.Generic;

namespace Brarovo.Front.Api.Data.Device.Settings
{
    /// <summary>
    /// The settings of one device, as the host's device window shows and edits them.
    /// </summary>
    public class DeviceSettings
    {
        public Guid DeviceId { get; set; }

        public string FactoryCode { get; set; }

        public string Description { get; set; }

        /// <summary>
        /// Start the device as soon as it is set up.
        /// </summary>
        public bool Autorun { get; set; }

        public List<DeviceSetting> Settings { get; set; } = new List<DeviceSetting>();
    }
}
