/*
 * Adds five nullable columns to the AspNetUsers table on apply and drops the same five on
 * rollback, so Up and Down are exact inverses.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Database.Migrations
{
    /// <summary>
    /// Ties the migration to ApplicationDbContext; EF Core sorts migrations by this identifier to
    /// order them.
    /// </summary>
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20260128090000_AddSessionManagementColumns")]
    public class AddSessionManagementColumns : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Every new column is nullable, so existing user rows get NULL and no default is
            // needed.
            migrationBuilder.AddColumn<DateTime>("LastAccessAt", "AspNetUsers", "datetime2", nullable: true);
            // Both timeout values are stored as strings, not numbers.
            migrationBuilder.AddColumn<string>("MfaTimeoutHour", "AspNetUsers", "nvarchar(max)", nullable: true);
            migrationBuilder.AddColumn<string>("MfaTimeoutMinutes", "AspNetUsers", "nvarchar(max)", nullable: true);
            migrationBuilder.AddColumn<DateTime>("LastMfaVerifiedAt", "AspNetUsers", "datetime2", nullable: true);
            migrationBuilder.AddColumn<DateTime>("LastSessionResetDate", "AspNetUsers", "datetime2", nullable: true);
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping these columns discards any values stored in them.
            migrationBuilder.DropColumn("LastAccessAt", "AspNetUsers");
            migrationBuilder.DropColumn("MfaTimeoutHour", "AspNetUsers");
            migrationBuilder.DropColumn("MfaTimeoutMinutes", "AspNetUsers");
            migrationBuilder.DropColumn("LastMfaVerifiedAt", "AspNetUsers");
            migrationBuilder.DropColumn("LastSessionResetDate", "AspNetUsers");
        }
    }
}
