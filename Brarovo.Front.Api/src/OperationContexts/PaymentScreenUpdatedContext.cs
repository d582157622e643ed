/*
 * Read-only payment screen state: the order's payments, the split mode, a per-guest list with
 * result sum and flags, and the selected guest id, which may be null.
 */
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Payments;

namespace Brarovo.Front.Api.OperationContexts
{
	public interface IPaymentScreenGuestInfo
	{
		Guid? GuestId { get; }
		decimal ResultSum { get; }
		bool IsEInvoice { get; }
		bool IsProcessed { get; }
	}

	public interface IPaymentScreenUpdatedContext
	{
		Guid OrderId { get; }
		IReadOnlyCollection<IPaymentItem> Payments { get; }
		PaymentSplitMode PaymentSplitMode { get; }
		IReadOnlyCollection<IPaymentScreenGuestInfo> PaymentSplitGuestInfos { get; }
		Guid? PaymentSplitSelectedGuestId { get; }
	}
}
