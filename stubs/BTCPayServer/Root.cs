// Stands in for BTCPay Server's root helpers: HttpContext/WebSocket extensions, the event aggregator, derivation settings.
using System.Collections.Concurrent;
using System.Net;
using System.Net.WebSockets;
using System.Security.Claims;
using System.Text;
using BTCPayServer.Client;
using BTCPayServer.Data;
using BTCPayServer.Services;
using BTCPayServer.Services.Invoices;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using NBXplorer.DerivationStrategy;

namespace BTCPayServer;

public static class Extensions
{
    internal const string StoreKey = "BTCPAY.STOREDATA";
    internal const string InvoiceKey = "BTCPAY.INVOICEDATA";

    public static StoreData? GetStoreData(this HttpContext ctx) => ctx.Items.TryGetValue(StoreKey, out var s) ? s as StoreData : null;
    public static StoreData? GetStoreDataOrNull(this HttpContext ctx) => ctx.GetStoreData();
    public static void SetStoreData(this HttpContext ctx, StoreData store) => ctx.Items[StoreKey] = store;
    public static InvoiceEntity? GetInvoiceDataOrNull(this HttpContext ctx) => ctx.Items.TryGetValue(InvoiceKey, out var i) ? i as InvoiceEntity : null;
    public static void SetInvoiceData(this HttpContext ctx, InvoiceEntity invoice) => ctx.Items[InvoiceKey] = invoice;

    // True for names and addresses that stay on this machine or a private network.
    public static bool IsLocalNetwork(string dnsHost)
    {
        if (string.IsNullOrWhiteSpace(dnsHost))
            return true;
        var host = dnsHost.Trim('[', ']');
        if (host.Equals("localhost", StringComparison.OrdinalIgnoreCase) || host.EndsWith(".localhost", StringComparison.OrdinalIgnoreCase)
            || host.EndsWith(".local", StringComparison.OrdinalIgnoreCase) || host.EndsWith(".internal", StringComparison.OrdinalIgnoreCase)
            || host.EndsWith(".lan", StringComparison.OrdinalIgnoreCase) || !host.Contains('.') && !host.Contains(':'))
            return true;
        if (!IPAddress.TryParse(host, out var ip))
            return false;
        if (IPAddress.IsLoopback(ip) || ip.Equals(IPAddress.Any) || ip.Equals(IPAddress.IPv6Any))
            return true;
        if (ip.IsIPv4MappedToIPv6)
            ip = ip.MapToIPv4();
        var b = ip.GetAddressBytes();
        if (b.Length == 4)
            return b[0] == 10 || b[0] == 127 || (b[0] == 172 && b[1] >= 16 && b[1] <= 31) || (b[0] == 192 && b[1] == 168)
                   || (b[0] == 169 && b[1] == 254) || (b[0] == 100 && b[1] >= 64 && b[1] <= 127);
        return ip.IsIPv6LinkLocal || ip.IsIPv6SiteLocal || ip.IsIPv6UniqueLocal;
    }

    // Only the server admin may create a hot wallet unless the server policy allows it for everyone.
    public static Task<HotWalletPermissions> CanUseHotWallet(this IAuthorizationService authorizationService, PoliciesSettings policies, ClaimsPrincipal user)
        => Task.FromResult(new HotWalletPermissions(user.IsInRole(Roles.ServerAdmin) || policies.AllowHotWalletForAll));

    public static async Task SendMessageAsync(this WebSocket socket, string message, CancellationToken cancellationToken = default)
        => await socket.SendAsync(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text, true, cancellationToken);

    public static async Task CloseSocket(this WebSocket socket)
    {
        try
        {
            if (socket.State == WebSocketState.Open)
            {
                using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", cts.Token);
            }
        }
        catch { }
        finally { socket.Dispose(); }
    }

    // Waits for the next message, sending a ping frame every 30 seconds while the peer is quiet.
    public static async Task<WebSocketReceiveResult> ReceiveAndPingAsync(this WebSocket socket, ArraySegment<byte> buffer, CancellationToken cancellationToken)
    {
        var receive = socket.ReceiveAsync(buffer, cancellationToken);
        while (true)
        {
            var done = await Task.WhenAny(receive, Task.Delay(TimeSpan.FromSeconds(30), cancellationToken));
            if (done == receive)
                return await receive;
            cancellationToken.ThrowIfCancellationRequested();
            await socket.SendAsync(Array.Empty<byte>(), WebSocketMessageType.Binary, true, cancellationToken);
        }
    }
}

