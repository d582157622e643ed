/*
 * Returns an empty status object without querying the device. The task argument is not used.
 */
using Brarovo.Front.Api.Data.Device.Results;
using Brarovo.Front.Api.Data.Device.Tasks;

namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
	partial class PosnetCashRegister
	{
		public CashRegisterStatus GetCashRegisterStatus(GetCashRegisterStatusTask cashRegisterStatusTask)
		{
			LogInfo("GetCashRegisterStatus");
			return new CashRegisterStatus();
		}
	}
}
