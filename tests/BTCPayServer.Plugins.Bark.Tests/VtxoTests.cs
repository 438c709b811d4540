using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;
using BTCPayServer.Plugins.Bark.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace BTCPayServer.Plugins.Bark.Tests;

/// <summary>The VTXO page, the actions on a selection, offboard, emergency exit and the background refresh.</summary>
[Collection("host")]
public class VtxoTests(BarkHostFixture host)
{
    /// <summary>A store with a new Bark wallet (set up as the Setup view posts it), paid one VTXO per amount.</summary>
    private async Task<(HostClient Client, string StoreId, string Page)> StoreWithVtxosAsync(string name, params long[] amounts)
    {
        var client = await host.SignInAsync();
        var storeId = await client.CreateStoreAsync(name);
        var setup = $"/stores/{storeId}/plugins/bark/setup";
        using (var response = await client.PostFormAsync(setup, setup, new()
               {
                   ["BarkServerAddress"] = $"http://127.0.0.1:{host.ArkPort}",
                   ["BitcoinNodeAddress"] = $"http://127.0.0.1:{host.ArkPort + 1}",
                   ["WalletSource"] = "New"
               }))
            Assert.Equal(HttpStatusCode.Redirect, response.StatusCode);
        await using (var apis = await Factory.GetApisAsync(storeId))
        {
            foreach (var amount in amounts)
                await host.PayAsync(storeId, (await apis.Wallet.AddressAsync()).Ok()!.Address, amount);
        }
        return (client, storeId, $"/stores/{storeId}/plugins/bark/tools/vtxos");
    }

    private IElnevanApiFactory Factory => host.App.Services.GetRequiredService<IElnevanApiFactory>();

    private T Hosted<T>() => host.App.Services.GetServices<IHostedService>().OfType<T>().Single();

    private static List<string> Selectable(string page) =>
        Regex.Matches(page, "name=\"selectedItems\" value=\"([^\"]+)\"").Select(m => m.Groups[1].Value).ToList();

    private static async Task<string> NotificationsAsync(HostClient client) => await client.GetStringAsync("/notifications");

    [Fact]
    public async Task VtxoPageListsTheCoinsWithTotals()
    {
        var (client, _, page) = await StoreWithVtxosAsync("Vtxo page", 20_000, 30_000);
        using var _c = client;
        var html = await client.GetStringAsync(page);
        Assert.Equal(2, Selectable(html).Count);
        Assert.Contains("Ark balance: 50000 sats", html);
        Assert.Contains("Next round: ", html);
    }
}
