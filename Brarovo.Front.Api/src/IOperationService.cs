using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Assortment;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.Devices;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api
{
    /// <summary>
    /// The host's operations that a plug-in may call.
    /// </summary>
    public interface IOperationService
    {
        /// <summary>
        /// The host uses the factory to create cash registers until the result is disposed.
        /// </summary>
        IDisposable RegisterCashRegisterFactory(ICashRegisterFactory cashRegisterFactory);

        void AddNotificationMessage(string message, string source, TimeSpan? timeout);

        void AddWarningMessage(string message, string source, TimeSpan? timeout);

        void AddErrorMessage(string message, string source, TimeSpan? timeout);

        IHostTerminalSettings GetHostTerminalSettings();

        IRestaurant GetHostRestaurant();

        IEnumerable<IPaymentType> GetPaymentTypes();

        ICredentials GetDefaultCredentials();

        IOrder TryGetOrderById(Guid orderId);

        IProduct TryGetProductById(Guid productId);

        ICashRegisterInfo TryGetCashRegisterInfoById(Guid cashRegisterId);

        void AddOrderExternalData(string key, ExternalDataItem value, IOrder order, ICredentials credentials);

        /// <summary>
        /// Adds a toggle button to the payment screen. The callback receives the current order;
        /// disposing the result removes the button.
        /// </summary>
        (Guid buttonId, IDisposable button) AddButtonToPaymentScreen(string caption, bool isChecked, bool isEnabled,
            Action<(IOrder order, IOperationService os, IViewManager vm)> callback, string iconGeometry);

        void UpdatePaymentScreenButtonState(Guid buttonId, bool isChecked);
    }
}
