using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;

namespace BTCPayServer.Plugins.Bark.Services.Data;

/// <summary>
/// Makes <see cref="BarkDbContext"/>s on the host's PostgreSQL database, named by the host's
/// "postgres" connection string. Each context is the caller's to dispose.
/// </summary>
public sealed class BarkDbContextFactory : IDbContextFactory<BarkDbContext>
{
	private readonly DbContextOptions<BarkDbContext> _options;

	public BarkDbContextFactory(IConfiguration configuration)
	{
		var connectionString = configuration.GetConnectionString("postgres")
			?? throw new InvalidOperationException("The host has no \"postgres\" connection string for the Bark plugin's database.");
		_options = new DbContextOptionsBuilder<BarkDbContext>()
			.UseNpgsql(connectionString)
			.Options;
	}

	public BarkDbContext CreateContext() => new(_options);

	public BarkDbContext CreateDbContext() => CreateContext();
}
