/*
 * Result of a register's info query: the lists of payment types, tax items and supported commands
 * it reports, plus the CapQueryElectronicJournalByLastSession flag.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Device.Settings;

namespace Brarovo.Front.Api.Data.Device.Results
{
    public sealed class QueryInfoResult
    {
        public List<FiscalRegisterPaymentType> PaymentTypesInfo { get; set; }

        public List<FiscalRegisterTaxItem> TaxesInfo { get; set; }

        public bool CapQueryElectronicJournalByLastSession { get; set; }

        public List<SupportedCommand> SupportedCommands { get; set; }
    }
}
