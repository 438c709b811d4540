/*
 * Integration tests on the shared host for notifications raised by Ark sends, labels saved against
 * an on-chain address before it is paid, and the label editor of the transaction details dialog.
 * Each test makes its own store and wallet through BarkSetup, and JSON posts take the antiforgery
 * token from that store's settings page, so the store id is passed beside the URL. Labels are
 * checked on the home page, the recent-transactions widget and the Labels column of the "Bark
 * Wallet" report.
 */
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace BTCPayServer.Plugins.Bark.Tests;

/// <summary>Send notifications, on-chain receive labels, and the details dialog's label editor.</summary>
[Collection("host")]
public class LabelNotifyTests(BarkHostFixture host)
{
    /// <summary>
    /// 100,000 sats fund the wallet: 3,000 goes out, while 10,000,000 is more than it holds and
    /// fails, yet both posts answer with a redirect.
    /// </summary>
    [Fact]
    public async Task SentAndFailedSendsEachRaiseTheirNotification()
    {
        var (client, storeId) = await NewWalletAsync("Notify");
        await host.PayAsync(storeId, await AddressAsync(client, storeId, "arkAddress"), 100_000);
        var send = $"{Bark(storeId)}/send";
        foreach (var amount in new[] { 3_000, 10_000_000 })
        {
            using var response = await client.PostFormAsync(send, send, new()
            {
                ["StoreId"] = storeId, ["Destination"] = "shop@example.com", ["AmountSat"] = $"{amount}", ["SendSource"] = "ark", ["SelectedLabels"] = ""
            });
            // On any other status the response body becomes the failure message.
            Assert.True(response.StatusCode == HttpStatusCode.Redirect, await response.Content.ReadAsStringAsync());
        }

        // Each lists its outcome's body and links to the store's wallet.
        var list = WebUtility.HtmlDecode(await client.GetStringAsync("/notifications"));
        // Finds a notification row by its identifier, then the body inside that row, then a link
        // to the wallet in the next cell; amounts use N0 in the current culture and the
        // destination appears cut short.
        string Row(string identifier, string body) =>
            $"<tr data-identifier=\"{identifier}\">(?:(?!</tr>)[\\s\\S])*?{Regex.Escape(body)}</td>\\s*<td>\\s*<a href=\"{Bark(storeId)}\">";
        Assert.Matches(Row("bark-send_success", $"Ark payment of {3_000:N0} sats sent to shop@examp.."), list);
        Assert.Matches(Row("bark-send_failed", $"Ark payment of {10_000_000:N0} sats to shop@examp.. failed"), list);
    }

    [Fact]
    public async Task OnchainReceivePaidAfterItsLabelWasSavedShowsTheLabel()
    {
        // The label saved before payment shows once the payment is mined, on the home page and in
        // the report.
        var (client, storeId) = await NewWalletAsync("On-chain label");
        var onchain = await AddressAsync(client, storeId, "onchainAddress");
        using (var saved = await SendJsonAsync(client, storeId, $"{Bark(storeId)}/receive/labels", new { onchainAddress = onchain, labels = new[] { "deposit" } }))
            saved.EnsureSuccessStatusCode();
        await host.PayAsync(storeId, onchain, 40_000);
        await host.MineAsync(storeId, 1);

        Assert.Contains("<span>deposit</span>", await client.GetStringAsync(Bark(storeId)));
        Assert.Contains("deposit", await ReportLabelsAsync(client, storeId));
    }

