using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable
namespace BTCPayServer.Plugins.Bark.Services.Data.Migrations
{
    /// <summary>
    /// Clears all recorded on-chain transactions so the next poll re-records
    /// them with fresh first-seen timestamps. Safe to run repeatedly.
    /// </summary>
    [DbContext(typeof(BarkDbContext))]
    [Migration("20260909120000_ResetBarkOnchainFirstSeen")]
    public class ResetBarkOnchainFirstSeen : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Deletes rows for every store at once. bark_onchain_transactions must exist, and
            // AddBarkOnchainTransactions creates it earlier in migration order.
            migrationBuilder.Sql("DELETE FROM bark_onchain_transactions;");
        }

        /// <summary>
        /// Left empty because deleted rows cannot be restored.
        /// </summary>
        protected override void Down(MigrationBuilder migrationBuilder)
        {
        }
    }
}
