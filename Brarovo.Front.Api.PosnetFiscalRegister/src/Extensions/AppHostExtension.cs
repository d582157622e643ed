/*
 * Registers plugin services that implement the local IHostedService contract as singletons, and
 * drives their lifecycle. StartHost calls Start on each one in registration order, and StopHost
 * calls Stop in the reverse order. If a Start or Stop call throws, the services after it in the
 * loop are not reached.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Brarovo.Front.Api.PosnetFiscalRegister.Interfaces;
using System;
using System.Linq;

namespace Brarovo.Front.Api.PosnetFiscalRegister.Extensions
{
    internal static class AppHostExtension
    {
        public static IServiceCollection AddHostedService<THostedService>(this IServiceCollection services)
            where THostedService : class, IHostedService
        {
            if (services == null)
                throw new ArgumentNullException();
            
            // TryAddEnumerable skips a second registration of the same implementation type, so
            // adding a service twice still starts it only once.
            services.TryAddEnumerable(ServiceDescriptor.Singleton<IHostedService, THostedService>());
            
            return services;
        }
        
        public static void StartHost(this IServiceProvider services)
        {
            foreach (var service in services.GetServices<IHostedService>())
                service.Start();
        }
        
        public static void StopHost(this IServiceProvider services)
        {
            foreach (var service in services.GetServices<IHostedService>().Reverse())
                service.Stop();
        }
    }
}