    /// <summary>
    /// The editor's attributes give the fetch and save routes and the object's id and type; each
    /// save replaces the row's whole label set, which then reaches the home page, the
    /// recent-transactions widget and the report.
    /// </summary>
    [Fact]
    public async Task DetailsDialogEditsTheRowsLabelsInTheStoresLabelStore()
    {
        var (client, storeId) = await NewWalletAsync("Label editor");
        var ark = await AddressAsync(client, storeId, "arkAddress");
        using (var saved = await SendJsonAsync(client, storeId, $"{Bark(storeId)}/receive/labels", new { arkAddress = ark, labels = new[] { "tips" } }))
            saved.EnsureSuccessStatusCode();
        await host.PayAsync(storeId, ark, 21_000);

        // The row's editor starts with the label the receive saved.
        var page = WebUtility.HtmlDecode(await client.GetStringAsync(Bark(storeId)));
        // Reads an attribute from the first element whose class ends in bark-label-editor; only
        // one row exists here.
        string Attribute(string name) => Regex.Match(page, $"bark-label-editor\"[^>]*?{name}=\"([^\"]*)\"", RegexOptions.Singleline).Groups[1].Value;
        Assert.Equal("tips", Regex.Match(page, "value=\"([^\"]*)\"\\s+class=\"only-for-js").Groups[1].Value);
        var (fetchUrl, saveUrl, objectId) = (Attribute("data-fetch-url"), Attribute("data-save-url"), Attribute("data-object-id"));

        async Task SaveAsync(params string[] labels)
        {
            using var response = await SendJsonAsync(client, storeId, saveUrl, new { id = objectId, type = Attribute("data-object-type"), labels });
            response.EnsureSuccessStatusCode();
        }
        await SaveAsync("tips", "rent");
        var offered = JsonDocument.Parse(await client.GetStringAsync(fetchUrl)).RootElement;
        // The fetch lists rent before tips, while the report keeps the saved order, "tips, rent".
        Assert.Equal(new[] { "rent", "tips" }, offered.EnumerateArray().Select(l => l.GetProperty("text").GetString()).ToArray());
        Assert.Contains("<span>rent</span>", await client.GetStringAsync(Bark(storeId)));
        Assert.Contains("rent", await client.GetStringAsync($"{Bark(storeId)}/dashboard/recent-transactions"));
        Assert.Contains("tips, rent", await ReportLabelsAsync(client, storeId));

        // Saving only rent removes tips from the row.
        await SaveAsync("rent");
        page = await client.GetStringAsync(Bark(storeId));
        Assert.Contains("<span>rent</span>", page);
        Assert.DoesNotContain("<span>tips</span>", page);
    }

    private static string Bark(string storeId) => $"/stores/{storeId}/plugins/bark";

    /// <summary>A signed-in client and a new store with its Bark wallet.</summary>
    private async Task<(HostClient Client, string StoreId)> NewWalletAsync(string name)
    {
        var client = await host.SignInAsync();
        return (client, await BarkSetup.NewWalletAsync(host, client, name));
    }

    /// <summary>
    /// Asks for fresh addresses without an amount and returns the one named by kind, arkAddress or
    /// onchainAddress.
    /// </summary>
    private static async Task<string> AddressAsync(HostClient client, string storeId, string kind)
    {
        using var response = await SendJsonAsync(client, storeId, $"{Bark(storeId)}/receive/addresses", new { amountSat = 0 });
        return JsonDocument.Parse(await response.Content.ReadAsStringAsync()).RootElement.GetProperty(kind).GetString()!;
    }

    /// <summary>The labels column of the wallet report's rows.</summary>
    private static async Task<string?[]> ReportLabelsAsync(HostClient client, string storeId)
    {
        var report = JsonDocument.Parse(await client.GetStringAsync($"/stores/{storeId}/reports?viewName=Bark%20Wallet")).RootElement;
        // The Labels column's index is the number of fields before it.
        var column = report.GetProperty("fields").EnumerateArray().TakeWhile(f => f.GetProperty("Name").GetString() != "Labels").Count();
        return [.. report.GetProperty("data").EnumerateArray().Select(row => row[column].GetString())];
    }

    /// <summary>Posts JSON as the pages' scripts do, with the settings page's antiforgery token.</summary>
    private static Task<HttpResponseMessage> SendJsonAsync(HostClient client, string storeId, string url, object body) =>
        client.PostJsonAsync($"{Bark(storeId)}/settings", url, body);
}
