namespace BTCPayServer.Plugins.Bark.Tests;

[Collection("host")]
public class SetupTests(BarkHostFixture host)
{
    [Fact]
    public async Task SetupPageShows()
    {
        using var client = await host.SignInAsync();
        var storeId = await client.CreateStoreAsync("Setup");
        var page = await client.GetStringAsync($"/stores/{storeId}/plugins/bark/setup");
        Assert.Contains("form", page);
    }
}
