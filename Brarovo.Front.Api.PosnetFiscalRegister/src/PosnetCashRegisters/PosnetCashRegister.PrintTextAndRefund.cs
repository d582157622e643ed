/*
 * Prints non-fiscal documents. PrintText sets the cashier and prints the task's markup.
 * PrintRefund prints a non-fiscal refund slip from the order data stored when the original cheque
 * was printed, together with the task's lines and sums. It ends the non-fiscal form even when a
 * line fails. Both methods return the register data afterwards.
 */
using System;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.PosnetFiscalRegister.Resources;
using Brarovo.Front.Api.PosnetFiscalRegister.Utilities;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
    partial class PosnetCashRegister
    {
        public CashRegisterResult PrintText(PrintTextTask task, IUser cashier, IViewManager viewManager)
        {
            LogInfo("PosnetCashRegister DoPrintText()");
            // Only the cashier name is used here, whatever PrintCashierName says. A null cashier
            // sets nothing.
            SetCashier(cashier?.Name);
            PrintNonFiscalDocument(task.Document);
            return GetCashRegisterData();
        }

        private CashRegisterResult PrintRefund(ChequeTask chequeTask)
        {
            // DoCheque calls this only for refunds, so this branch is not reached from there.
            if(!chequeTask.IsRefund)
            {
                PosnetThrow(PosnetResources.ErrorFunctionality);
            }

            // Looks up the stored order by order id or order number, falling back to a number
            // parsed from the text after the cheque. Without a stored order, nothing is printed.
            var storedOrderData = TryGetOrderState(chequeTask);
            if(storedOrderData == null)
            {
                throw new DeviceException($"Error getting order {chequeTask.OrderId}");
            }

            var cashRegisterInfo = PluginContext.Operations.TryGetCashRegisterInfoById(DeviceId);
            if(cashRegisterInfo == null)
            {
                throw new DeviceException($"Error getting cash register info {chequeTask.OrderId}");
            }

            try
            {
                // Widths below 40 are raised to 40. Font0Width 32 gives 40, 48 gives 48, and a
                // missing setting gives 40.
                var maxLineWidth = Math.Max((int)(_pluginCashRegister?.GetDefaultDeviceSettings()?.Font0Width?.Value ?? MaxLineWidth), MaxLineWidth);
                // The first line opens the non-fiscal form through BeginNonFiscal. Later lines
                // pass true, so no second form is started.
                PrintLine(new PrintItem(new string('*', maxLineWidth)), documentOpened: false);
                if(!string.IsNullOrEmpty(storedOrderData.RestaurantName))
                {
                    PrintLine(new PrintItem(storedOrderData.RestaurantName), documentOpened: true);
                }
                if(!string.IsNullOrEmpty(storedOrderData.TaxId))
                {
                    PrintLine(new PrintItem(storedOrderData.TaxId), documentOpened: true);
                }
                PrintLine(new PrintItem(new string('*', maxLineWidth)), documentOpened: true);
                PrintLine(new PrintItem(PosnetResources.NonFiscal), documentOpened: true);
                PrintLine(new PrintItem(PosnetResources.Refund), documentOpened: true);
                PrintLine(new PrintItem(Helpers.FormatLineOnCheque(PosnetResources.ChequeNumber+":", $"{PosnetResources.Number}: {storedOrderData.DocumentNumber}",
                    maxLineWidth: maxLineWidth)), documentOpened: true);
                PrintLine(new PrintItem(Helpers.FormatLineOnCheque(PosnetResources.OrderDate + ":", $"{storedOrderData.OrderDate:yyyy-MM-dd HH:mm}", maxLineWidth: maxLineWidth)), documentOpened: true);
                // This line relies on the default documentOpened value of true.
                PrintLine(new PrintItem(" "));
                PrintLine(new PrintItem(Helpers.FormatLineOnCheque(PosnetResources.CashRegister+": ", $"{cashRegisterInfo.Number} {cashRegisterInfo.Name}", maxLineWidth: maxLineWidth)), documentOpened: true);
                PrintLine(new PrintItem(Helpers.FormatLineOnCheque(PosnetResources.SessionNumber ?? "",
                    $"{storedOrderData.SessionNumber}", maxLineWidth: maxLineWidth)), documentOpened: true);
                PrintLine(new PrintItem(PosnetResources.RefundCheque), documentOpened: true);
                PrintLine(new PrintItem(Helpers.FormatLineOnCheque(PosnetResources.ChequeDate + ":", $"{chequeTask.OperationTime:yyyy-MM-dd HH:mm}", maxLineWidth: maxLineWidth)), documentOpened: true);
                var cashierInfo = GetCashierInfo(chequeTask);
                PrintLine(new PrintItem(Helpers.FormatLineOnCheque(PosnetResources.Cashier + ": " + cashierInfo, $"{PosnetResources.OrderNumber}: {storedOrderData.OrderNumber}", maxLineWidth: maxLineWidth)), documentOpened: true);
                PrintLine(new PrintItem(Helpers.FormatLineOnCheque(PosnetResources.Waiter + ":", storedOrderData.CashierName ?? "", maxLineWidth: maxLineWidth)), documentOpened: true);
                PrintLine(new PrintItem($"{PosnetResources.Section}: {storedOrderData.SectionName} {PosnetResources.Table}: {chequeTask.TableNumber}"), documentOpened: true);
                PrintLine(new PrintItem(new string('-', maxLineWidth)), documentOpened: true);
                PrintLine(new PrintItem(Helpers.FormatLineOnCheque(PosnetResources.Name, $"{PosnetResources.Quantity} {PosnetResources.Price}", maxLineWidth: maxLineWidth)), documentOpened: true);
                PrintLine(new PrintItem(new string('-', maxLineWidth)), documentOpened: true);
                foreach(var sale in chequeTask.Sales)
                {
                    PrintLine(new PrintItem(Helpers.FormatLineOnCheque(sale.Name ?? "", $"{sale.Amount} {sale.Price}", maxLineWidth: maxLineWidth)), documentOpened: true);
                }
                PrintLine(new PrintItem(new string('-', maxLineWidth)), documentOpened: true);
                PrintLine(new PrintItem(Helpers.FormatLineOnCheque(PosnetResources.ToPayment+":", $"{chequeTask.ResultSum}", maxLineWidth: maxLineWidth)), documentOpened: true);
                PrintLine(new PrintItem(new string('-', maxLineWidth)), documentOpened: true);
                // The funds line shows the negated result sum: ResultSum -25 prints 25.
                PrintLine(new PrintItem(Helpers.FormatLineOnCheque(PosnetResources.Funds ?? "", $"{-chequeTask.ResultSum}", maxLineWidth: maxLineWidth)), documentOpened: true);
            }
            catch(DeviceException exception)
            {
                LogError("PrintRefund error", exception);
                throw;
            }
            finally
            {
                // This runs after success and after failure, so the printer is not left with an
                // open form.
                EndNonFiscal();
            }
            return GetCashRegisterData();
        }
    }
}
