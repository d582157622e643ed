/*
 * Builds the plugin's dependency-injection service provider. The constructor registers singleton
 * services, a hosted Subscription service and a memory cache, builds the provider and then starts
 * the host on it. Dispose stops the host and then disposes the provider. It logs and swallows
 * failures from either step so the second step still runs.
 */
using System;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;
using Brarovo.Front.Api.PosnetFiscalRegister.Interfaces;
using Brarovo.Front.Api.PosnetFiscalRegister.Service.CashRegisterFactories;
using Brarovo.Front.Api.PosnetFiscalRegister.Service.Project;
using Brarovo.Front.Api.PosnetFiscalRegister.Utilities;

namespace Brarovo.Front.Api.Template.Service.Project.Infrastructure;

using Brarovo.Front.Api.PosnetFiscalRegister;
using Brarovo.Front.Api.PosnetFiscalRegister.Service.Project.Infrastructure;
using Brarovo.Front.Api.PosnetFiscalRegister.Storage;

internal class DIContainer : IDisposable
{
	private readonly ILog _log = PluginContext.Log;

	internal readonly ServiceProvider Services;

	internal DIContainer()
	{
		var collection = new ServiceCollection();
		RegisterServices(collection);

		Services = collection.BuildServiceProvider();
		Services.StartHost();
	}

	private void RegisterServices(IServiceCollection services)
	{
		services.AddSingleton<IPluginCashRegisterSettings, PluginCashRegisterSettings>();
		services.AddSingleton<IOrderEditScreenChanged, OrderEditScreenChanged>();
		services.AddSingleton<IButtonToPaymentScreen, ButtonToPaymentScreen>();
		services.AddSingleton<IPluginContextWrapper, PluginContextWrapper>();
		services.AddSingleton<Brarovo.Front.Api.Devices.ICashRegisterFactory, CashRegisterFactory>();
		services.AddSingleton<INipManager, NipManager>();
		services.AddSingleton<IStorage, Storage>();


		services.AddHostedService<Subscription>();
		services.AddMemoryCache(options =>
		{
			// When the cache compacts, it removes three quarters of its entries.
			options.CompactionPercentage = 0.75;
			// Expired entries are swept at most once every five minutes, triggered by cache
			// activity.
			options.ExpirationScanFrequency = TimeSpan.FromMinutes(5);
		});
	}

	public void Dispose()
	{
		try
		{
			Services.StopHost();
		}
		catch (Exception excp)
		{
			_log.DebugError(excp);
		}

		// This is a separate try so the provider is still disposed if stopping the host throws.
		try
		{
			Services.Dispose();
		}
		catch (Exception excp)
		{
			_log.DebugError(excp);
		}
	}
}
