/*
 * Rejects bill tasks. DoBillCheque logs the call and raises a device error with the
 * unsupported-functionality message, so the trailing GetCashRegisterData call is reached only if
 * that message resource is empty.
 */
using Brarovo.Front.Api.Data.Device;
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Exceptions;
using Brarovo.Front.Api.PosnetFiscalRegister.Resources;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
    partial class PosnetCashRegister 
    {
        public CashRegisterResult DoBillCheque(BillTask billTask, IViewManager viewManager)
        {
            LogInfo("DoBill()");
            PosnetThrow(PosnetResources.ErrorFunctionality);
            return GetCashRegisterData();
        }
    }
}
