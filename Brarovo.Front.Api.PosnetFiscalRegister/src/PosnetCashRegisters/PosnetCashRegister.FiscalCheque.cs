/*
 * Prints a fiscal receipt and supplies the NIP used on receipts and reports. DoFiscalCheque opens
 * a transaction with trinit and then sends, in this order, the lines, the cheque-level adjustment,
 * the buyer NIP, each payment and the closing totals. The sums come from the cheque processing
 * context built in DoCheque. A device error anywhere cancels the open transaction and is rethrown
 * as a payment failure. GetNip and GetNipInvoice both prefer a NIP stored for the order, and they
 * differ in when they fall back to the customer code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;
using Brarovo.Front.Api.PosnetFiscalRegister.Models;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
    partial class PosnetCashRegister
    {
        private void DoFiscalCheque(ChequeTask chequeTask, IViewManager viewManager, IOperationDataContext operationDataContext, ChequeProcessingContext chequeProcessing, IOperationService operationService)
        {
            LogInfo("PosnetCashRegister DoFiscalCheque()");

            // ProcessChequeClosing fills this list and passes it to ProcessClosedTransaction,
            // which may add fe.
            List<PosnetCommandParam> paramsClose = new List<PosnetCommandParam>();

            try
            {
                ProcessDoFiscalChequeOpen();

                ProcessSales(chequeTask.Sales);

                ProcessDiscounts(chequeTask);

                ProcessVATForCustomer(chequeTask, operationService);

                ProcessChequePayments(chequeTask, chequeProcessing);

                ProcessChequeClosing(chequeTask, paramsClose, chequeProcessing);

                LogInfo("PosnetCashRegister OnCheque() - Ok!");
            }
            catch(DeviceException ex)
            {
                LogError("DoCheque error",ex);
                // ResetPrinter with no argument always sends trcancel, so the partial receipt is
                // dropped before the error is reported.
                ResetPrinter();
                throw new PaymentActionFailedException(ex.Message);
            }
        }

        private void ProcessChequeClosing(ChequeTask chequeTask, List<PosnetCommandParam> paramsClose, ChequeProcessingContext chequeProcessing)
        {
            // Container amounts are taken out of the total and sent separately. A sale sum of 60
            // with a 10 deposit and 4 returned gives to 5400, op 1000 and om 400.
            paramsClose.Add(new PosnetCommandParam("to", MoneyToString(chequeProcessing.SaleSum - chequeProcessing.ContainersSaleSum - chequeProcessing.ContainersReturnSum)));
            paramsClose.Add(new PosnetCommandParam("op", MoneyToString(chequeProcessing.ContainersSaleSum)));
            paramsClose.Add(new PosnetCommandParam("om", MoneyToString(Math.Abs(chequeProcessing.ContainersReturnSum))));
            // fp covers all payments, including the cash handed over. re, the change, is added
            // only when it is positive.
            paramsClose.Add(new PosnetCommandParam("fp", MoneyToString(chequeProcessing.TotalPayments)));

            if(chequeProcessing.ChangeSum > 0)
            {
                paramsClose.Add(new PosnetCommandParam("re", MoneyToString(chequeProcessing.ChangeSum)));
            }

            // The text before and after the cheque is printed only after trend, and only when the
            // context reports a footer. Without a footer, the task's texts are not printed.
            ProcessClosedTransaction(paramsClose, chequeProcessing);

            if(chequeProcessing.FooterExists)
            {
                int linesPrintCounter = 0;

                PrintTextLines(chequeTask.TextBeforeCheque, linesPrintCounter);
                PrintTextLines(chequeTask.TextAfterCheque, linesPrintCounter);

                ExecCommand(cmd: "trftrend", timeout: PrintTimeout, resetOnError: true);
            }

            chequeProcessing.IsDocumentClosed = true;
        }

        private void ProcessChequePayments(ChequeTask chequeTask, ChequeProcessingContext chequeProcessing)
        {
            // Card payments go first, each as its own trpayment, with the type id from
            // GetPaymentId. GetPaymentId throws for an unknown register id.
            foreach(var payment in chequeTask.CardPayments)
            {
                var paramsPayment = new List<PosnetCommandParam>()
                {
                    new PosnetCommandParam("ty", GetPaymentId(payment)),
                    new PosnetCommandParam("wa", MoneyToString(payment.Sum))
                };

                if(!string.IsNullOrEmpty(payment.Name))
                {
                    // The name is cut to 25 characters. Without a name the comment is used, and
                    // with neither, na is left out.
                    var str = payment.Name.Length > PaymentNameLength ? payment.Name.Substring(0, PaymentNameLength) : payment.Name;
                    paramsPayment.Add(new PosnetCommandParam("na", str));
                }
                else if(!string.IsNullOrEmpty(payment.Comment))
                {
                    var str = payment.Comment.Length > PaymentNameLength ? payment.Comment.Substring(0, PaymentNameLength) : payment.Comment;
                    paramsPayment.Add(new PosnetCommandParam("na", str));
                }
                ExecCommand(cmd: "trpayment", timeout: PrintTimeout, inputParams: paramsPayment, resetOnError: true);
            }

            // Cash is sent with re 0, and the change follows as a separate cash entry with re 1.
            // So 40 in cash with 10 in change sends wa 4000 and then wa 1000.
            if(chequeTask.CashPayment > 0)
            {
                List<PosnetCommandParam> paramsPayment = new List<PosnetCommandParam>()
                {
                    new PosnetCommandParam("ty", "0"),
                    new PosnetCommandParam("wa", MoneyToString(chequeTask.CashPayment)),
                    new PosnetCommandParam("re", "0")
                };

                ExecCommand(cmd: "trpayment", timeout: PrintTimeout, inputParams: paramsPayment, resetOnError: true);
            }

            if(chequeProcessing.ChangeSum > 0)
            {
                List<PosnetCommandParam> paramsPayment = new List<PosnetCommandParam>()
                {
                    new PosnetCommandParam("ty", "0"),
                    new PosnetCommandParam("wa", MoneyToString(chequeProcessing.ChangeSum)),
                    new PosnetCommandParam("re", "1")
                };

                ExecCommand(cmd: "trpayment", timeout: PrintTimeout, inputParams: paramsPayment, resetOnError: true);
            }
        }

        private void ProcessVATForCustomer(ChequeTask chequeTask, IOperationService operationService)
        {
            _log.StartMethod();
            var nip = GetNip(chequeTask);
            // Without a NIP, no trnipset is sent and nothing is attached to the order.
            if(string.IsNullOrEmpty(nip))
            {
                _log.FinishMethod("nip is empty.");
                return;
            }

            var paramNip = new List<PosnetCommandParam>()
            {
                new PosnetCommandParam("ni", nip)
            };
            ExecCommand(cmd: "trnipset", timeout: PrintTimeout, inputParams: paramNip, resetOnError: true);
            // Once the printer has accepted the NIP, it is also saved on the order under the key
            // NIP.
            operationService.AddOrderExternalData(
                "NIP",
                new ExternalDataItem(nip, false),
                PluginContext.Operations.TryGetOrderById(chequeTask.OrderId),
                PluginContext.Operations.GetDefaultCredentials());
            _log.FinishMethod($"AddOrderExternalData(NIP, new ExternalDataItem({nip}, false), IOrder {chequeTask.Id},Credentials)");
        }

        private string GetNip(ChequeTask chequeTask)
        {
            _log.StartMethod();

            // A NIP stored for the order wins. The customer code is used only for WithNip tasks.
            var nip = GetNipFromButton(chequeTask.OrderId);
            if (!string.IsNullOrEmpty(nip))
            {
                _log.FinishMethod("nip is " + nip);
                return nip;
            }

            if (chequeTask.EInvoiceType == EInvoiceType.WithNip && chequeTask.CustomerDetailsInfo != null && !string.IsNullOrEmpty(chequeTask.CustomerDetailsInfo.Code))
            {
                nip = chequeTask.CustomerDetailsInfo.Code;
            }

            _log.FinishMethod("nip is " + nip);
            return nip;
        }

        private string GetNipFromButton(Guid orderId)
        {
            var nip = string.Empty;
            // Stored NIPs are consulted only when the SendNipDocumentToKsef setting is on.
            // Otherwise the result is an empty string.
            if (_pluginCashRegister.SendNipDocumentToKsef.Value)
            {
                if (_nipManager.HaveNip(orderId))
                {
                    nip = _nipManager.GetNip(orderId);    
                }
                
                _log.FinishMethod("nip is " + nip);
                return nip;
            }

            return nip;
        }

        private void ProcessDoFiscalChequeOpen()
        {
            List<PosnetCommandParam> paramsOpen = new List<PosnetCommandParam>()
            {
                new PosnetCommandParam("bm", "0"),
            };
            // A failing trinit does not reset the printer inside ExecCommand. The catch in
            // DoFiscalCheque does that before rethrowing.
            ExecCommandWithRetry(cmd: "trinit", timeout: PrintTimeout, inputParams: paramsOpen, resetOnError: false);
        }

        private string GetNipInvoice(ChequeTask chequeTask)
        {
            _log.StartMethod();

            var nip = GetNipFromButton(chequeTask.OrderId);
            if (!string.IsNullOrEmpty(nip))
            {
                _log.FinishMethod("nip is " + nip);
                return nip;
            }

            // Unlike GetNip, this falls back to the customer code for any e-invoice type, so a
            // plain invoice with customer details still gets a report.
            if (chequeTask.CustomerDetailsInfo != null && !string.IsNullOrEmpty(chequeTask.CustomerDetailsInfo.Code))
            {
                nip = chequeTask.CustomerDetailsInfo.Code;
                _log.FinishMethod("nip is " + nip);
                return nip;
            }

            _log.FinishMethod("nip Empty");
            return string.Empty;
        }
    }
}
