/*
 * Creates a table that holds one row of refresh-alert state per store, keyed by store_id.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Npgsql.EntityFrameworkCore.PostgreSQL.Metadata;

#nullable disable
namespace BTCPayServer.Plugins.Bark.Services.Data.Migrations
{
    [DbContext(typeof(BarkDbContext))]
    [Migration("20260904120000_AddBarkRefreshMonitorState")]
    public class AddBarkRefreshMonitorState : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // A new row starts at movement id 0 with both alert flags off. updated_at has no
            // default, so every insert must set it. IF NOT EXISTS makes the statement do nothing
            // when the table already exists.
            migrationBuilder.Sql(@"CREATE TABLE IF NOT EXISTS bark_refresh_monitor_state (
    store_id text NOT NULL,
    last_failed_refresh_movement_id integer NOT NULL DEFAULT 0,
    refresh_failed_alert_active boolean NOT NULL DEFAULT false,
    overdue_alert_active boolean NOT NULL DEFAULT false,
    updated_at timestamp with time zone NOT NULL,
    CONSTRAINT ""PK_bark_refresh_monitor_state"" PRIMARY KEY (store_id)
);");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(
                name: "bark_refresh_monitor_state");
        }
    }
}
