/*
 * Drives the Send, Receive and VTXO pages the way their scripts do. Each test signs in and sets up
 * a fresh store wallet, then fetches a page and reads its data-*-url attributes with DataUrls. It
 * then calls those URLs with the query strings or JSON bodies the scripts build. JSON posts go
 * through SendJsonAsync, which takes its request-verification token from the receive page; the
 * VTXO test copies the token from its own page by hand. Each test owns the HostClient that
 * NewWalletAsync hands back and disposes it when it ends.
 */
using System.Net;
using System.Net.WebSockets;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace BTCPayServer.Plugins.Bark.Tests;

/// <summary>The Send, Receive and VTXO pages name the JSON endpoints their scripts call, and each answers the call as the script makes it.</summary>
[Collection("host")]
public class PageScriptTests(BarkHostFixture host)
{
    [Fact]
    public async Task SendPageChecksTheDestinationAndItsFee()
    {
        var (client, storeId) = await NewWalletAsync("Send script");
        // The discard-named variable exists only so the client is disposed when the test method
        // returns.
        using var _c = client;
        // DataUrls keys each URL by the word between data- and -url, so urls["resolve"] comes from
        // a data-resolve-url attribute. A name that appears twice in the page would make
        // ToDictionary throw.
        var urls = DataUrls(await client.GetStringAsync($"{Bark(storeId)}/send"));
        Assert.Equal($"{Bark(storeId)}/send/resolve-destination", urls["resolve"]);
        Assert.Equal($"{Bark(storeId)}/send/verify-destination", urls["verify"]);
        Assert.Equal($"{Bark(storeId)}/send-fee", urls["fee"]);

        // The receive endpoint supplies one of the store's own Ark addresses, giving the three
        // send checks below a destination the store itself issued.
        var ark = (await PostJsonAsync(client, storeId, $"{Bark(storeId)}/receive/addresses", new { amountSat = 0, arkOnly = true })).GetProperty("arkAddress").GetString();
        // All three endpoints take the same query the send script builds from the form:
        // destination, source and amount.
        var query = $"?destination={ark}&sendSource=ark&amountSat=3000";
        Assert.Equal("Ark", (await GetJsonAsync(client, urls["resolve"] + query)).GetProperty("kind").GetString());
        Assert.True((await GetJsonAsync(client, urls["verify"] + query)).GetProperty("enabled").GetBoolean());
        var fee = await GetJsonAsync(client, urls["fee"] + query);
        // For an Ark-to-Ark send the fee is 0 and the gross equals the 3,000 sat asked for.
        // Comparing one tuple reports both numbers when either differs.
        Assert.Equal((0, 3_000), (fee.GetProperty("feeSat").GetInt64(), fee.GetProperty("grossAmountSat").GetInt64()));
        // The script shows the field's error that the endpoint names.
        var mistake = await GetJsonAsync(client, urls["resolve"] + "?destination=bitcoin:%3Famount%3Dabc&sendSource=ark");
        // The URL-encoded destination is bitcoin:?amount=abc, whose amount does not parse. The
        // endpoint returns the message together with the form field (AmountSat) the script marks.
        Assert.Equal(("Payment link amount is invalid", "AmountSat"), (mistake.GetProperty("error").GetString(), mistake.GetProperty("errorField").GetString()));
    }

    [Fact]
    public async Task ReceivePagePostsWithItsOwnTokenAndOpensTheSocket()
    {
        var (client, storeId) = await NewWalletAsync("Receive script");
        using var _c = client;
        var urls = DataUrls(await client.GetStringAsync($"{Bark(storeId)}/receive"));
        Assert.Equal($"{Bark(storeId)}/ws", urls["ws"]);

        // 150,000 sat appears in the BIP21 link as 150,000 / 100,000,000 = 0.0015 BTC.
        var fresh = await PostJsonAsync(client, storeId, urls["addresses"], new { amountSat = 150_000, arkOnly = false });
        Assert.Contains("amount=0.0015", fresh.GetProperty("bip21").GetString());
        var invoice = await PostJsonAsync(client, storeId, urls["invoice"], new { amountSat = 2_000, arkAddress = fresh.GetProperty("arkAddress").GetString() });
        // lnbcrt is the BOLT11 prefix of regtest invoices.
        Assert.StartsWith("lnbcrt", invoice.GetProperty("paymentRequest").GetString());
        // The labels post only has to succeed. PostJsonAsync asserts the status and returns
        // default for an empty body, so nothing is read from the result.
        await PostJsonAsync(client, storeId, urls["labels"], new { arkAddress = fresh.GetProperty("arkAddress").GetString(), labels = new[] { "tips" } });
        // SendJsonAsync is used so the body can be read whatever the status; PostJsonAsync would
        // assert it as a success first.
        using (var negative = await SendJsonAsync(client, storeId, urls["addresses"], new { amountSat = -5, arkOnly = false }))
            Assert.Contains("Amount cannot be negative", await negative.Content.ReadAsStringAsync());

        using var socket = new ClientWebSocket();
        // The handshake goes through the signed-in client's HttpClient, so it is made in the
        // page's session. The host and port come from the fixture, with the scheme swapped to ws.
        await socket.ConnectAsync(new Uri($"ws://{host.BaseAddress.Authority}{urls["ws"]}"), client.Http, CancellationToken.None);
        Assert.Equal(WebSocketState.Open, socket.State);
    }

