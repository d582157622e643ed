/*
 * Opens the cash drawer. The cashier is set on the printer first with ftrcfg, then opendrwr is
 * sent with the non-print timeout and no reset on error.
 */
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
    partial class PosnetCashRegister
    {
		public void OpenDrawer(IUser cashier, IViewManager viewManager)
		{
			LogInfo("PosnetCashRegister OpenDrawer()");
            var cashierInfo = GetCashierInfo(cashier.Name, cashier.Code);
            SetCashier(cashierInfo);
			ExecCommand(cmd: "opendrwr", timeout: NonPrintTimeout, resetOnError: false);
		}
    }
}
