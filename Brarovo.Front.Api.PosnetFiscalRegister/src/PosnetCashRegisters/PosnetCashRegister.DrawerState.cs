/*
 * Always reports the drawer as closed, without asking the device.
 */
namespace Brarovo.Front.Api.PosnetFiscalRegister.PosnetCashRegisters
{
	partial class PosnetCashRegister
	{
		public bool IsDrawerOpened()
		{
			LogInfo("IsDrawerOpened");
			return false;
		}
	}
}
