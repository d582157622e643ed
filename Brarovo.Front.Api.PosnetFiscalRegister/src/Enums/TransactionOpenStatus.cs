/*
 * Two transaction states, where zero means none or unknown.
 */
namespace Brarovo.Front.Api.PosnetFiscalRegister.Enums
{
    internal enum TransactionOpenStatus
    {
        NoneOrUnknown = 0,
        Open = 1,
    }
}
