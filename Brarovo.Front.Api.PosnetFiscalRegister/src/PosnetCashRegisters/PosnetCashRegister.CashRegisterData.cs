/*
 * Builds the register result that the operations return, and copies its document and session
 * numbers into the stored order record. GetCashRegisterData reads the cash state, the scnt
 * counters and the income totals from the device. For cheque tasks, GetRegisterResultAndUpdateData
 * does more: it swaps in the e-invoice number when the invoice-office setting is on, writes a
 * fresh stored order through GetStoredOrderData, and saves it again with the numbers through
 * UpdateStoredOrderData. That stored record is what the refund printout later reads back through
 * storage.
 */
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.PosnetFiscalRegister.Storage;
using Brarovo.Front.Api.PosnetFiscalRegister.Utilities;
using System;
using System.Collections.Generic;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
	partial class PosnetCashRegister
	{
		public CashRegisterResult GetCashRegisterData()
		{
			LogInfo("PosnetCashRegister GetCashRegisterData");

			decimal cashSum = GetCashSum();
			string documentNumber = string.Empty;

			// The scnt reply carries the serial number as nu, the last document number as hn and
			// the counter used for the session as no. A missing hn key leaves the document number
			// empty.
			var resultParams = ExecCommand(cmd: "scnt", timeout: NonPrintTimeout, resetOnError: false);
			Helpers.TryGetStringValue(resultParams, key: "nu", value: out string serialNumber);
            if (Helpers.TryGetStringValue(resultParams, key: "hn", value: out string documentNumberValue))
            {
                documentNumber = documentNumberValue;
            }

			var totalIncomeSum = GetTotalIncomeSum();
			
			int? sessionNumber = null;
			if(Helpers.TryGetIntValue(resultParams, key: "no", value: out int sessionNumberValue))
			{
				// The reported counter is lowered by one, with a floor of 1. So no=5 gives session
				// 4, and no=1 or no=0 gives 1. A missing key keeps the session null.
				sessionNumber = Math.Max(1, sessionNumberValue - 1);
			}

			LogInfo("PosnetCashRegister has completed a cash operation, s/n: " + serialNumber + $", session: {sessionNumber}" + $", cashSum: {cashSum}" + $", totalIncomeSum: {totalIncomeSum}" + ", document: " + documentNumber);

			return new CashRegisterResult(cashSum, totalIncomeSum, sessionNumber, serialNumber, documentNumber, null, null, null, null, null, false);
		}

		private CashRegisterResult GetRegisterResultAndUpdateData(ChequeTask chequeTask)
		{
			var result = GetCashRegisterData();

			// The e-invoice number replaces the device document number only when the
			// invoice-office setting is on. UpdateStoredOrderData then parses it, and a value that
			// is not a number is stored as 0.
			if(chequeTask.EInvoiceNumber != null && _pluginCashRegister.IsInvoiceOfficeSetting.Value)
			{
				result.DocumentNumber = chequeTask.EInvoiceNumber;
			}

			// This runs after printing so that the stored order gets the final document and
			// session numbers. A null record, when the order is not found, is passed on and
			// ignored.
			OrderEntity storedOrderData = GetStoredOrderData(chequeTask);

			UpdateStoredOrderData(storedOrderData, result);

			return result;
		}

		private OrderEntity GetStoredOrderData(ChequeTask chequeTask)
		{
            var sectionName = TryGetSectionName(chequeTask.OrderId);

            var order = PluginContext.Operations.TryGetOrderById(chequeTask.OrderId);
            var restaurant = PluginContext.Operations.GetHostRestaurant();
            // The register clock is preferred as the order date. If rtcget gives no parsable da
            // value, the task's operation time is used instead.
            var fiscalDate = ReadDateTime();

            var cashier = GetCashierInfo(chequeTask);
			// SetCashier sends ftrcfg to the printer, so this lookup also changes the cashier
			// configured on the device.
			SetCashier(cashier);

			OrderEntity storedOrderData = null;
			if(order != null)
			{
				storedOrderData = new OrderEntity
				{
					OrderId = order.Id,
					OrderDate = fiscalDate ?? chequeTask.OperationTime,

					CashierName = cashier,
					SectionName = sectionName,
					OrderNumber = order.Number,
					RestaurantName = restaurant.LegalName,
					TaxId = restaurant.TaxId
				};
				// The record is saved once before the numbers are known, so it exists even if the
				// second save is skipped.
				storage.InsertOrUpdate(storedOrderData);
			}
			else
			{
				LogWarn($"Cannot get order {chequeTask.OrderId}");
			}

			return storedOrderData;
		}

		private void UpdateStoredOrderData(OrderEntity storedOrderData, CashRegisterResult result)
		{
			if(storedOrderData != null)
			{
				bool needsUpdate = false;

				if(!string.IsNullOrEmpty(result.DocumentNumber))
				{
					// A document number such as "123" is stored as 123. One that does not parse,
					// for example "FV/1", is stored as 0.
					storedOrderData.DocumentNumber = int.TryParse(result.DocumentNumber, out var documentNumber) ? documentNumber : 0;
					needsUpdate = true;
				}

				if(result.Session != null)
				{
					storedOrderData.SessionNumber = result.Session.Value;
					needsUpdate = true;
				}

				// The second write happens only when a document number or a session number was
				// found.
				if(needsUpdate)
				{
					storage.InsertOrUpdate(storedOrderData);
				}
			}
		}
	}
}
