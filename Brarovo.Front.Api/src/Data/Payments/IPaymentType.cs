/*
 * A payment type, seen only through its name.
 */
namespace Brarovo.Front.Api.Data.Payments
{
    public interface IPaymentType
    {
        string Name { get; }
    }
}
