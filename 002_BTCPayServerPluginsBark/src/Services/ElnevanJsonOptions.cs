/*
 * Inserts the Ark info converter at the front so that it takes precedence over converters
 * registered earlier.
 */
using System.Text.Json;

namespace BTCPayServer.Plugins.Bark.Services;

internal static class ElnevanJsonOptions
{
    public static void Configure(JsonSerializerOptions options)
    {
        options.Converters.Insert(0, new BarkArkInfoJsonConverter());
    }
}
