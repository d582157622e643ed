/*
 * Contract for subscribing to a given order's edit screen.
 */
using Brarovo.Front.Api.Data.Orders;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Interfaces
{
    internal interface IOrderEditScreenChanged
    {
        void Subscribe(IOrder order);
    }
}
