using System.Net;
using System.Text.RegularExpressions;
using BTCPayServer.Plugins.Bark.Services;
using Microsoft.Extensions.DependencyInjection;

namespace BTCPayServer.Plugins.Bark.Tests;

[Collection("host")]
public class CheckoutTests(BarkHostFixture host)
{
    [Fact]
    public async Task ArkCheckoutShowsPromptLinkAndView()
    {
        using var client = await host.SignInAsync();
        var storeId = await SetUpStoreAsync(client, "Ark checkout");
        var invoiceId = await CreateInvoiceAsync(client, storeId, 10m);
        var page = await client.GetStringAsync($"/i/{invoiceId}?paymentMethodId=BTC-ARK");
        var address = Regex.Match(page, "<code id=\"address\">([^<]+)</code>").Groups[1].Value;
        Assert.StartsWith("tark1", address);
        Assert.Contains("data-component=\"BarkCheckout\"", page);
        Assert.Contains("Vue.component(", page);
        Assert.Matches("bitcoin:[^\"]*ark=" + address, page);
    }

    private async Task<string> SetUpStoreAsync(HostClient client, string name)
    {
        var storeId = await client.CreateStoreAsync(name);
        var setup = $"/stores/{storeId}/plugins/bark/setup";
        using var response = await client.PostFormAsync(setup, setup, new()
        {
            ["WalletSource"] = "New",
            ["PaymentsEnabled"] = "true"
        });
        Assert.True(response.StatusCode == HttpStatusCode.Redirect, await response.Content.ReadAsStringAsync());
        // The daemon starts on the first call for the store's wallet, as any wallet page makes it.
        (await host.App.Services.GetRequiredService<IElnevanApiFactory>().GetApisAsync(storeId)).Dispose();
        return storeId;
    }

    private static async Task<string> CreateInvoiceAsync(HostClient client, string storeId, decimal amountUsd)
    {
        var create = $"/stores/{storeId}/invoices/create";
        using var response = await client.PostFormAsync(create, create, new()
        {
            ["Amount"] = amountUsd.ToString(System.Globalization.CultureInfo.InvariantCulture),
            ["Currency"] = "USD"
        });
        Assert.True(response.StatusCode == HttpStatusCode.Redirect, await response.Content.ReadAsStringAsync());
        return Regex.Match(response.Headers.Location!.ToString(), "i/([^/?]+)").Groups[1].Value;
    }
}
