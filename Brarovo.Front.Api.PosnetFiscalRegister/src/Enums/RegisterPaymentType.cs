/*
 * Payment kinds with explicit numeric codes and Description text labels; no member has the value
 * 1, so casting 1 gives an unnamed value.
 */
using System.ComponentModel;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Enums
{
    internal enum RegisterPaymentType
    {
        [Description("cash")]
        Cash = 0,
        [Description("cards")]
        Cards = 2,
        [Description("check")]
        Check = 3,
        [Description("gift voucher")]
        GiftVoucher = 4,
        [Description("credit")]
        Credit = 5,
        [Description("other")]
        Other = 6,
        [Description("voucher")]
        Voucher = 7,
        [Description("client's account")]
        ClientsAccount = 8
    }
}
