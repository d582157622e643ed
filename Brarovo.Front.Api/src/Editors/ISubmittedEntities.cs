/*
 * Maps stubs of new entities to entity interfaces. Each Get overload takes one INew…Stub type and
 * returns its matching entity interface, for example INewOrderStub to IOrder and
 * INewPaymentItemStub to IPaymentItem. GetRevision returns an int for an entity id.
 */
using System;
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Brd;
using Brarovo.Front.Api.Data.Common;
using Brarovo.Front.Api.Data.Orders;
using Brarovo.Front.Api.Data.Payments;
using Brarovo.Front.Api.Editors.Stubs;

namespace Brarovo.Front.Api.Editors
{
	public interface ISubmittedEntities
	{
		/// <summary>
		/// T can't be inferred from the Guid argument, so callers must name the entity type
		/// explicitly, and it must be IEntity or implement it.
		/// </summary>
		int GetRevision<T>(Guid id) where T : IEntity;

		/// <summary>
		/// The overload is chosen at compile time from the argument's static type. An argument that
		/// implements two of these stub interfaces, where neither derives from the other, makes the
		/// call ambiguous.
		/// </summary>
		IOrderGuestItem Get([NotNull] INewOrderGuestItemStub entityStub);
		IOrderCombo Get([NotNull] INewOrderComboStub entityStub);
		IOrderRootItem Get([NotNull] INewOrderRootItemStub entityStub);
		IOrderCookingItem Get([NotNull] INewOrderCookingItemStub entityStub);
		IOrderProductItem Get([NotNull] INewOrderProductItemStub entityStub);
		IOrderServiceItem Get([NotNull] INewOrderServiceItemStub entityStub);
		IOrderServiceItemPeriod Get([NotNull] INewOrderServiceItemPeriodStub entityStub);
		IOrderCompoundItem Get([NotNull] INewOrderCompoundItemStub entityStub);
		IOrderCompoundItemComponent Get([NotNull] INewOrderCompoundItemComponentStub entityStub);
		IOrderModifierItem Get([NotNull] INewOrderModifierItemStub entityStub);
		IOrder Get([NotNull] INewOrderStub entityStub);
		IDeliveryOrder Get([NotNull] INewDeliveryOrderStub entityStub);

		IReserve Get([NotNull] INewReserveStub entityStub);

		IStreet Get([NotNull] INewStreetStub entityStub);
		IClient Get([NotNull] INewClientStub entityStub);

		IPaymentItem Get([NotNull] INewPaymentItemStub entityStub);
	}
}
