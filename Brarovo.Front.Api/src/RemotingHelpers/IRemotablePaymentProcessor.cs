/*
 * Internal payment system contract identified by PaymentSystemKey and PaymentSystemName. It covers
 * collecting data, paying, emergency-cancelling and returning, each also in a silent form, plus
 * hooks for payment added, preliminary editing and deleting. Every method except
 * ReturnPaymentWithoutOrder takes an IPaymentDataContext.
 */
using System;
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Organization;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Data.Security;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api.RemotingHelpers
{
	internal interface IRemotablePaymentProcessor
	{
		[NotNull]
		string PaymentSystemKey { get; }
		[NotNull]
		string PaymentSystemName { get; }

		void CollectData(Guid orderId, Guid paymentTypeId, [NotNull] IUser cashier, [NotNull] IReceiptPrinter printer,
			[NotNull] IViewManager viewManager, [NotNull] IPaymentDataContext context);

		/// <summary>
		/// Pay takes the full IOrder and IPaymentItem, while the cancel and return methods take
		/// only a nullable order id, so implementations must allow for a null order id there.
		/// </summary>
		void Pay(decimal sum, [NotNull] IOrder order, [NotNull] IPaymentItem paymentItem, Guid transactionId,
			[NotNull] IPointOfSale pointOfSale, [NotNull] IUser cashier, [NotNull] IOperationService operationService,
			[NotNull] IReceiptPrinter printer, [NotNull] IViewManager viewManager, [NotNull] IPaymentDataContext context);

		void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId,
			[NotNull] IPointOfSale pointOfSale, [NotNull] IUser cashier, [NotNull] IReceiptPrinter printer,
			[NotNull] IViewManager viewManager, [NotNull] IPaymentDataContext context);

		void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, [NotNull] IPointOfSale pointOfSale,
			[NotNull] IUser cashier, [NotNull] IReceiptPrinter printer, [NotNull] IViewManager viewManager, [NotNull] IPaymentDataContext context);

		void OnPaymentAdded([NotNull] IOrder order, [NotNull] IPaymentItem paymentItem, [NotNull] IUser cashier,
			[NotNull] IOperationService operationService, [NotNull] IReceiptPrinter printer, [NotNull] IViewManager viewManager, [NotNull] IPaymentDataContext context);

		/// <summary>
		/// Unlike the other payment hooks, this one returns a bool to the caller.
		/// </summary>
		bool OnPreliminaryPaymentEditing([NotNull] IOrder order, [NotNull] IPaymentItem paymentItem, [NotNull] IUser cashier,
			[NotNull] IOperationService operationService, [NotNull] IReceiptPrinter printer, [NotNull] IViewManager viewManager, [NotNull] IPaymentDataContext context);

		/// <summary>
		/// Unlike ReturnPayment, this takes no transactionId and no IPaymentDataContext.
		/// </summary>
		void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, [NotNull] IPointOfSale pointOfSale,
			[NotNull] IUser cashier, [NotNull] IReceiptPrinter printer, [NotNull] IViewManager viewManager);

		/// <summary>
		/// The silent variants drop IViewManager, and PaySilently also drops IOperationService, so
		/// implementations get no UI handle here.
		/// </summary>
		void PaySilently(decimal sum, [NotNull] IOrder order, [NotNull] IPaymentItem paymentItem, Guid transactionId,
			[NotNull] IPointOfSale pointOfSale, [NotNull] IUser cashier, [NotNull] IReceiptPrinter printer, [NotNull] IPaymentDataContext context);

		void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId,
			[NotNull] IPointOfSale pointOfSale, [NotNull] IUser cashier, [NotNull] IReceiptPrinter printer, [NotNull] IPaymentDataContext context);

		void ReturnPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId,
			[NotNull] IPointOfSale pointOfSale, [NotNull] IUser cashier, [NotNull] IReceiptPrinter printer, [NotNull] IPaymentDataContext context);

		/// <summary>
		/// Takes only the sum, a nullable order id, the payment type and the context, so its answer
		/// can rest only on these values and on what the context holds.
		/// </summary>
		bool CanPaySilently(decimal sum, Guid? orderId, Guid paymentTypeId, [NotNull] IPaymentDataContext context);

		void OnPaymentDeleting([NotNull] IOrder order, [NotNull] IPaymentItem paymentItem, [NotNull] IUser cashier,
			[NotNull] IOperationService operationService, [NotNull] IReceiptPrinter printer, [NotNull] IViewManager viewManager, [NotNull] IPaymentDataContext context);
	}
}
