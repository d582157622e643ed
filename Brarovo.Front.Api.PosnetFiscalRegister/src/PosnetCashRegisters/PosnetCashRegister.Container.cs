/*
 * Prints container documents through the trpackinit, trpack and trend sequence. DoContainer serves
 * two callers. DoCheque calls it for a container return, with isReturn true: every line of the
 * task is printed as a returned container, and the total is then paid out in cash. DoFiscalInvoice
 * calls it for a deposit, with isReturn false: only container lines are printed. IsContainerSale
 * decides what counts as a container, and the receipt and invoice paths use it as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;
using Brarovo.Front.Api.PosnetFiscalRegister.Models;
using Brarovo.Front.Api.PosnetFiscalRegister.Resources;
using Brarovo.Front.Api.PosnetFiscalRegister.Utilities;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
    partial class PosnetCashRegister
    {
        public CashRegisterResult DoContainer(ChequeTask chequeTask, ChequeProcessingContext chequeProcessing, IViewManager viewManager, bool isReturn = true)
        {
            _log.StartMethod();
            // Refund tasks are rejected before anything is sent, so no container document is
            // opened.
            if(chequeTask.IsRefund)
            {
                _log.DebugError("Container returns are not supported.");
                throw new PaymentActionFailedException("Container returns are not supported.");
            }

            // The confirmation popup is shown only for returns. Cancelling throws before the
            // printer is touched.
            if(NeedShowConfirmMessage && isReturn)
            {
                ProcessConfirmMessage(viewManager);
            }

            ProcessOpenContainer();

            ProcessContainer(chequeTask, isReturn);

            ProcessClosingContainer(chequeTask, isReturn);

            // Only a return pays cash out, using the absolute result sum: ResultSum -12 pays out
            // 12.
            if(isReturn)
            {
                var cashierInfo = GetCashierInfo(chequeTask);
                PayInOut(ConvertToPositiveValue(chequeTask.ResultSum), cashierInfo, false);
            }

            _log.FinishMethod();

            return GetCashRegisterData();
        }

        private void ProcessConfirmMessage(IViewManager viewManager)
        {
            _log.StartMethod();
            var confirmResult = viewManager.ShowOkCancelPopup(PosnetResources.Container, PosnetResources.СonfirmCntainerOperation);
            _log.DebugInfo("confirmResult is", confirmResult);
            if(!confirmResult)
            {
                _log.DebugWarn("CanceledByUser");
                throw new PaymentActionFailedException(PosnetResources.CanceledByUser);
            }
            _log.FinishMethod();
        }

        private void ProcessClosingContainer(ChequeTask chequeTask, bool isReturn)
        {
            // A return closes with the sum of the absolute line sums as om, as every line is
            // printed as a returned container. A deposit closes with the absolute sum of the
            // container lines only, as op.
            var sum = isReturn
                ? chequeTask.Sales.Sum(x => ConvertToPositiveValue(x.Sum))
                : ConvertToPositiveValue(chequeTask.Sales.Where(x => IsContainerSale(x.ProductId)).Sum(x => x.Sum.GetValueOrDefault()));

            // fe carries _automaticEndOfFooterFlag here, rather than the 0 that a receipt with a
            // footer sends.
            var paramsClose = new List<PosnetCommandParam>(2)
            {
                new PosnetCommandParam("fe", _automaticEndOfFooterFlag),
                isReturn ? new PosnetCommandParam("om", MoneyToString(Math.Abs(sum))) : new PosnetCommandParam("op", MoneyToString(Math.Abs(sum)))
            };

            ExecCommandWithRetry(cmd: "trend", timeout: PrintTimeout, inputParams: paramsClose, resetOnError: true);
        }

        private void ProcessOpenContainer()
        {
            // trpackinit takes no parameters. An empty list is passed because ExecCommandWithRetry
            // needs one.
            var paramsContainer = new List<PosnetCommandParam>();
            ExecCommandWithRetry(cmd: "trpackinit", timeout: PrintTimeout, inputParams: paramsContainer, resetOnError: true);
        }

        private bool IsContainerReturn(ChequeTask chequeTask)
        {
            // The sign of the result sum alone selects the container-return path, whatever the
            // lines contain.
            return chequeTask.ResultSum < 0;
        }

        private void ProcessContainer(ChequeTask chequeTask, bool isReturn)
        {
            PluginLog.StartMethod(_log);
            // A return prints every line as a container, including products that are not
            // containers. A deposit filters the lines through IsContainerSale.
            var containerSales = isReturn
                ? chequeTask.Sales
                : chequeTask.Sales.Where(x => IsContainerSale(x.ProductId));

            foreach(var sale in containerSales)
            {
                AddContainer(sale, isReturn);
            }
            PluginLog.FinishMethod(_log);
        }

        private bool IsContainerSale(Guid productId)
        {
            var product = PluginContext.Operations.TryGetProductById(productId);
            // Both the Container product type and a tag with group container and value container
            // are required. A product that cannot be found does not count as a container.
            if(product?.Type == ProductType.Container)
            {
                if(product.ProductTags.Any(x => x.Group.Name == "container" && x.Value == "container"))
                {
                    return true;
                }
            }

            return false;
        }

        private void ProcessContainerSale(ChequeSale sale, bool isReturn)
        {
            PluginLog.StartMethod(_log);
            AddContainer(sale, isReturn);
            PluginLog.FinishMethod(_log);
        }

        private void AddContainer(ChequeSale sale, bool isReturn)
        {
            PluginLog.StartMethod(_log);
            // The price is made positive, so a negative price still gives positive pr and wa.
            var price = ConvertToPositiveValue(sale.Price);
            var amount = sale.Amount.GetValueOrDefault();
            // ne is 1 for a returned container and 0 for a deposit. na is always 1, and the name
            // goes in de, cut to 80 characters.
            var paramsContainer = new List<PosnetCommandParam>(7)
            {
                new PosnetCommandParam("na", "1"),
                isReturn ? new PosnetCommandParam("ne", "1") : new PosnetCommandParam("ne", "0"),
                new PosnetCommandParam("st", "0"),
                new PosnetCommandParam("pr", MoneyToString(price)),
                new PosnetCommandParam("il", amount.ToString("f3")),
                new PosnetCommandParam("wa", MoneyToString(price * amount)),
                new PosnetCommandParam("de", PluginHelperString.SubStr(sale.Name, MaxUnitProductName))
            };
            ExecCommandWithRetry(cmd: "trpack", timeout: PrintTimeout, inputParams: paramsContainer, resetOnError: true);
            PluginLog.FinishMethod(_log);
        }

        private decimal ConvertToPositiveValue(decimal? value)
        {
            // A null value counts as 0.
            return Math.Abs(value ?? 0);
        }
    }
}
