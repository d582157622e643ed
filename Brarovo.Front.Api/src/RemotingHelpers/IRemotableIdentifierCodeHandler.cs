/*
 * Internal handler for identifier codes on order items, identified by SourceKey. The Check
 * overloads take a raw code string that may be null plus an isDeleteMark flag, and the Verify
 * overloads take a non-null OrderItemIdentifierCode. Each has a product-item form and a modifier
 * form that also receives the modifier's parent product item.
 */
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Orders;

namespace Brarovo.Front.Api.RemotingHelpers
{
	internal interface IRemotableIdentifierCodeHandler
	{
		[NotNull]
		string SourceKey { get; }

		[NotNull]
		string Description { get; }

		[NotNull]
		IdentifierCodeSupportResult CheckIdentifierCodeSupport([NotNull] IOrder order,
			[NotNull] IOrderProductItem orderItem, [CanBeNull] string code, bool isDeleteMark);

		[NotNull]
		IdentifierCodeSupportResult CheckIdentifierCodeSupport([NotNull] IOrder order,
			[NotNull] IOrderModifierItem modifierItem, [NotNull] IOrderProductItem parentOrderItem, [CanBeNull] string code, bool isDeleteMark);

		[NotNull]
		CodeVerificationResult VerifyIdentifierCode([NotNull] IOrder order, [NotNull] IOrderProductItem orderItem,
			[NotNull] OrderItemIdentifierCode code);

		[NotNull]
		CodeVerificationResult VerifyIdentifierCode([NotNull] IOrder order, [NotNull] IOrderModifierItem modifierItem,
			[NotNull] IOrderProductItem parentOrderItem, [NotNull] OrderItemIdentifierCode code);
    }
}
