/*
 * Three public reasons, valued 0 to 2, for a failed external operation call.
 */
using Brarovo.Front.Api.Attributes.JetBrains;

namespace Brarovo.Front.Api.Exceptions
{
	[PublicAPI]

	public enum ExternalOperationCallingExceptionReason
	{
		[PublicAPI]
		NetworkProblem,

		[PublicAPI]
		OperationNotRegistered,

		[PublicAPI]
		OperationFailed
	}
}
