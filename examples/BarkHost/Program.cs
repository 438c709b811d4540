// The host's part for the Bark plugin, as BTCPay Server does it, through the host stand-in:
// its services, the plugin's services and pages, the startup tasks before serving. Settings: appsettings.json.
using BTCPayServer.Hosting;
using BTCPayServer.Plugins.Bark;

var builder = WebApplication.CreateBuilder(args);

// The plugin reads its own settings (BARK_*) from the environment; appsettings.json gives those the environment does not.
foreach (var (key, value) in builder.Configuration.AsEnumerable())
{
    if (key.StartsWith("BARK_", StringComparison.Ordinal) && value is not null && Environment.GetEnvironmentVariable(key) is null)
        Environment.SetEnvironmentVariable(key, value);
}

builder.Services.AddStandInHost(builder.Configuration, new BarkPlugin());

var app = builder.Build();
app.UseStandInHost();
app.Run();
