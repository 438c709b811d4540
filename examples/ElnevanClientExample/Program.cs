// The client library's example: registers the Second.Elnevan client as a caller does and, against a
// running elnevan daemon (or its stand-in), creates a wallet and prints its addresses and balance.
// Usage: dotnet run --project examples/ElnevanClientExample -- http://127.0.0.1:3535 [regtest|signet|mutinynet|mainnet]
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Second.Elnevan.Api;
using Second.Elnevan.Client;
using Second.Elnevan.Extensions;
using Second.Elnevan.Model;

// Only an absolute URL passes; a missing or relative one prints the usage line and exits with code
// 2.
if (args.Length < 1 || !Uri.TryCreate(args[0], UriKind.Absolute, out var daemon))
{
    Console.Error.WriteLine("usage: ElnevanClientExample <daemon url> [network]");
    return 2;
}
// The network defaults to regtest when the second argument is left out.
var network = BarkNetworkValueConverter.FromString(args.Length > 1 ? args[1] : "regtest");

var builder = Host.CreateApplicationBuilder();
builder.Logging.SetMinimumLevel(LogLevel.Warning);
// Every request carries the fixed bearer token, and the client callback points the registered HTTP
// clients at the daemon URL.
builder.ConfigureApi(options => options
    .AddTokens(new BearerToken("example"))
    .AddApiHttpClients(client => client.BaseAddress = daemon));
using var host = builder.Build();
var wallet = host.Services.GetRequiredService<IWalletApi>();
var onchain = host.Services.GetRequiredService<IOnchainApi>();

using (var exists = await wallet.WalletExistsAsync())
{
    // Any result that is not OK, not only a missing wallet, leads to a creation attempt.
    if (!exists.IsOk)
    {
        using var created = await wallet.CreateWalletAsync(new CreateWalletRequest(network));
        // Where Ok() gives null, the status code and raw body are printed instead, and the program
        // exits with code 1.
        Console.WriteLine(created.Ok()?.Message ?? $"Creating the wallet failed: HTTP {(int)created.StatusCode} {created.RawContent}");
        if (!created.IsOk)
            return 1;
    }
}

// The four calls run one after another. Each result is read only through Ok()?., so where Ok()
// gives null the line prints an empty value and the program still returns 0.
using var ark = await wallet.AddressAsync();
using var btc = await onchain.OnchainAddressAsync();
using var balance = await wallet.BalanceAsync();
using var onchainBalance = await onchain.OnchainBalanceAsync();
Console.WriteLine($"Ark address:      {ark.Ok()?.Address}");
Console.WriteLine($"On-chain address: {btc.Ok()?.VarAddress}");
Console.WriteLine($"Ark balance:      {balance.Ok()?.SpendableSat} sat spendable");
Console.WriteLine($"On-chain balance: {onchainBalance.Ok()?.ConfirmedSat} sat confirmed");
return 0;
