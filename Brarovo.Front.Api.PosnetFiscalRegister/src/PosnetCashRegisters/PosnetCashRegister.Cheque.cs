/*
 * Routes a cheque task to the matching printing path. DoCheque first asks the duplicate check
 * whether an earlier attempt already reached the register, and if so it only reports data. A
 * negative result sum goes to the container-return path, and a refund that is not a payment-type
 * replacement goes to the non-fiscal refund printout. The rest are validated, then printed as an
 * invoice or a fiscal receipt, or, for a payment-type replacement, booked as a cash pay-in or
 * pay-out. The cheque processing context built up front carries sums, change and container totals
 * into those paths.
 */
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;
using Brarovo.Front.Api.PosnetFiscalRegister.Models;
using Brarovo.Front.Api.PosnetFiscalRegister.Resources;
using Brarovo.Front.Api.PosnetFiscalRegister.Utilities;
using Brarovo.Front.Api.UI;
using OlapReport = Brarovo.Front.Api.PosnetFiscalRegister.Models.OLAP;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
    partial class PosnetCashRegister
    {
        public CashRegisterResult DoCheque(ChequeTask chequeTask, IViewManager viewManager, IOperationDataContext context, IOperationService operationService)
        {
            PluginLog.DebugInfo(PluginContext.Log, "chequeTask is", chequeTask);

            // On a retry, the state stored by the first attempt is compared with the current
            // totals. When they match, printing again would duplicate the document, so only
            // register data is returned.
            if(IsChequeOperationSuccessful(chequeTask, context))
            {
                return GetCashRegisterData();
            }

            // The context is built before routing because both the container path and the fiscal
            // paths read its sums.
            var chequeProcessing = GetChequeProcessingContext(chequeTask);

            // The sign test comes before the refund test, so a refund task whose result sum is
            // negative reaches DoContainer and is rejected there.
            if(IsContainerReturn(chequeTask))
            {
                return DoContainer(chequeTask, chequeProcessing, viewManager);
            }

            if(chequeTask.IsRefund && !chequeTask.IsPaymentTypeFastReplacement)
            {
                return PrintRefund(chequeTask);
            }

            ValidateChequeTask(chequeTask);

            // When the setting read by IsNipDocumentSendingDisabled is on, a WithNip or Invoice
            // task is refused if a NIP is also stored for the order.
            if (IsNipDocumentSendingDisabled())
            {
                EnsureSingleNipSource(chequeTask.EInvoiceType, chequeTask.OrderId);
            }

            var cashierInfo = GetCashierInfo(chequeTask);
            SetCashier(cashierInfo);

            if (!chequeTask.IsPaymentTypeFastReplacement)
            {
                // WithNip also takes the invoice path when IsInvoice is true, that is, when that
                // same setting is on.
                if(chequeTask.EInvoiceType == EInvoiceType.Invoice || IsInvoice(chequeTask.EInvoiceType))
                {
                    DoFiscalInvoice(chequeTask, viewManager, context, chequeProcessing);
                }
                else
                {
                    DoFiscalCheque(chequeTask, viewManager, context, chequeProcessing, operationService);
                    
                }
                
            }
            else
            {
                // Payment-type replacement prints no document. The result sum is booked only when
                // the task has cash payments: as a pay-in for a payment and as a pay-out for a
                // refund.
                if (!chequeTask.IsRefund)
                {
                    if (chequeTask.CashPayments.Count > 0)
                    {
                        PayInOut(chequeTask.ResultSum, cashierInfo, true);
                    }
                }

                else
                {
                    if (chequeTask.CashPayments.Count > 0)
                    {
                        PayInOut(chequeTask.ResultSum, cashierInfo, false);
                    }
                }

                var operationType = chequeTask.IsRefund ? "Refund" : "Payment";
                LogInfo("PosnetCashRegister Payment Type Replacement " + operationType + " operation.");
            }

            // The report is saved before CleanNip because ProcessSaveOLAP reads the stored NIP
            // through GetNipInvoice.
            ProcessSaveOLAP(chequeTask, operationService);
            _nipManager.CleanNip(chequeTask.OrderId);

            // Reads the register state after printing and stores the document and session numbers
            // for later refunds.
            return GetRegisterResultAndUpdateData(chequeTask);
        }

        private void ProcessSaveOLAP(ChequeTask chequeTask, IOperationService operationService)
        {
            PluginLog.StartMethod(_log);
            // GetNipInvoice takes the stored NIP first and then the customer code, for any
            // e-invoice type. With neither, no report is written.
            var nip = GetNipInvoice(chequeTask);

            if(string.IsNullOrEmpty(nip))
            {
                PluginLog.FinishMethod(_log, "nip is empty.");
                return;
            }

            var order = operationService.TryGetOrderById(chequeTask.OrderId);
            var typeDocument = GetTypeDocument(chequeTask);
            // The report item is built from the NIP and the document-type text, then attached to
            // the order under the key Report.
            var externalDataItem = new ExternalDataItem(OlapReport.Create(nip, typeDocument).ToString(), true);
            PluginLog.DebugInfo(_log, $"AddOrderExternalData(Report, {externalDataItem}, order, credentials");
            operationService.AddOrderExternalData("Report", externalDataItem, order, operationService.GetDefaultCredentials());
            PluginLog.FinishMethod(_log);
        }

        private string GetTypeDocument(ChequeTask chequeTask)
        {
            PluginLog.StartMethod(_log, $"chequeTask.EInvoiceType is {chequeTask.EInvoiceType}");
            // Only the Invoice type gets the invoice label. Every other type gets the
            // receipt-with-NIP label, including WithNip when it is printed through the invoice
            // path.
            if(chequeTask.EInvoiceType == EInvoiceType.Invoice)
            {
                PluginLog.FinishMethod(_log);
                return PosnetResources.Invoice;
            }

            PluginLog.FinishMethod(_log);
            return PosnetResources.ReceiptWithNIP;
        }

        private bool IsInvoice(EInvoiceType eInvoiceType)
        {
            PluginLog.StartMethod(_log);
            // Returns true only for WithNip, and only when IsNipDocumentSendingDisabled returns
            // true. Otherwise WithNip is printed as a fiscal receipt carrying the NIP.
            var isInvoice = IsNipDocumentSendingDisabled() && eInvoiceType == EInvoiceType.WithNip;
            PluginLog.FinishMethod(_log, $"isInvoice {isInvoice}");
            return isInvoice;
        }

        private void EnsureSingleNipSource(EInvoiceType eInvoiceType, Guid orderId)
        {
            PluginLog.StartMethod(_log, $"eInvoiceType is {eInvoiceType}");
            // Refuses a WithNip or Invoice task when a NIP is also stored for the order, raising
            // the SelectOneNIP message before anything is printed.
            if(eInvoiceType == EInvoiceType.WithNip || eInvoiceType == EInvoiceType.Invoice)
            {
                if(_nipManager.HaveNip(orderId))
                {
                    PluginLog.DebugError(_log,"Ensure single NIP source.");
                    throw new PaymentActionFailedException(PosnetResources.SelectOneNIP);
                }
            }

            PluginLog.FinishMethod(_log);
        }

        private bool IsNipDocumentSendingDisabled()
        {
            PluginLog.StartMethod(_log);
            // The result is the SendNipDocumentToKsef setting itself. Callers treat true as the
            // switch for EnsureSingleNipSource, for the stored-NIP lookup and for the invoice
            // route of WithNip.
            var isNipDocumentSendingDisabled = _pluginCashRegister.SendNipDocumentToKsef.Value;
            PluginLog.FinishMethod(_log, $"isNipDocumentSendingDisabled is {isNipDocumentSendingDisabled}");
            
            return isNipDocumentSendingDisabled;
        }

        private ChequeProcessingContext GetChequeProcessingContext(ChequeTask chequeTask)
        {
            // Starts from the defaults, then fills in the container sums, the total payments, the
            // change and the sale sum.
            var chequeProcessing = ChequeProcessingContext.GetDefaultChequeProcessing(chequeTask);

            decimal totalContainersAndProducts = 0;

            // Container lines are split by sign. A positive sum adds to ContainersSaleSum, and
            // zero or a negative sum adds to ContainersReturnSum. Both kinds, like normal lines,
            // add to the line total.
            foreach(var sale in chequeTask.Sales)
            {
                if(IsContainerSale(sale.ProductId))
                {
                    if(sale.Sum.GetValueOrDefault() > 0)
                    {
                        chequeProcessing.ContainersSaleSum += sale.Sum.GetValueOrDefault();
                    }
                    else
                    {
                        chequeProcessing.ContainersReturnSum += sale.Sum.GetValueOrDefault();
                    }
                    totalContainersAndProducts += sale.Sum.GetValueOrDefault();
                    continue;
                }

                totalContainersAndProducts += sale.Sum.GetValueOrDefault();
            }

            chequeProcessing.TotalPayments = 0.0M;
            foreach(var payment in chequeTask.CardPayments)
            {
                chequeProcessing.TotalPayments += payment.Sum;
            }

            // Change is computed only when cash is paid. For example, lines of 50 paid with 20 by
            // card and 40 in cash give total payments of 60 and change of 10. Without cash,
            // ChangeSum is not set here.
            if(chequeTask.CashPayment > 0)
            {
                chequeProcessing.TotalPayments += chequeTask.CashPayment;
                chequeProcessing.ChangeSum = chequeProcessing.TotalPayments - totalContainersAndProducts;
            }

            // The sale sum is what was paid less the change. With cash it equals the line total,
            // because the change was derived from that total: 60 - 10 = 50.
            chequeProcessing.SaleSum = chequeProcessing.TotalPayments - chequeProcessing.ChangeSum;

            return chequeProcessing;
        }

        private void ProcessClosedTransaction(List<PosnetCommandParam> paramsClose, ChequeProcessingContext chequeProcessing)
        {
            // When the context reports a footer, fe=0 is added to the closing parameters.
            // ProcessChequeClosing then prints the extra text lines and ends them with trftrend.
            if(chequeProcessing.FooterExists)
            {
                paramsClose.Add(new PosnetCommandParam("fe", "0"));
            }

            // IsReadyToClose is set before trend, and IsTransactionClosed only after trend
            // returns. A failed trend therefore leaves the first flag true and the second false.
            chequeProcessing.IsReadyToClose = true;
            ExecCommand(cmd: "trend", timeout: PrintTimeout, inputParams: paramsClose, resetOnError: true);
            chequeProcessing.IsTransactionClosed = true;
        }

        /// <summary>
        /// Example: increase 0 and discount 5 give -5, which is sent as rw "500" with rd "1".
        /// </summary>
        private void ProcessDiscounts(ChequeTask chequeTask)
        {
            // The increase and the discount are netted first, so an increase of 3 with a discount
            // of 3 sends no command.
            var discountSum = (chequeTask.IncreaseSum ?? 0) - (chequeTask.DiscountSum ?? 0);
            if(discountSum != 0)
            {
                var paramsDiscount = new List<PosnetCommandParam>()
                {
                    new PosnetCommandParam("rw", MoneyToString(Math.Abs(discountSum))),
                    new PosnetCommandParam("rd", discountSum < 0 ? "1" : "0")
                };
                // This is one adjustment for the whole cheque, sent after all lines and on top of
                // any per-line amounts.
                ExecCommand(cmd: "trdiscntsubtot", timeout: PrintTimeout, inputParams: paramsDiscount, resetOnError: true);
            }
        }

        /// <summary>
        /// Container lines go through trpack instead of trline, a negative one as a returned
        /// container, and lines with a zero price are skipped. Names are cut to 80 characters and
        /// units to 4, with "pcs" as the default.
        /// </summary>
        private void ProcessSales(IEnumerable<ChequeSale> sales)
        {
            var unitMeasureDefaultName = "pcs";

            foreach(var sale in sales)
            {
                if(IsContainerSale(sale.ProductId))
                {
                    // A zero sum counts as a deposit, not as a returned container.
                    ProcessContainerSale(sale, isReturn: sale.Sum.GetValueOrDefault() < 0);
                    continue;
                }
                var price = sale.Price.GetValueOrDefault();
                var amount = sale.Amount.GetValueOrDefault();
                var sum = sale.Sum.GetValueOrDefault();

                // The zero-price check comes before the tax check, so free items are skipped even
                // without a tax id.
                if(price == 0)
                {
                    LogInfo("PosnetCashRegister DoCheque() - skip item (price=0.0, name=" + sale.Name);
                    continue;
                }

                var product = PluginContext.Operations.TryGetProductById(sale.ProductId);

                var unitMeasureName = product?.MeasuringUnit?.Name ?? unitMeasureDefaultName;

                // A line without a tax id throws here, after the earlier lines were already sent
                // to the printer.
                if(!HasTax(sale, out var error))
                {
                    throw new PaymentActionFailedException(error);
                }

                // Per-line adjustment: an increase of 2 with a discount of 5 gives -3, sent as rw
                // 300 with rd 1.
                var saleDiscount = (sale.IncreaseSum ?? 0) - (sale.DiscountSum ?? 0);

                // wa is the price times the amount, before the line adjustment. A price of 12.50
                // for an amount of 2 gives pr 1250 and wa 2500. il is the amount with three
                // decimals in the current culture.
                var cmdParams = new List<PosnetCommandParam>()
                {
                    new PosnetCommandParam("na", Utilities.PluginHelperString.SubStr(sale.Name, MaxUnitProductName)),
                    new PosnetCommandParam("vt", sale.TaxId),
                    new PosnetCommandParam("pr", MoneyToString(price)),
                    new PosnetCommandParam("wa", MoneyToString(price * amount)),
                    new PosnetCommandParam("il", amount.ToString("f3")),
                    new PosnetCommandParam("jm", Utilities.PluginHelperString.SubStr(unitMeasureName, MaxUnitMeasureName) ?? "")
                };

                if(saleDiscount != 0)
                {
                    bool isDiscount = saleDiscount < 0;
                    cmdParams.Add(new PosnetCommandParam("rw", MoneyToString(Math.Abs(saleDiscount))));
                    cmdParams.Add(new PosnetCommandParam("rd", isDiscount ? "1" : "0"));
                }

                ExecCommand(cmd: "trline", timeout: PrintTimeout, inputParams: cmdParams, resetOnError: true);
            }
        }

        /// <summary>
        /// False when the settings object or the ShowContainerMessage setting is missing.
        /// </summary>
        private bool NeedShowConfirmMessage => _pluginCashRegister?.ShowContainerMessage?.Value ?? false;
    }
}
