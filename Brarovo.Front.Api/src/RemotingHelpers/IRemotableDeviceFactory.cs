/*
 * Base device factory contract, extended by the cash register and scale factories, exposing a
 * non-null code, description and default settings.
 */
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Device.Settings;

namespace Brarovo.Front.Api.RemotingHelpers
{
	internal interface IRemotableDeviceFactory
	{
		[NotNull]
		string FactoryCode { get; }

		[NotNull]
		string Description { get; }

		[NotNull]
		DeviceSettings DefaultDeviceSettings { get; }
	}
}
