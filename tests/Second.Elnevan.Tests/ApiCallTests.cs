/*
 * Runs the generated Api classes through the same ConfigureApi registration a caller uses, over a
 * handler that answers every request with one fixed status and body and records what was sent.
 * Start builds a new host per test, so each test has its own handler and token. The tests check
 * the request line and bearer header, check that each status fills only its own typed accessor,
 * and check that a 429 keeps the token from the next call.
 */
using System.Net;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Second.Elnevan.Api;
using Second.Elnevan.Client;
using Second.Elnevan.Extensions;

namespace Second.Elnevan.Tests;

/// <summary>Real Api classes, registered through ConfigureApi/AddApi, over a handler that answers with a fixed status.</summary>
public class ApiCallTests
{
    /// <summary>
    /// Every request gets a new response with the same status and JSON body. Seen keeps one "METHOD
    /// path authorization" line per request, in the order the requests arrived.
    /// </summary>
    private sealed class StubHandler(HttpStatusCode status, string body) : HttpMessageHandler
    {
        public List<string> Seen { get; } = new();

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Seen.Add($"{request.Method} {request.RequestUri!.PathAndQuery} {request.Headers.Authorization}");
            return Task.FromResult(new HttpResponseMessage(status) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
        }
    }

    private static (IServiceProvider, StubHandler) Start(HttpStatusCode status, string body, TimeSpan? tokenTimeout = null)
    {
        var handler = new StubHandler(status, body);
        var builder = Host.CreateApplicationBuilder();
        // The handler is installed as the primary handler of the API HTTP clients, so no request
        // leaves the process. tokenTimeout is passed on to the bearer token.
        builder.ConfigureApi(options => options
            .AddTokens(new BearerToken("secret", tokenTimeout))
            .AddApiHttpClients(c => c.BaseAddress = new Uri("http://elnevan.test:3535"), b => b.ConfigurePrimaryHttpMessageHandler(() => handler)));
        return (builder.Build().Services, handler);
    }

    [Theory]
    [InlineData(HttpStatusCode.BadRequest)]
    [InlineData(HttpStatusCode.NotFound)]
    [InlineData(HttpStatusCode.InternalServerError)]
    public async Task Each_status_opens_only_its_own_branch(HttpStatusCode status)
    {
        var (services, handler) = Start(status, """{"message":"nope"}""");

        using var response = await services.GetRequiredService<IWalletApi>().GetVtxoAsync("v1");

        Assert.Equal(["GET /api/v1/wallet/vtxos/v1 Bearer secret"], handler.Seen);
        Assert.Equal(status, response.StatusCode);
        // IsOk is false for all three inlined statuses. Each accessor yields the parsed message
        // only when the status matches its own, and null otherwise.
        Assert.Equal(status == HttpStatusCode.OK, response.IsOk);
        Assert.Equal(status == HttpStatusCode.BadRequest ? "nope" : null, response.BadRequest()?.Message);
        Assert.Equal(status == HttpStatusCode.NotFound ? "nope" : null, response.NotFound()?.Message);
        Assert.Equal(status == HttpStatusCode.InternalServerError ? "nope" : null, response.InternalServerError()?.Message);
    }

    [Fact]
    public async Task WalletExists_takes_the_token_its_siblings_take()
    {
        var (services, handler) = Start(HttpStatusCode.OK, "{}");

        using var response = await services.GetRequiredService<IWalletApi>().WalletExistsAsync();

        Assert.True(response.IsOk);
        Assert.Equal(["GET /api/v1/wallet Bearer secret"], handler.Seen);
    }

    [Theory]
    [InlineData(HttpStatusCode.OK, true)]
    [InlineData(HttpStatusCode.TooManyRequests, false)]
    public async Task A_429_holds_the_token_back(HttpStatusCode status, bool nextCallGoesOut)
    {
        var (services, handler) = Start(status, """{"tip_height":900}""", TimeSpan.FromSeconds(1));
        var bitcoin = services.GetRequiredService<IBitcoinApi>();

        using var first = await bitcoin.TipAsync();
        Assert.Equal(status, first.StatusCode);

        // After a 200, the 1-second token is free again within 1.6 s and the second call goes out.
        // After a 429 it is held longer, so the call waits until it is cancelled and the handler
        // sees only one request.
        using var cancel = new CancellationTokenSource(TimeSpan.FromMilliseconds(1600));
        var next = bitcoin.TipAsync(cancel.Token);
        if (nextCallGoesOut)
            Assert.Equal(900, (await next).Ok()!.TipHeight);
        else
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => next);
        Assert.Equal(nextCallGoesOut ? 2 : 1, handler.Seen.Count);
    }
}
