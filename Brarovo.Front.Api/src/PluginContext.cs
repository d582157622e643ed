using System;

namespace Brarovo.Front.Api
{
    /// <summary>
    /// The static door through which a plug-in reaches the host. The host fills it before it
    /// constructs the plug-in.
    /// </summary>
    public static class PluginContext
    {
        private static Action shutdown;

        public static ILog Log { get; private set; }

        public static IOperationService Operations { get; private set; }

        public static INotificationService Notifications { get; private set; }

        public static IPluginIntegrationService Integration { get; private set; }

        /// <summary>
        /// Called by the host before it constructs a plug-in.
        /// </summary>
        public static void Initialize(ILog log, IOperationService operations, INotificationService notifications,
            IPluginIntegrationService integration, Action shutdownPlugin)
        {
            Log = log;
            Operations = operations;
            Notifications = notifications;
            Integration = integration;
            shutdown = shutdownPlugin;
        }

        /// <summary>
        /// Asks the host to stop and dispose the plug-in.
        /// </summary>
        public static void Shutdown()
        {
            shutdown?.Invoke();
        }
    }
}
