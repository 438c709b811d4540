using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Second.Elnevan.Client;

namespace Second.Elnevan.Extensions
{
    /// <summary>
    /// Extension methods for IServiceCollection
    /// </summary>
    public static class IServiceCollectionExtensions
    {
        /// <summary>
        /// Registers the API clients and, unless one is set, the rate-limit token provider.
        /// </summary>
        /// <param name="services"></param>
        /// <param name="options"></param>
        public static void AddApi(this IServiceCollection services, HostConfiguration options)
        {
            if (!options.HttpClientsAdded)
                options.AddApiHttpClients();

            services.TryAddSingleton<TokenProvider<BearerToken>, RateLimitProvider<BearerToken>>();

            options.NotifyServicesAdded(services);
        }
    }
}
