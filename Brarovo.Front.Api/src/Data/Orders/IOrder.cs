/*
 * Read-only view of an order: its Guid id, integer number, the cashier as a user, and its list of
 * tables.
 */
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Security;

namespace Brarovo.Front.Api.Data.Orders
{
    public interface IOrder
    {
        Guid Id { get; }

        int Number { get; }

        IUser Cashier { get; }

        IReadOnlyList<ITable> Tables { get; }
    }
}
