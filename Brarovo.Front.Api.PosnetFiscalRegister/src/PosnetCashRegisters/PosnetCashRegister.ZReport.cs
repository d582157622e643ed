/*
 * Prints the daily report for today's local date with dailyrep after setting the cashier, then
 * returns the register data. The cafe session and the task are not read.
 */
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.UI;
using System;
using System.Collections.Generic;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
	partial class PosnetCashRegister
	{
		public CashRegisterResult DoZReport(ICafeSession cafeSession, ZReportTask task, IUser cashier, IViewManager viewManager)
		{
			LogInfo("PosnetCashRegister DoZReport()");
            var cashierInfo = GetCashierInfo(cashier.Name, cashier.Code);
            SetCashier(cashierInfo);
			// The date comes from the PC clock, formatted as yyyy-MM-dd, not from the register
			// clock.
			var dateStr = DateTime.Now.ToString("yyyy-MM-dd");
			
			var paramsDay = new List<PosnetCommandParam>();
			paramsDay.Add(new PosnetCommandParam("da", dateStr));
			ExecCommandWithRetry(cmd: "dailyrep", timeout: PrintTimeout, inputParams: paramsDay, resetOnError: false);

			var result = GetCashRegisterData();

            LogInfo("PosnetCashRegister DoZReport() - Ok");

            return result;
        }
	}
}
