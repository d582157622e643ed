/*
 * Payment item, payment split mode and additional cheque info types, all declared without members.
 */
namespace Brarovo.Front.Api.Data.Payments
{
    public interface IPaymentItem
    {
    }

    public enum PaymentSplitMode
    {
    }

    public sealed class ChequeAdditionalInfo
    {
    }
}
