/*
 * Prints a shift report for the previous session number. It sets the cashier when one is given,
 * reads the counter from stot, sends shiftrep with that number and zr 0, and returns the register
 * data.
 */
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.UI;
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.PosnetFiscalRegister.Utilities;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
    partial class PosnetCashRegister
    {
        public CashRegisterResult DoXReport(XReportTask task, IUser cashier, IViewManager viewManager)
        {
            LogInfo("PosnetCashRegister DoXReport()");

            if(cashier != null)
            {
                var cashierInfo = GetCashierInfo(cashier.Name, cashier.Code);
                SetCashier(cashierInfo);
            }

            List<PosnetCommandParam> resultParams = ExecCommand(cmd: "stot", timeout: NonPrintTimeout, resetOnError: false);
            Helpers.TryGetIntValue(resultParams, key: "no", value: out var sessionNumber);
            // As in GetCashRegisterData, the counter is lowered by one with a floor of 1: no=7
            // gives 6.
            var sessionNumberPrevious = Math.Max(1, sessionNumber - 1);

            var paramsX = new List<PosnetCommandParam>();
            paramsX.Add(new PosnetCommandParam("sh", sessionNumberPrevious.ToString()));
			paramsX.Add(new PosnetCommandParam("zr", "0"));
			// The command is sent with retry, so the one driver error handled in
			// ExecCommandWithRetry triggers a reset and a second attempt.
			ExecCommandWithRetry(cmd: "shiftrep", timeout: PrintTimeout, inputParams: paramsX, resetOnError: false);

			var result = GetCashRegisterData();

            LogInfo("PosnetCashRegister DoXReport() - Ok");

            return result;
        }
    }
}
