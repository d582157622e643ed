/*
 * Starts the plugin by building a DIContainer and placing it in a CompositeDisposable, so
 * disposing the plugin also disposes the container. Both successful and failed startup are shown
 * to the user as timed messages and logged. A startup exception also calls PluginContext.Shutdown.
 */
using System;
using System.Reactive.Disposables;
using Brarovo.Front.Api.Attributes;
using Brarovo.Front.Api.Attributes.JetBrains;
using Brarovo.Front.Api.PosnetFiscalRegister.Extensions;
using Brarovo.Front.Api.PosnetFiscalRegister.Service;
using Brarovo.Front.Api.PosnetFiscalRegister.Service.Project;
using Brarovo.Front.Api.Template.Service.Project.Infrastructure;
using Brarovo.Front.Api.PosnetFiscalRegister.Resources;

namespace Brarovo.Front.Api.PosnetFiscalRegister
{
	[PluginLicenseModuleId(21047118)]
	public class PosnetPlugin: IFrontPlugin
    {
		private readonly CompositeDisposable _subscriptions = new CompositeDisposable();

		public PosnetPlugin()
		{
            PluginLog.StartMethod(PluginContext.Log);
            try
            {
				var di = new DIContainer();
				// The container is added only after it is built; if its constructor throws,
				// nothing is added and only the catch block runs.
				_subscriptions.Add(di);
                PluginContext.Operations.AddNotificationMessage(PosnetResources.PluginStartedSuccessfully + " " + GlobalConst.NamePlugin, GlobalConst.NamePlugin, GlobalConst.TimeOutMessage);
                PluginLog.FinishMethod(PluginContext.Log, "Plugin " + GlobalConst.NamePlugin + " started successfully");
            }
            catch (Exception ex)
            {
                PluginContext.Operations.AddErrorMessage(PosnetResources.PluginFailedToStart + " " + GlobalConst.NamePlugin, GlobalConst.NamePlugin, GlobalConst.TimeOutMessage);
                PluginLog.DebugError(PluginContext.Log, "Plugin not started", ex);				
				PluginContext.Shutdown();
            }
        }

		public void Dispose()
		{
			try
			{
				// Disposing the composite disposes every item added to it; any exception is logged
				// and not rethrown from Dispose.
				_subscriptions.Dispose();
			}
			catch (Exception ex)
			{
				PluginLog.DebugError(PluginContext.Log, ex, nameof(Dispose));
			}
		}
    }
}
