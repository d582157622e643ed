/*
 * Persists order state as OrderEntity records, which are written as a whole and looked up by order
 * id or by order number.
 */
using Brarovo.Front.Api.PosnetFiscalRegister.Storage;
using System;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Interfaces
{
    internal interface IStorage
    {
        void InsertOrUpdate(OrderEntity storedOrderData);
        OrderEntity TryGetOrderState(Guid orderId);
        OrderEntity TryGetOrderStateByOrderNum(int number);
    }
}
