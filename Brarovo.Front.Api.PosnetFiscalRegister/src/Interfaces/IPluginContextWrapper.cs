/*
 * Groups the plugin's log, operation, integration and notification services under one object.
 */
namespace Brarovo.Front.Api.PosnetFiscalRegister.Interfaces
{
    internal interface IPluginContextWrapper
    {
        ILog Log { get; }

        IOperationService Operation { get; }

        IPluginIntegrationService Integration { get; }

        INotificationService Notification { get; }
    }
}
