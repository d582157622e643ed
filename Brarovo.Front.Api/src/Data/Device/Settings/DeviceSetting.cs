using System.Collections.Generic;

namespace Brarovo.Front.Api.Data.Device.Settings
{
    /// <summary>
    /// One named setting; the host finds it by Name and shows its Label.
    /// </summary>
    public abstract class DeviceSetting
    {
        public string Name { get; set; }

        public string Label { get; set; }
    }

    public sealed class DeviceBooleanSetting : DeviceSetting
    {
        public bool Value { get; set; }
    }

    public sealed class DeviceStringSetting : DeviceSetting
    {
        public string Value { get; set; }
    }

    public enum DeviceNumberSettingKind
    {
        Spinner
    }

    public sealed class DeviceNumberSetting : DeviceSetting
    {
        public decimal? Value { get; set; }

        public decimal? MinValue { get; set; }

        public decimal? MaxValue { get; set; }

        public DeviceNumberSettingKind SettingKind { get; set; }
    }

    /// <summary>
    /// A choice among Values: the chosen ones are marked IsDefault. With IsList, several may be
    /// chosen.
    /// </summary>
    public sealed class DeviceCustomEnumSetting : DeviceSetting
    {
        public bool IsList { get; set; }

        public List<DeviceCustomEnumSettingValue> Values { get; set; } = new List<DeviceCustomEnumSettingValue>();
    }

    public sealed class DeviceCustomEnumSettingValue
    {
        public string Name { get; set; }

        public string Label { get; set; }

        public bool IsDefault { get; set; }
    }
}
