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
    /// Provides extensions methods for <see cref="IHostApplicationBuilder"/>
    /// </summary>
    public static class IHostApplicationBuilderExtensions
    {
        /// <summary>
        /// Configures the API and registers its services on the builder's service collection.
        /// </summary>
        /// <param name="builder">The <see cref="IHostApplicationBuilder"/>.</param>
        /// <param name="options"></param>
        /// <returns>The original <see cref="IHostApplicationBuilder"/>.</returns>
        public static IHostApplicationBuilder ConfigureApi(this IHostApplicationBuilder builder, Action<Client.HostConfiguration>? options = null)
        {
            // The configuration is built over the builder's own service collection.
            Client.HostConfiguration config = new Client.HostConfiguration(builder.Services);

            // A null callback leaves the configuration as constructed. The callback runs before
            // AddApi, so AddApi receives the caller's settings.
            options?.Invoke(config);
    
            builder.Services.AddApi(config);
    
            return builder;
        }
    }
}
