using System;
using System.Net.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Http;
using Polly;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;

namespace Second.Elnevan.Extensions
{
    /// <summary>
    /// Provides extensions methods for <see cref="IHostBuilder"/>
    /// </summary>
    public static class IHostBuilderExtensions
    {
        /// <summary>
        /// Configures the API and registers its services when the host's services are configured.
        /// </summary>
        /// <param name="builder">The <see cref="IHostBuilder"/>.</param>
        /// <param name="options"></param>
        /// <returns>The original <see cref="IHostBuilder"/>.</returns>
        public static IHostBuilder ConfigureApi(this IHostBuilder builder, Action<HostBuilderContext, Client.HostConfiguration>? options = null)
        {
            // Registration is deferred to the host's service configuration step. Nothing is added
            // until the host is built, and the callback can read the host context, such as
            // configuration and environment.
            builder.ConfigureServices((context, services) =>
            {
                var hostConfiguration = new Client.HostConfiguration(services);

                // Runs before AddApi, so the registrations receive the caller's settings. A null
                // callback leaves the configuration as constructed.
                options?.Invoke(context, hostConfiguration);

                services.AddApi(hostConfiguration);
            });
            
            return builder;
        }
    }
}
