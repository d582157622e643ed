/*
 * Public enum of constraint-violation reasons whose members get implicit values from 0 in
 * declaration order, so ProductExludedFromMenu is 0 and is also the value of an unset field.
 */
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
	[PublicAPI]
	public enum ConstraintViolationExceptionReason
	{
		[PublicAPI]
		ProductExludedFromMenu,

		[PublicAPI]
		ModifierUsing,

		[PublicAPI]
		PaymentTypeUsing,

		[PublicAPI]
		CommodityMarkUsing,

		[PublicAPI]
		SettingsIssue,

		[PublicAPI]
		PhoneNumbersCountExceeded,

		[PublicAPI]
		AddressesCountExceeded
	}
}
