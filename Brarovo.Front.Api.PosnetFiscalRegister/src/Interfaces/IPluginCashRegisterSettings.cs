/*
 * Exposes the cash register device's configuration as typed setting objects. These cover the
 * connection (interface choice, serial port and baud rate, host address and port), the customer
 * display, invoice options, printing flags and a print timeout. The interface also gives the
 * device id and the whole DeviceSettings. Update and UpdateDeviceId replace these values, and
 * SendNipDocumentToKsefChanged carries a bool argument.
 */
using Brarovo.Front.Api.Data.Device.Settings;
using System;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Interfaces
{
    internal interface IPluginCashRegisterSettings
    {
        event EventHandler<bool> SendNipDocumentToKsefChanged;

        /// <summary>
        /// BaudRate and PortNumber are string settings while HostPort is a number setting, so each
        /// connection value is read in its own form.
        /// </summary>
        DeviceStringSetting BaudRate { get; }
        DeviceCustomEnumSetting ConnectionInterface { get; }
        DeviceNumberSetting CustomerDisplayChars { get; }
        DeviceStringSetting CustomerDisplayIdleText { get; }
        DeviceBooleanSetting CustomerDisplayIsEnabled { get; }
        DeviceNumberSetting CustomerDisplayRows { get; }
        Guid DeviceId { get; }
        DeviceSettings DeviceSettings { get; }
        DeviceStringSetting HostAddress { get; }
        DeviceNumberSetting HostPort { get; }
        DeviceNumberSetting InvoiceCopiesCount { get; }
        DeviceBooleanSetting InvoiceModeEnabled { get; }
        DeviceNumberSetting InvoicePaymentDueDate { get; }
        DeviceBooleanSetting IsInvoiceOfficeSetting { get; }
        DeviceCustomEnumSetting PaymentTypeWithDueDateSetting { get; }
        DeviceStringSetting PortNumber { get; }
        DeviceBooleanSetting PrintCashierName { get; }
        DeviceBooleanSetting PrintingTheCashMethodField { get; }
        DeviceNumberSetting PrintTimeoutSeconds { get; }
        DeviceBooleanSetting SendNipDocumentToKsef { get; }
        DeviceBooleanSetting ShowContainerMessage { get; }

        CashRegisterSettings GetDefaultDeviceSettings();
        void Update(DeviceSettings settings);
        void UpdateDeviceId(Guid newDeviceId);
    }
}
