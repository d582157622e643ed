/*
 * Scale factory whose Create returns a non-null IScale from a device id and the base
 * DeviceSettings type.
 */
using System;
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Device.Settings;
using Brarovo.Front.Api.Devices;

namespace Brarovo.Front.Api.RemotingHelpers
{
	internal interface IRemotableScaleFactory : IRemotableDeviceFactory
	{
		[NotNull]
		IScale Create(Guid deviceId, DeviceSettings settings);
	}
}