public record HotWalletPermissions(bool CanCreateHotWallet);

public class EventAggregator
{
    private readonly ConcurrentDictionary<Type, ConcurrentDictionary<Guid, Func<object, Task>>> _handlers = new();
    private readonly ILogger<EventAggregator>? _logger;

    public EventAggregator(ILogger<EventAggregator>? logger = null) => _logger = logger;

    // Each handler runs on the thread pool; a failing handler is logged and does not stop the others.
    public void Publish<T>(T evt)
    {
        if (evt is null)
            return;
        foreach (var (type, handlers) in _handlers)
        {
            if (!type.IsInstanceOfType(evt))
                continue;
            foreach (var handler in handlers.Values)
                _ = Task.Run(async () =>
                {
                    try { await handler(evt); }
                    catch (Exception ex) { _logger?.LogError(ex, "Event handler failed for {Event}", typeof(T).Name); }
                });
        }
    }

    public IDisposable SubscribeAsync<T>(Func<T, Task> handler)
    {
        var id = Guid.NewGuid();
        var handlers = _handlers.GetOrAdd(typeof(T), _ => new());
        handlers[id] = o => handler((T)o);
        return new Unsubscriber(() => handlers.TryRemove(id, out _));
    }

    public IDisposable Subscribe<T>(Action<T> handler) => SubscribeAsync<T>(e => { handler(e); return Task.CompletedTask; });

    private sealed class Unsubscriber(Action dispose) : IDisposable
    {
        public void Dispose() => dispose();
    }
}

public class DerivationSchemeSettings
{
    public DerivationStrategyBase? AccountDerivation { get; set; }
    public string? Label { get; set; }
}

// Label colours: a stable colour for a text, and a readable text colour on a background.
public class ColorPalette
{
    private static readonly string[] Colors =
    [
        "#51b13e", "#1e7a44", "#2f9cd4", "#1f5c8a", "#8e44ad", "#c0392b",
        "#e67e22", "#f1c40f", "#16a085", "#7f8c8d", "#d35400", "#2c3e50"
    ];

    public static ColorPalette Default { get; } = new();

    public string DeterministicColor(string text)
    {
        var hash = System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(text ?? ""));
        return Colors[hash[0] % Colors.Length];
    }

    // Black on light backgrounds, white on dark ones, by relative luminance; an unreadable colour gets black.
    public string TextColor(string backgroundColor)
    {
        var hex = (backgroundColor ?? "").TrimStart('#');
        if (hex.Length == 3)
            hex = string.Concat(hex.Select(c => $"{c}{c}"));
        if (hex.Length != 6 || !int.TryParse(hex, System.Globalization.NumberStyles.HexNumber, null, out var rgb))
            return "#000";
        double Channel(int shift)
        {
            var c = ((rgb >> shift) & 0xff) / 255.0;
            return c <= 0.03928 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4);
        }
        var luminance = 0.2126 * Channel(16) + 0.7152 * Channel(8) + 0.0722 * Channel(0);
        return luminance > 0.179 ? "#000" : "#fff";
    }
}

// Absolute links to the host's pages for invoices, apps and payment requests.
public static class LinkGeneratorExtensions
{
    public static string? InvoiceLink(this LinkGenerator linkGenerator, string invoiceId, string scheme, HostString host, string? pathBase)
        => linkGenerator.GetUriByAction("Checkout", "UIInvoices", new { invoiceId }, scheme, host, pathBase);

    // This stand-in has no apps or payment requests, so there is no page to link to.
    public static string? AppLink(this LinkGenerator linkGenerator, string appId, string scheme, HostString host, string? pathBase) => null;

    /// <summary>
    /// This stub always gives null here too, whereas the host returns the absolute address of the
    /// payment request's public page, so callers must cope with a missing link.
    /// </summary>
    public static string? PaymentRequestLink(this LinkGenerator linkGenerator, string paymentRequestId, string scheme, HostString host, string? pathBase) => null;
}
