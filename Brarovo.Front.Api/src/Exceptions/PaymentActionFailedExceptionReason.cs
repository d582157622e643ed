/*
 * Public enum of reasons a payment action can fail, covering order state, cash register and
 * session lookup, user permissions, payment type rules, sums, cheque printing and storno.
 */
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
	[PublicAPI]
	public enum PaymentActionFailedExceptionReason
	{
		/// <summary>
		/// No member has an explicit value, so they number 0 to 57 in declaration order;
		/// OrderNotFound is 0 and is also what an unset field of this type holds. Inserting or
		/// reordering members shifts every later value, which changes any number already stored or
		/// transmitted.
		/// </summary>
		OrderNotFound,
		CannotLockOrder,
		OrderStatusIsNotOpened,
		BanquetOrderNotSupported,
		DeliveryOrderStatusIsUnconfirmed,
		DeliveryOrderHasPurchases,
		DeliveryOrderPrepayAndCloseOnDifferentTerminalNotSupported,
		PayInTypeIsIncorrect,
		PayOutTypeIsIncorrect,
		PayOutOnUserFailed,
		CafeSessionNotFound,
		CashRegisterNotFound,
		OnlyVirtualCashRegisterForPurchasesSupported,
		UserNotFound,
		UserPersonalSessionNotOpened,
		NoUserPermissionsToAcceptingPayments,
		NoUserPermissionsToPayAsWaiter,
		NoUserPermissionsToPayOthersOrder,
		NoUserPermissionsToApprovePointsAccural,
		UserCashDrawerNotFound,
		PaymentTypeNotSpecified,
		PaymentTypeNotConfigured,
		UncombinablePaymentTypes,
		UncombinablePaymentTypesFiscalNonFiscal,
		AutomaticPaymentTypeNotFound,
		NotProcessedNotSilentPaymentsNotSupported,
		PayOrderFailed,
		PrintFiscalChequeBeforePaymentOrderFailed,
		CannotPrintOrder,
		CannotEditStopList,
		OrderBillOperationFailed,
		PaymentsProcessingCanceled,
		PaymentsProcessingFailed,
		BeforeDoChequeOperationFailed,
		ChequeTaskProcessorFailed,
		CashRegisterOperationFailed,
		MoreThanOnePaymentsWithChange,
		ChangeSumEqualToPaymentsWithChangeSum,
		ChangeSumGreaterThanPaymentsWithChangeSum,
		PaymentSumNotEnough,
		PaymentSumNotIntegral,
		PaymentSumTooLarge,
		CashNotEnough,
		BillOrderBeforePayment,
		SplitOrderBeforePayment,
		CookingPlacesWithEmptyStores,
		TimePayProductsInOrder,
		ChequeSmsSendingNotSupported,
		ChequeEmailSendingNotSupported,
		ChequeSettlementPlaceNotSupported,
		SomeOfCafeSessionsIsClosed,
		SomeOrderItemsAlreadyReturned,
		StornoOrderFailed,
		StornoNotSupported,
		OrderStatusIsNotClosed,
		OrderCloseAndStornoOnDifferentTerminalNotSupported,
		DeliveryOrderStatusIsCanceled,
		/// <summary>
		/// Last member, with value 57; appending after it keeps all existing numbers unchanged.
		/// </summary>
		NoUserPermissionsToPrintFiscalChequeBeforePayment
	}
}
