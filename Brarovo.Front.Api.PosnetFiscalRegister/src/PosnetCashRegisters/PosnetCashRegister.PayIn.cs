/*
 * Books a cash pay-in of the task sum under the cashier text chosen by the PrintCashierName
 * setting, then returns the register data read afterwards.
 */
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
	partial class PosnetCashRegister
	{
		public CashRegisterResult DoPayIn(PayInTask task, IUser cashier, IViewManager viewManager)
		{
			var cashierInfo = GetCashierInfo(cashier.Name, cashier.Code);
			PayInOut(task.Sum, cashierInfo, true);
			return GetCashRegisterData();
		}
	}
}
