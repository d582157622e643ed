/*
 * Cash register factory that adds to the base factory members a Create method building a non-null
 * IRemotableCashRegister from a device id and CashRegisterSettings.
 */
using System;
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.Data.Device.Settings;
using Brarovo.Front.Api.Devices;

// ReSharper disable IdentifierTypo

namespace Brarovo.Front.Api.RemotingHelpers
{
	internal interface IRemotableCashRegisterFactory : IRemotableDeviceFactory
	{
		[NotNull]
		IRemotableCashRegister Create(Guid deviceId, CashRegisterSettings settings);
	}
}
