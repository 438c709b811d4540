// Stands in for the Branta client: destination proofs kept by this process, looked up without the network.
using System.Collections.Concurrent;
using Microsoft.Extensions.DependencyInjection;

namespace Branta;

/// <summary>
/// Keeps proofs in a process-local dictionary keyed by the trimmed destination, ignoring case, so
/// GetPaymentsAsync returns only payments added through AddPaymentAsync in the same process, and
/// the environment option is registered but never read.
/// </summary>
public enum BrantaEnvironment { Production }

public class BrantaApiOptions
{
    public BrantaEnvironment Environment { get; set; } = BrantaEnvironment.Production;
}

public class BrantaDestination
{
    public string Value { get; set; } = "";
}

// A platform's published statement that it shows these destinations to its payers.
public class BrantaPayment
{
    public List<BrantaDestination> Destinations { get; set; } = new();
    public string? Description { get; set; }
    public string? Platform { get; set; }
    public string? PlatformLogoUrl { get; set; }
    public string? PlatformLogoLightUrl { get; set; }
    public DateTimeOffset CreatedAt { get; set; } = DateTimeOffset.UtcNow;
    public string? VerifyUrl { get; set; }
}

public interface IBrantaClient
{
    Task<IReadOnlyList<BrantaPayment>> GetPaymentsAsync(string destination, CancellationToken cancellationToken = default);
    Task AddPaymentAsync(BrantaPayment payment, CancellationToken cancellationToken = default);
}

// Proofs are kept in memory and matched on the exact destination (case-insensitively for bech32 text).
public class BrantaClient : IBrantaClient
{
    private readonly ConcurrentDictionary<string, List<BrantaPayment>> _payments = new(StringComparer.OrdinalIgnoreCase);

    public Task<IReadOnlyList<BrantaPayment>> GetPaymentsAsync(string destination, CancellationToken cancellationToken = default)
    {
        cancellationToken.ThrowIfCancellationRequested();
        IReadOnlyList<BrantaPayment> found = _payments.TryGetValue(destination.Trim(), out var list) ? list.ToArray() : [];
        return Task.FromResult(found);
    }

    public Task AddPaymentAsync(BrantaPayment payment, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(payment);
        if (payment.Destinations.Count == 0)
            throw new ArgumentException("A payment needs at least one destination", nameof(payment));
        foreach (var destination in payment.Destinations)
            _payments.AddOrUpdate(destination.Value.Trim(), _ => [payment], (_, list) => { lock (list) list.Add(payment); return list; });
        return Task.CompletedTask;
    }
}

public static class BrantaServiceCollectionExtensions
{
    public static IServiceCollection ConfigureBrantaServices(this IServiceCollection services, BrantaApiOptions options)
    {
        services.AddSingleton(options);
        services.AddSingleton<IBrantaClient, BrantaClient>();
        return services;
    }
}
