/*
 * Cash register settings layered on DeviceSettings: the normal font's width, which starts null,
 * and the register's payment types and tax items, whose lists start empty rather than null.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Device.Results;

namespace Brarovo.Front.Api.Data.Device.Settings
{
    public class CashRegisterSettings : DeviceSettings
    {
        /// <summary>
        /// Characters in a line of the normal font.
        /// </summary>
        public DeviceNumberSetting Font0Width { get; set; }

        public List<FiscalRegisterPaymentType> FiscalRegisterPaymentTypes { get; set; } = new List<FiscalRegisterPaymentType>();

        public List<FiscalRegisterTaxItem> FiscalRegisterTaxItems { get; set; } = new List<FiscalRegisterTaxItem>();
    }
}
