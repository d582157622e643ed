using System;
using Brarovo.Front.Api.Data.Device.Settings;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.PosnetFiscalRegister.Interfaces;
using Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters;
using Brarovo.Front.Api.PosnetFiscalRegister.Service.Project;


namespace Brarovo.Front.Api.PosnetFiscalRegister.Service.CashRegisterFactories
{
    /// <summary> Фабрика создания экземпляров фискального регистратора Posnet </summary>
    internal sealed class CashRegisterFactory : ICashRegisterFactory
    {
        /// <summary> Код фабрики </summary>
        public string FactoryCode => GlobalConst.ShortNamePlugin;

        /// <summary> Описание фабрики </summary>
        public string Description => GlobalConst.ShortNamePlugin;

        /// <summary> Схема настроек локального устройства по умолчанию </summary>
        public DeviceSettings DefaultDeviceSettings { get; private set; }
        private readonly IPluginCashRegisterSettings _talrodexCashRegisterSettings;
        private readonly IServiceProvider _serviceProvider;

        public CashRegisterFactory(IServiceProvider serviceProvider, IPluginCashRegisterSettings cashRegisterSettings)
        {
            // Default settings are read once here; later Create calls change their DeviceId in
            // place rather than fetching new settings.
            DefaultDeviceSettings = cashRegisterSettings.GetDefaultDeviceSettings();
            _talrodexCashRegisterSettings = cashRegisterSettings;
            _serviceProvider = serviceProvider;
        }

        /// <summary> Создать экземпляр фискального регистратора Posnet </summary>
        /// <param name="deviceId"> Код устройства </param>
        /// <param name="settings"> Схема настроек локального устройства </param>
        /// <returns>Фиксальный регистратор</returns>
        public ICashRegister Create(Guid deviceId, CashRegisterSettings settings)
        {
            // Device id and settings are written into the shared settings object before the
            // register is created, so every call overwrites them and the most recent Create call
            // determines their values.
            _talrodexCashRegisterSettings.UpdateDeviceId(deviceId);
            _talrodexCashRegisterSettings.Update(settings);
            DefaultDeviceSettings.DeviceId = deviceId;

            // The register receives only the device id and service provider.
            return PosnetCashRegister.Create(deviceId, _serviceProvider);
        }
    }
}
