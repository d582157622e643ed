/*
 * Tells the host what this register can do: print text and barcodes, but no logo, QR code, font
 * sizes, cancellation or bill tasks. It also passes the per-font line widths computed in the
 * constructor.
 */
using Brarovo.Front.Api.Data.Device.Settings;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
	partial class PosnetCashRegister
	{
		public CashRegisterDriverParameters GetCashRegisterDriverParameters()
		{
			var parameters = new CashRegisterDriverParameters
			{
				CanPrintText = true,
				CanPrintBarcode = true,
				CanPrintLogo = false,
				CanPrintQRCode = false,
				CanUseFontSizes = false,
				IsCancellationSupported = false,
				IsBillTaskSupported = false,
				ZeroCashOnClose = true,
				PrintDetailedChequeWithPrepay = false,

				IsCustomDuplicateCheckSupported = true,
				Font0Width = font0Width,
				Font1Width = font1Width,
				Font2Width = font2Width,
				IsBuyChequeSupported = true
			};

			return parameters;
		}
	}
}
