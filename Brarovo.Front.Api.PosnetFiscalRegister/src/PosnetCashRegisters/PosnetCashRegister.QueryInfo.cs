/*
 * Supplies the host with the register's tax and payment tables. Start fills TaxesInfo from the
 * device's vatget reply and PaymentTypesInfo from the settings. GetQueryInfo returns those same
 * lists together with the supported direct commands.
 */
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;
using System.Globalization;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
	partial class PosnetCashRegister
	{
		public QueryInfoResult GetQueryInfo()
		{
			PluginLog.StartMethod(_log, "PosnetCashRegister OnQueryInfo()");

			var info = new QueryInfoResult
			{
				PaymentTypesInfo = PaymentTypesInfo,
				TaxesInfo = TaxesInfo,

				CapQueryElectronicJournalByLastSession = false,
				SupportedCommands = supportedCommands
			};

			PluginLog.FinishMethod(_log, "PosnetCashRegister OnQueryInfo() - Ok");

			return info;
		}

		private void ReadVatTable()
		{
			const decimal inactiveVatRate = 101.0m;
			const decimal exemptedVatRate = 100.0m;

			PluginLog.StartMethod(_log);
			// The table is cleared first, so a restart does not append to the previous one.
			TaxesInfo.Clear();

			var reply = ExecCommand(cmd: "vatget", timeout: NonPrintTimeout, resetOnError: false);
			for(var i = 0; i < reply.Count; i++)
			{
				var param = reply[i];

				var vatId = param.Name;

				// A name made of v plus one letter is reduced to that letter in upper case, so va
				// becomes A. Other names are kept.
				if(vatId.Length == 2 && vatId[0] == 'v')
					vatId = vatId.Substring(1).ToUpper();

				// Commas become dots before parsing, so 23,00 and 23.00 both read as 23. Values
				// that do not parse are skipped.
				if(!decimal.TryParse(param.Value.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out var vatRate))
				{
					PluginLog.DebugInfo(_log, "PosnetCashRegister ReadVatTable() - unknown vat rate=" + param.Value);
					continue;
				}

				string name;
				bool active;
				// A rate of 101 marks an unused slot, which is left out of the table.
				if(vatRate == inactiveVatRate)
				{
					PluginLog.DebugInfo(_log, $"PosnetCashRegister ReadVatTable() - index={i}, id={vatId}, rate=(inactive)");
					continue;
				}

				// The tax id is the position in the reply, not the letter. The third parameter
				// gets id 2, and skipped entries still use up their index.
				string taxId = i.ToString();
				// A rate of 100 is listed as exempt, with a 0% rate, and marked inactive.
				if(vatRate == exemptedVatRate)
				{
					PluginLog.DebugInfo(_log, $"PosnetCashRegister ReadVatTable() - index={i}, id={vatId}, rate=(extempted)");
					name = vatId + " - extempted";
					vatRate = 0.0m;
					active = false;
				}
				else
				{
					PluginLog.DebugInfo(_log, $"PosnetCashRegister ReadVatTable() - index={i}, id={vatId}, rate={vatRate}");
					name = vatId + " - " + vatRate.ToString(CultureInfo.InvariantCulture) + "%";
					active = true;
				}

				TaxesInfo.Add(new FiscalRegisterTaxItem(taxId, active, false, vatRate, name));
			}

			PluginLog.FinishMethod(_log, "PosnetCashRegister ReadVatTable() - Ok");
		}

		private void ReadPaymentTypesTable()
		{
			PluginLog.StartMethod(_log);

			PaymentTypesInfo.Clear();
			foreach(var paymentType in _pluginCashRegister.GetDefaultDeviceSettings().FiscalRegisterPaymentTypes)
			{
				PluginLog.DebugInfo(_log, "PosnetCashRegister ReadPaymentTypesTable() - id=" + paymentType.Id + ", name=" + paymentType.Name);
				PaymentTypesInfo.Add(paymentType);
			}

			PluginLog.FinishMethod(_log, "Ok");
		}
	}
}
