/*
 * Public button widths whose values rise as buttons narrow, from Wider at 1 to Supernarrow at 6.
 */
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.UI
{
	[PublicAPI]
	public enum ButtonWidth
	{
		[PublicAPI]
		Wider = 1,

		[PublicAPI]
		Wide = 2,

		[PublicAPI]
		Normal = 3,

		[PublicAPI]
		Narrow = 4,

		[PublicAPI]
		Narrower = 5,

		[PublicAPI]
		Supernarrow = 6,

		/// <summary>
		/// Default equals Normal, which is 3; an unset ButtonWidth holds 0, which names no member,
		/// so it does not equal Default.
		/// </summary>
		[PublicAPI]
		Default = Normal
	}
}
