/*
 * Moves stored reports from the DashboardReports table into a new Reports table with the same six
 * columns, then rewrites the Created_at value of seeded rows in AspNetRoles, CategoryColors and
 * CoverImages. Up runs its report steps in a fixed order: create Reports, copy the rows across,
 * and only then drop DashboardReports. Down undoes them in reverse, dropping Reports before
 * recreating DashboardReports, and writes back the Created_at values Up replaced for the same
 * three roles, six colours and fifteen cover images. The DbContext attribute ties the migration to
 * ApplicationDbContext, and EF Core orders migrations by the identifier in the Migration
 * attribute.
 */
using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Database.Migrations
{
    /// <inheritdoc />
    [DbContext(typeof(ApplicationDbContext))]
    [Migration("20251027085213_AddedCutomerProfileTable")]
    public partial class AddedCutomerProfileTable : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // Reports has to exist before the INSERT ... SELECT below can write to it. Its columns
            // carry the same names and SQL Server types as DashboardReports, so the copy maps
            // column to column without conversion. Down defines DashboardReports with the same
            // non-nullable columns, so the copied rows meet the NOT NULL rules here too.
            migrationBuilder.CreateTable(
                name: "Reports",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Reason = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    Message = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    Created_at = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Status = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    ReportBy = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    // Keying on Id carries over the uniqueness the old table had through
                    // PK_DashboardReports, so copying every row cannot produce a duplicate key.
                    table.PrimaryKey("PK_Reports", x => x.Id);
                });

            // The existing dashboard reports are copied into Reports before their table is
            // dropped, so no report is lost when Up runs.
            migrationBuilder.Sql(
                "INSERT INTO [Reports] ([Id], [Reason], [Message], [Created_at], [Status], [ReportBy]) " +
                "SELECT [Id], [Reason], [Message], [Created_at], [Status], [ReportBy] FROM [DashboardReports]");

            // The drop comes after the copy because the reports are moved, not rebuilt. Placed
            // before the INSERT, it would make the SELECT find no DashboardReports table, and Up
            // would fail.
            migrationBuilder.DropTable(
                name: "DashboardReports");

            // The remaining steps touch only seed rows. Each UpdateData issues an UPDATE that
            // matches one row by its key and sets Created_at, leaving other columns alone.
            // AddTicks adds precision below the millisecond, one tick being 100 nanoseconds, so
            // AddTicks(6214) adds 621.4 microseconds to the time given in the constructor.
            migrationBuilder.UpdateData(
                table: "AspNetRoles",
                keyColumn: "Id",
                keyValue: "9a1156c092d4",
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6214));

            // This role gets 6211 ticks, three fewer than the role above and four fewer than the
            // one below, so ordering the three roles by Created_at puts this one first.
            migrationBuilder.UpdateData(
                table: "AspNetRoles",
                keyColumn: "Id",
                keyValue: "a2cbd6671c55",
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6211));

            // At 6215 ticks this role has the highest value of the three and sorts last among
            // them.
            migrationBuilder.UpdateData(
                table: "AspNetRoles",
                keyColumn: "Id",
                keyValue: "qQepZRgd1GFY",
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6215));

            // The six CategoryColors rows, Ids 1 to 6, get tick values from 6747 to 6753 that rise
            // with the Id, so sorting them by Created_at gives the same order as sorting by Id.
            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 1,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6747));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 2,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6748));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 3,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6749));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 4,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6750));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 5,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6751));

            // Id 6 gets 6753 rather than 6752. That gap is 200 nanoseconds and does not change the
            // ordering.
            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 6,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6753));

            // The fifteen CoverImages rows get ticks from 6607 to 6695, rising with the Id. All
            // are above the roles' 6215 and below the first colour's 6747, so by Created_at every
            // cover image sorts after the roles and before every category colour.
            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 1,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6607));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 2,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6609));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 3,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6611));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 4,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6613));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 5,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6615));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 6,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6616));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 7,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6618));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 8,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6619));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 9,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6621));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 10,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6623));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 11,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6624));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 12,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6626));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 13,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6628));

            // Id 14 jumps from 6628 to 6693 ticks, a gap of 65 ticks or 6.5 microseconds. It still
            // lies above Id 13, so Id order and Created_at order keep agreeing.
            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 14,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6693));

            // This is the last step of Up. The seed updates do not depend on one another, so their
            // order among themselves has no effect on the result.
            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 15,
                column: "Created_at",
                value: new DateTime(2025, 10, 27, 8, 52, 11, 694, DateTimeKind.Utc).AddTicks(6695));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Dropping Reports first deletes every report stored since Up ran. Down restores the
            // DashboardReports schema, but the table comes back empty. Reversal is complete for
            // structure only, not for data.
            migrationBuilder.DropTable(
                name: "Reports");

            // DashboardReports is recreated with the same six columns that Up copied from, listed
            // in a different order. The order matters only to SQL that relies on column position,
            // and the copy in Up names every column.
            migrationBuilder.CreateTable(
                name: "DashboardReports",
                columns: table => new
                {
                    Id = table.Column<Guid>(type: "uniqueidentifier", nullable: false),
                    Created_at = table.Column<DateTime>(type: "datetime2", nullable: false),
                    Message = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    Reason = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    Status = table.Column<string>(type: "nvarchar(max)", nullable: false),
                    ReportBy = table.Column<Guid>(type: "uniqueidentifier", nullable: false)
                },
                constraints: table =>
                {
                    // Restores the Id primary key under its earlier name, PK_DashboardReports,
                    // matching the uniqueness the copy in Up relied on.
                    table.PrimaryKey("PK_DashboardReports", x => x.Id);
                });

            // From here Down writes back Created_at values for the same keys Up updated. After
            // Down, the seed rows hold these earlier values instead of the ones Up set.
            migrationBuilder.UpdateData(
                table: "AspNetRoles",
                keyColumn: "Id",
                keyValue: "9a1156c092d4",
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9402));

            // The tick pattern matches Up. This role gets 9399 against 9402 and 9404, so it again
            // sorts first among the roles.
            migrationBuilder.UpdateData(
                table: "AspNetRoles",
                keyColumn: "Id",
                keyValue: "a2cbd6671c55",
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9399));

            migrationBuilder.UpdateData(
                table: "AspNetRoles",
                keyColumn: "Id",
                keyValue: "qQepZRgd1GFY",
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9404));

            // The category colours get 9973 to 9978 ticks, one tick apart and rising with the Id.
            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 1,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9973));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 2,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9974));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 3,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9975));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 4,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9976));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 5,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9977));

            migrationBuilder.UpdateData(
                table: "CategoryColors",
                keyColumn: "Id",
                keyValue: 6,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9978));

            // The cover images get 9892 to 9922 ticks, above the roles' 9404 and below the
            // colours' 9973. After Down, roles, cover images and colours therefore sort in the
            // same relative order as after Up.
            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 1,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9892));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 2,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9895));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 3,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9897));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 4,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9900));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 5,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9901));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 6,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9903));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 7,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9904));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 8,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9906));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 9,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9907));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 10,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9909));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 11,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9910));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 12,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9912));

            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 13,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9913));

            // Id 14 again takes a larger step, from 9913 to 9921, eight ticks, without breaking
            // the rising order.
            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 14,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9921));

            // After this final write, the schema and the seed timestamps match their state before
            // Up ran.
            migrationBuilder.UpdateData(
                table: "CoverImages",
                keyColumn: "Id",
                keyValue: 15,
                column: "Created_at",
                value: new DateTime(2025, 10, 15, 9, 42, 28, 648, DateTimeKind.Utc).AddTicks(9922));
        }
    }
}
