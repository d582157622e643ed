/*
 * LINQ to SQL context over a SQL CE connection to the Orders table. It finds an order by id or by
 * order number, and it inserts or updates one. Each operation runs in a wrapper that logs and
 * rethrows failures. The context owns the connection it gets and disposes it with itself.
 */
using System;
using System.Data.Linq;
using System.Data.SqlServerCe;
using System.Linq;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Storage
{
    internal sealed class DataContext : System.Data.Linq.DataContext
    {
        /// <summary>
        /// LINQ to SQL leaves a connection it was handed open, so the context disposes it itself.
        /// </summary>
        private readonly SqlCeConnection connection;

        public DataContext(SqlCeConnection fileOrServerOrConnection)
            : base(fileOrServerOrConnection)
        {
            connection = fileOrServerOrConnection;
        }

        protected override void Dispose(bool disposing)
        {
            // The base context is disposed first, then the connection. The connection is disposed
            // only on the explicit Dispose path.
            base.Dispose(disposing);
            if (disposing)
            {
                connection.Dispose();
            }
        }

        private static void ExecuteDatabaseOperation(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (Exception ex)
            {
                Log.Error("Database operation failed.", ex);
                // A bare throw keeps the original stack trace, so callers still see the failure
                // after it is logged.
                throw;
            }
        }

        private static T ExecuteDatabaseOperation<T>(Func<T> func)
        {
            try
            {
                return func.Invoke();
            }
            catch (Exception ex)
            {
                Log.Error("Database operation failed.", ex);
                throw;
            }
        }

        public OrderEntity TryGetOrderState(Guid orderId)
        {
            // Returns null when no row has this order id.
            return ExecuteDatabaseOperation(() => this.Orders.FirstOrDefault(item => item.OrderId == orderId));
        }
        
        public OrderEntity TryGetOrderStateByOrderNum(int orderNumber)
        {
            // OrderNumber is not the key, so if several rows share it, the first one found is
            // returned.
            return ExecuteDatabaseOperation(() => this.Orders.FirstOrDefault((item => item.OrderNumber == orderNumber)));
        }

        /// <summary>
        /// Уcтановка или обновление состояния для заказа.
        /// </summary>
        /// <param name="order">заказ</param>
        public void InsertOrUpdate(OrderEntity order)
        {
            ExecuteDatabaseOperation(() =>
            {
                var orderState = TryGetOrderState(order.OrderId);
                if (orderState == null)
                {
                    // A new order is inserted with every mapped field as given.
                    this.Orders.InsertOnSubmit(order);
                }
                else
                {
                    // Only DocumentNumber, OrderDate and SessionNumber are copied onto an existing
                    // row. Section, order number, cashier, restaurant and TaxId keep the values
                    // stored on first insert.
                    orderState.DocumentNumber = order.DocumentNumber;
                    orderState.OrderDate = order.OrderDate;
                    orderState.SessionNumber = order.SessionNumber;
                }

                // A single submit writes either the pending insert or the changes to the tracked
                // row.
                SubmitChanges();
            });
        }

        private static ILog Log => PluginContext.Log;

        /// <summary>
        /// Resolved through the Table attribute on OrderEntity, which maps to the "Orders" table.
        /// </summary>
        private Table<OrderEntity> Orders => this.GetTable<OrderEntity>();
    }
}