    [Fact]
    public async Task VtxoPageTakesAnOffboardAddressAndItsFee()
    {
        var (client, storeId) = await NewWalletAsync("Vtxo script");
        using var _c = client;
        // Two payments of 20,000 and 30,000 sat, each to a fresh Ark address, give the VTXO list
        // funds that add up to 50,000 sat.
        foreach (var amount in new[] { 20_000, 30_000 })
            await host.PayAsync(storeId, (await PostJsonAsync(client, storeId, $"{Bark(storeId)}/receive/addresses", new { amountSat = 0, arkOnly = true })).GetProperty("arkAddress").GetString()!, amount);
        var page = await client.GetStringAsync($"{Bark(storeId)}/tools/vtxos");
        var urls = DataUrls(page);
        // The VTXO ids are the values of the inputs named selectedItems, the field the page's
        // script collects.
        var ids = Regex.Matches(page, "name=\"selectedItems\" value=\"([^\"]+)\"").Select(m => m.Groups[1].Value).ToList();

        // The address endpoint takes a form post, not JSON, so the token is taken by hand from
        // this page with HostClient.Token.
        using var request = new HttpRequestMessage(HttpMethod.Post, urls["address"]) { Content = new FormUrlEncodedContent([new("source", "bark")]) };
        request.Headers.Add("RequestVerificationToken", HostClient.Token(page));
        using var response = await client.Http.SendAsync(request);
        var address = JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.GetProperty("address").GetString();

        // Every id is escaped and repeated as its own vtxoIds parameter. With both VTXOs selected
        // the gross is 20,000 + 30,000 = 50,000 sat.
        var fee = await GetJsonAsync(client, $"{urls["fee"]}?address={address}&{string.Join("&", ids.Select(id => "vtxoIds=" + Uri.EscapeDataString(id)))}");
        Assert.Equal(50_000, fee.GetProperty("grossAmountSat").GetInt64());
        // With no vtxoIds at all, the endpoint's message is read through GetAsync so the body is
        // available whatever the status.
        using var none = await client.GetAsync($"{urls["fee"]}?address={address}");
        Assert.Contains("No VTXOs selected.", await none.Content.ReadAsStringAsync());
    }

    private static string Bark(string storeId) => $"/stores/{storeId}/plugins/bark";

    /// <summary>The data-*-url attributes of a page, by the name before "-url".</summary>
    private static Dictionary<string, string> DataUrls(string page) =>
        Regex.Matches(page, "data-([a-z]+)-url=\"([^\"]+)\"").ToDictionary(m => m.Groups[1].Value, m => WebUtility.HtmlDecode(m.Groups[2].Value));

    /// <summary>
    /// Signs in a new client and sets up a store wallet through BarkSetup. The caller owns the
    /// returned client and must dispose it.
    /// </summary>
    private async Task<(HostClient Client, string StoreId)> NewWalletAsync(string name)
    {
        var client = await host.SignInAsync();
        return (client, await BarkSetup.NewWalletAsync(host, client, name));
    }

    /// <summary>
    /// Clone gives an element that no longer depends on the parsed document.
    /// </summary>
    private static async Task<JsonElement> GetJsonAsync(HostClient client, string url)
        => JsonDocument.Parse(await client.GetStringAsync(url)).RootElement.Clone();

    /// <summary>Posts JSON as the receive page's script does, with the token the receive page carries in the header.</summary>
    private static Task<HttpResponseMessage> SendJsonAsync(HostClient client, string storeId, string url, object body) =>
        client.PostJsonAsync($"{Bark(storeId)}/receive", url, body);

    /// <summary>
    /// Fails the test with method, URL, status code and body when the post does not succeed. An
    /// empty body returns a default JsonElement, which callers must not read properties from.
    /// </summary>
    private static async Task<JsonElement> PostJsonAsync(HostClient client, string storeId, string url, object body)
    {
        using var response = await SendJsonAsync(client, storeId, url, body);
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(response.IsSuccessStatusCode, $"POST {url}: {(int)response.StatusCode} {text}");
        return text.Length == 0 ? default : JsonDocument.Parse(text).RootElement.Clone();
    }
}
