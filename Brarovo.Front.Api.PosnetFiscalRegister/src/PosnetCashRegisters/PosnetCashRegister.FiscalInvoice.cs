/*
 * Prints a fiscal invoice. It opens with trfvinit and sends buyer and number data, the lines that
 * are not containers, the adjustment, payment text and an optional due date, then closes with
 * trend. Container deposits follow as a separate container document. Afterwards
 * CashAdjustmentAtTheCashRegister books the cash part of the payment as a pay-in or pay-out. With
 * invoice mode off, that cash movement is all that happens. Shared sums come from the cheque
 * processing context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.PosnetFiscalRegister.Enums;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;
using Brarovo.Front.Api.PosnetFiscalRegister.Models;
using Brarovo.Front.Api.PosnetFiscalRegister.Resources;
using Brarovo.Front.Api.PosnetFiscalRegister.Utilities;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
	partial class PosnetCashRegister
	{
		private void DoFiscalInvoice(ChequeTask chequeTask, IViewManager viewManager, IOperationDataContext operationDataContext, ChequeProcessingContext chequeProcessing)
		{
			_log.StartMethod();
			// With the invoice-office setting on, an e-invoice number is required, because
			// PrintBuyerAndInvoiceDetails prints it as the invoice number.
			if (chequeTask.EInvoiceNumber == null && _pluginCashRegister.IsInvoiceOfficeSetting.Value)
			{
                PluginLog.DebugError(PluginContext.Log, $"chequeTask is:{chequeTask?.EInvoiceNumber} && IsInvoiceOfficeSetting is:{_pluginCashRegister?.IsInvoiceOfficeSetting?.Value}");
				throw new PaymentActionFailedException(PosnetResources.InvoiceNumberIsNotSpecified);
			}

			// A missing InvoiceModeEnabled setting counts as enabled.
			if (!(_pluginCashRegister.InvoiceModeEnabled?.Value ?? true))
			{
				CashAdjustmentAtTheCashRegister(chequeTask, chequeProcessing);
				_log.FinishMethod("InvoiceModeEnabled false");
				return;
			}
			
			var paramsClose = new List<PosnetCommandParam>();

			try
			{
				ProcessInvoiceOpen();

				PrintBuyerAndInvoiceDetails(chequeTask);

				// Container lines are left out here and printed after the invoice closes, through
				// DoContainer with isReturn false.
				var saleWithoutContainers = chequeTask.Sales.Where(sale => !IsContainerSale(sale.ProductId));
				ProcessSales(saleWithoutContainers);

				ProcessDiscounts(chequeTask);

				ProcessPaymentsTypeOnInvoice(chequeTask, chequeProcessing);

				SetInvoicePaymentDueDate(chequeTask);

				ProcessDoFiscalInvoiceClosing(chequeProcessing, paramsClose);

				//containers
				if(chequeTask.Sales.Any(sale => IsContainerSale(sale.ProductId))) //deposit
				{
					DoContainer(chequeTask, chequeProcessing, viewManager, false);
				}
			}
			catch(DeviceException ex)
			{
				_log.DebugError(ex);
				ResetPrinter();
				throw new PaymentActionFailedException(ex.Message);
			}

			// This runs only when printing succeeded, since the catch rethrows.
			CashAdjustmentAtTheCashRegister(chequeTask, chequeProcessing);

			_log.FinishMethod();
		}

		private void CashAdjustmentAtTheCashRegister(ChequeTask chequeTask, ChequeProcessingContext chequeProcessing)
		{
			_log.StartMethod();
			// The sum is the cash paid, less the change, less the container deposits. For example,
			// 100 in cash, 20 in change and a 10 deposit give 70, booked as a pay-in of 70. A
			// negative result pays out its absolute value, and 0 does nothing.
			decimal sum = chequeTask.CashPayment - chequeProcessing.ChangeSum - chequeProcessing.ContainersSaleSum;
			_log.DebugInfo("sum", sum);
			var cashierInfo = GetCashierInfo(chequeTask);
			bool isPayIn = sum >= 0;

			if(sum != 0)
			{
				PayInOut(ConvertToPositiveValue(sum), cashierInfo, isPayIn);
			}

			_log.FinishMethod();
		}

		private void SetInvoicePaymentDueDate(ChequeTask chequeTask)
		{
			// The due-date line is printed only when the first card payment's name matches,
			// ignoring case, a payment type marked as default in the due-date setting.
			if(_pluginCashRegister.PaymentTypeWithDueDateSetting.Values
				.Where(x => x.IsDefault)
				.Any(x => x.Name?.ToLower() == chequeTask.CardPayments?.FirstOrDefault()?.Name?.ToLower()))
			{
				//with termin
				var currentDate = DateTime.Now;
				// InvoicePaymentDueDate is a number of days added to the local time, printed as
				// yyyy-MM-dd:HH:mm.
				var paymentDate = currentDate.AddDays(Convert.ToInt32(_pluginCashRegister.InvoicePaymentDueDate.Value)).ToString("yyyy-MM-dd:HH:mm");
				PrintNonFiscalDataInInvoice($"{PosnetResources.PayBy}: " + paymentDate + " ");
			}
		}

		private void ProcessDoFiscalInvoiceClosing(ChequeProcessingContext chequeProcessing, List<PosnetCommandParam> paramsClose)
		{
			// Deposits are removed from the total because DoContainer prints them on their own
			// document. Returned containers are not subtracted here.
			paramsClose.Add(new PosnetCommandParam("to", MoneyToString(chequeProcessing.SaleSum - chequeProcessing.ContainersSaleSum)));
			ProcessClosedTransaction(paramsClose, chequeProcessing);
		}

		private void ProcessPaymentsTypeOnInvoice(ChequeTask chequeTask, ChequeProcessingContext chequeProcessing)
		{
			// Payment details are printed as free text in the footer. The trpayment commands of
			// the receipt path are not used.
			PrintNonFiscalDataInInvoice("Forma płatności: ", CheckSection.Footer);

			if(chequeTask.CashPayments != null && chequeTask.CashPayments.Count > 0)
			{
				// trfvcashmet is sent once when there are cash payments, before their lines.
				PrintCashBasisMethod();

				foreach (var payment in chequeTask.CashPayments)
				{
					// A payment named cash, in any letter case, is printed under the fixed local
					// word. Other names are printed as they stand. The change is printed after
					// each cash payment line when it is positive.
					var method = payment.Name.ToLower() == "cash" ? "Gotówka" : payment.Name;
					PrintNonFiscalDataInInvoice($"{method} : {payment.Sum}  {cashRegisterCurrencyCode}", CheckSection.Footer);
					if(chequeProcessing.ChangeSum > 0)
					{
						PrintNonFiscalDataInInvoice($"Reszta {method}: {chequeProcessing.ChangeSum}  {cashRegisterCurrencyCode}", CheckSection.Footer);
					}
				}
			}

			foreach(var payment in chequeTask.CardPayments)
			{
				PrintNonFiscalDataInInvoice($"{payment.Name} : {payment.Sum}  {cashRegisterCurrencyCode}", CheckSection.Footer);
			}
		}

		private void PrintCashBasisMethod()
		{
			// A missing setting sends cm 0, and true sends cm 1.
			var printMode = Convert.ToInt32(_pluginCashRegister?.PrintingTheCashMethodField?.Value ?? false);
			var paramsCashBasisMethod = new List<PosnetCommandParam>()
				{
					new PosnetCommandParam("cm", $"{ printMode }"),
					new PosnetCommandParam("sc", "2")
				};
			ExecCommand(cmd: "trfvcashmet", timeout: PrintTimeout, inputParams: paramsCashBasisMethod, resetOnError: true);
		}

		private void PrintBuyerAndInvoiceDetails(ChequeTask chequeTask)
		{
			var customerName = string.Empty;
			var customerNip = string.Empty;
			var customerAddress = string.Empty;

			// Without customer details, the name, NIP and address go out as empty strings.
			if
			(chequeTask.CustomerDetailsInfo != null)
			{
				customerName = chequeTask.CustomerDetailsInfo.Name;
				customerNip = chequeTask.CustomerDetailsInfo.Code;
				customerAddress = GetCustomerAddress(chequeTask.CustomerDetailsInfo);
			}

			var paramsBuyer = new List<PosnetCommandParam>()
			{
				new PosnetCommandParam("na", customerName),
				new PosnetCommandParam("ni", customerNip),
				new PosnetCommandParam("sc", "2"),
				new PosnetCommandParam("ad", customerAddress)
			};
			ExecCommand(cmd: "trfvbuyer", timeout: PrintTimeout, inputParams: paramsBuyer, resetOnError: false);

			// The printed number is the e-invoice number when invoice-office is on, and the order
			// number otherwise. If ReplaceBracket returns null, the raw number is used.
			var invoideOfficeNumber = _pluginCashRegister.IsInvoiceOfficeSetting.Value ? chequeTask.EInvoiceNumber : chequeTask.OrderNumber.ToString();
			var paramsInvoiceNumber = new List<PosnetCommandParam>()
			{
				new PosnetCommandParam("nb", SaleInvoiceHelper.ReplaceBracket(invoideOfficeNumber) ?? invoideOfficeNumber),
				new PosnetCommandParam("sc", "0")
			};
			ExecCommand(cmd: "trfvnumber", timeout: PrintTimeout, inputParams: paramsInvoiceNumber, resetOnError: false);
		}

		private void ProcessInvoiceOpen()
		{
			var paramsOpen = new List<PosnetCommandParam>()
			{
				new PosnetCommandParam("bm", "0"),
				new PosnetCommandParam("cc", _pluginCashRegister.InvoiceCopiesCount.Value.ToString())
			};
			// cc is the InvoiceCopiesCount setting as text.
			ExecCommandWithRetry(cmd: "trfvinit", timeout: PrintTimeout, inputParams: paramsOpen, resetOnError: false);
		}

		private void PrintNonFiscalDataInInvoice(string lineContent)
		{
			ExecCommand(cmd: "trfvfreedata", timeout: PrintTimeout, inputParams: new List<PosnetCommandParam>()
			{
				new PosnetCommandParam("tx", lineContent)
			}, resetOnError: true);
		}

		/// <summary>
		/// The numeric value of the section enum goes in sc. The overload without a section leaves
		/// sc out.
		/// </summary>
		private void PrintNonFiscalDataInInvoice(string lineContent, CheckSection section) 
		{
			ExecCommand(cmd: "trfvfreedata", timeout: PrintTimeout, inputParams: new List<PosnetCommandParam>()
			{
				new PosnetCommandParam("tx", lineContent),
				new PosnetCommandParam("sc", ((int)section).ToString())
			}, resetOnError: true);
		}
	}
}
