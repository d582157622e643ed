/*
 * Exposes the static PluginContext services as virtual instance properties, so consumers get them
 * through an interface and each read returns the current static value.
 */
using Brarovo.Front.Api.PosnetFiscalRegister.Interfaces;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Service.Project
{
    internal class PluginContextWrapper : IPluginContextWrapper
    {
        public virtual ILog Log => PluginContext.Log;
        public virtual IOperationService Operation => PluginContext.Operations;
        public virtual IPluginIntegrationService Integration => PluginContext.Integration;
        public virtual INotificationService Notification => PluginContext.Notifications;
    }
}
