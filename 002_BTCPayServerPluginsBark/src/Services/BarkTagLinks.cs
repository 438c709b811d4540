using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;

namespace BTCPayServer.Plugins.Bark.Services;

/// <summary>
/// Builds scheme/host/pathbase-aware URLs for store-scope Invoice/App/PaymentRequest tags.
/// </summary>
public sealed class BarkTagLinks : IBarkTagLinks
{
    private readonly LinkGenerator _linkGenerator;
    private readonly HttpRequest _request;

    /// <summary>
    /// Scheme, host and path base are read from this request on every call, so links come out
    /// absolute and keep any path prefix the site runs under.
    /// </summary>
    public BarkTagLinks(LinkGenerator linkGenerator, HttpRequest request)
    {
        _linkGenerator = linkGenerator;
        _request = request;
    }

    /// <summary>Returns a link builder that yields no links (so tags drop their link satellite) for a null
    /// linkGenerator or request, e.g. in headless unit tests that construct these services directly.</summary>
    public static IBarkTagLinks For(LinkGenerator? linkGenerator, HttpRequest? request)
        => linkGenerator is null || request is null
            ? NoBarkTagLinks.Instance
            : new BarkTagLinks(linkGenerator, request);

    public string? Invoice(string invoiceId)
        => _linkGenerator.InvoiceLink(invoiceId, _request.Scheme, _request.Host, _request.PathBase);

    public string? App(string appId)
        => _linkGenerator.AppLink(appId, _request.Scheme, _request.Host, _request.PathBase);

    public string? PaymentRequest(string paymentRequestId)
        => _linkGenerator.PaymentRequestLink(paymentRequestId, _request.Scheme, _request.Host, _request.PathBase);
}

/// <summary>
/// Used by For when the generator or request is null; every method returns null, so tags render
/// without links instead of failing.
/// </summary>
public sealed class NoBarkTagLinks : IBarkTagLinks
{
    public static readonly NoBarkTagLinks Instance = new();

    public string? Invoice(string invoiceId)
        => null;

    public string? App(string appId)
        => null;

    public string? PaymentRequest(string paymentRequestId)
        => null;
}
