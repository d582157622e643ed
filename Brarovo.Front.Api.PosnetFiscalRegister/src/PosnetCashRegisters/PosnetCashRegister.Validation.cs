/*
 * Checks a cheque task before anything is sent to the printer. Each line must have a tax id, and
 * each card payment must map to a payment type; otherwise an exception is thrown.
 */
using System.Collections.Generic;
using System.Text;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
	partial class PosnetCashRegister
	{
		private void ValidateChequeTask(ChequeTask chequeTask)
		{
			CheckingTaxRates(chequeTask.Sales);
			CheckingPayment(chequeTask.CardPayments);
		}

		private void CheckingTaxRates(IEnumerable<ChequeSale> chequeTaskSales)
		{
			_log.StartMethod();
			// Errors for all lines are gathered, so one message lists every dish that has no tax.
			var errors = new StringBuilder();
			foreach(var sale in chequeTaskSales)
			{
				if(!HasTax(sale, out var error))
				{
					errors.AppendLine(error);
				}
			}

			if(errors.Length > 0)
			{
				var message = errors.ToString();
				_log.DebugError(message);
				throw new PaymentActionFailedException(message);
			}

			_log.FinishMethod();
		}

		private void CheckingPayment(IEnumerable<ChequePayment> cardPayments)
		{
			foreach(var payment in cardPayments)
			{
				// The call is made only for its exception, and the returned id is discarded.
				GetPaymentId(payment);
			}
		}
	}
}
