/*
 * Builds the plugin's instance settings from BARK_* environment variables, falling back to a
 * "bark" folder under BTCPay's data directory, a default port and host, and mainnet. Ark and
 * Esplora endpoints come from an environment override or else a per-network default table. The raw
 * overrides are kept so ResolveStoreConfig can rebuild endpoints for a store whose network differs
 * from the instance's. The class also maps network names to command-line flags and builds
 * per-store data paths.
 */
using System;
using System.IO;
using BTCPayServer.Configuration;
using BTCPayServer.Plugins.Bark.Services.Data;
using Microsoft.Extensions.Options;

namespace BTCPayServer.Plugins.Bark.Services;

public sealed class ElnevanConfiguration
{
    public string DataDir { get; }
    public int BasePort { get; }
    public string Host { get; }
    public string Network { get; }
    public string ArkServer { get; }
    public string EsploraServer { get; }

    public ElnevanConfiguration(IOptions<DataDirectories> dataDirectories)
        : this(Environment.GetEnvironmentVariable, dataDirectories.Value.DataDir)
    {
    }

    /// <summary>
    /// The variable lookup is passed as a delegate so values can be supplied without touching the
    /// process environment; blank or whitespace values count as unset.
    /// </summary>
    internal ElnevanConfiguration(Func<string, string?> getEnvironmentVariable, string? btcpayDataDir = null)
    {
        DataDir = GetOptionalEnv(getEnvironmentVariable, "BARK_DATADIR")
            ?? (string.IsNullOrWhiteSpace(btcpayDataDir) ? "/datadir/bark" : Path.Combine(btcpayDataDir, "bark"));
        // An unparsable BARK_PORT, e.g. "abc", silently yields 3535.
        BasePort = ParseIntEnv(getEnvironmentVariable, "BARK_PORT", 3535);
        Host = GetOptionalEnv(getEnvironmentVariable, "BARK_HOST") ?? "127.0.0.1";
        Network = GetOptionalEnv(getEnvironmentVariable, "BARK_NETWORK") ?? DefaultNetwork;

        _arkServerOverride = GetOptionalEnv(getEnvironmentVariable, "BARK_ARK_SERVER");
        _esploraServerOverride = GetOptionalEnv(getEnvironmentVariable, "BARK_ESPLORA_SERVER");

        var (arkDefault, esploraDefault) = GetNetworkEndpointDefaults(Network);
        ArkServer = _arkServerOverride ?? arkDefault;
        EsploraServer = _esploraServerOverride ?? esploraDefault;
    }

    internal const string DefaultNetwork = "mainnet";

    private readonly string? _arkServerOverride;
    private readonly string? _esploraServerOverride;

    /// <summary>
    /// Resolves the effective Ark/Esplora endpoints for a store, using
    /// per-store overrides where set, falling back to the instance
    /// configuration (env vars + network defaults).
    /// </summary>
    public BarkStoreConfig ResolveStoreConfig(BarkStoreSettings? settings)
    {
        // The precedence for each endpoint is the store setting, then the environment override,
        // then the default for the store's network; e.g. settings with only Network "signet" and
        // no overrides get the signet defaults even when the instance runs mainnet.
        var network = settings?.Network ?? Network;
        var (arkDefault, esploraDefault) = GetNetworkEndpointDefaults(network);

        return new BarkStoreConfig(
            Network: network,
            ArkServer: settings?.ArkServer ?? _arkServerOverride ?? arkDefault,
            EsploraServer: settings?.EsploraServer ?? _esploraServerOverride ?? esploraDefault);
    }

    /// <summary>
    /// Names match case-insensitively; unknown networks such as regtest get empty strings, and
    /// mutinynet has an empty Ark default, so callers can receive an empty endpoint.
    /// </summary>
    internal static (string ArkDefault, string EsploraDefault) GetNetworkEndpointDefaults(string network)
        => network.ToLowerInvariant() switch
        {
            "signet" => ("ark.signet.2nd.dev", "esplora.signet.2nd.dev"),
            "mutinynet" => ("", "mutinynet.com/api"),
            "mainnet" or "bitcoin" => ("https://ark.second.tech", "https://mempool.second.tech/api"),
            _ => ("", "")
        };

    public string GetStoreDataDir(string storeId) => Path.Combine(DataDir, "stores", storeId);

    /// <summary>
    /// Unrecognised network names map to an empty string rather than to a flag.
    /// </summary>
    internal static string GetNetworkArg(string network)
        => network.ToLowerInvariant() switch
        {
            "mainnet" or "bitcoin" => "--mainnet",
            "signet" => "--signet",
            "mutinynet" => "--mutinynet",
            "testnet" => "--testnet",
            "regtest" => "--regtest",
            _ => ""
        };

    private static int ParseIntEnv(Func<string, string?> getEnvironmentVariable, string name, int defaultValue)
    {
        return int.TryParse(GetOptionalEnv(getEnvironmentVariable, name), out var parsed) ? parsed : defaultValue;
    }

    private static string? GetOptionalEnv(Func<string, string?> getEnvironmentVariable, string name)
    {
        var value = getEnvironmentVariable(name);
        return string.IsNullOrWhiteSpace(value) ? null : value;
    }
}
