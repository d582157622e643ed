/*
 * Opening a session sends nothing but the cashier setting to the printer and returns the current
 * register data. The task is not read, so the session number comes from the device counter.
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
        public CashRegisterResult DoOpenSession(OpenSessionTask task, IUser cashier, IViewManager viewManager)
        {
            LogInfo("PosnetCashRegister DoOpenSession()");
            var cashierInfo = GetCashierInfo(cashier.Name, cashier.Code);
            SetCashier(cashierInfo);
            return GetCashRegisterData();
        }
    }
}
