using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using Npgsql;
using Syrilix.ERP.Client.Services;
using Syrilix.ERP.Client.Services.LegacySync;
using Syrilix.ERP.Models.Sync.LegacyBridge;
using Syrilix.Tests.ErpClientA;

namespace Syrilix.Tests.ErpClientC;

/// <summary>A legacy PostgreSQL database of the test's own (admin.articulos), dropped at the end.</summary>
public sealed class LegacyDatabase : TestDatabase
{
    /// <summary>
    /// The database is created before any SQL runs against it, and the table is added only after
    /// that.
    /// </summary>
    public static async Task<LegacyDatabase> CreateAsync()
    {
        var db = new LegacyDatabase();
        await db.CreateDatabaseAsync();
        // id_articulo is the primary key, which the bridge uses to find the key column.
        // descripcion is NOT NULL, which the introspection test checks.
        await db.ExecAsync("CREATE SCHEMA admin; CREATE TABLE admin.articulos (id_articulo int PRIMARY KEY, descripcion text NOT NULL, precio_venta numeric(12,2));");
        return db;
    }

    /// <summary>
    /// One mapping per given table name, each in schema admin and mapped to Product, with no key
    /// column and no column rules set. The bridge fills in the key column when it installs
    /// triggers.
    /// </summary>
    public LegacySyncMappingProfile Profile(params string[] tables) => new()
    {
        ConnectionString = ConnectionString,
        DefaultSchema = "admin",
        TableMappings = tables.Select(t => new TableMappingConfig { LegacySchema = "admin", LegacyTableName = t, ErpEntityName = "Product" }).ToList()
    };
}

public class ErpClientCLegacySyncTests(ApiStandIn stub) : IClassFixture<ApiStandIn>, IAsyncLifetime
{
    /// <summary>
    /// Lists the queue as "OPERATION:pk" in id order, for example "INSERT:7" followed by
    /// "UPDATE:7".
    /// </summary>
    private const string Outbox = "SELECT operation || ':' || legacy_pk FROM admin._syrilix_sync_outbox ORDER BY id";

    private ServiceProvider _sp = null!;
    private LegacyDatabase _db = null!;

    public async Task InitializeAsync()
    {
        _db = await LegacyDatabase.CreateAsync();
        _sp = await ErpClientARegistration.SignedInAsync(stub, more: s => s.AddScoped<ILegacySyncBridgeService, LegacySyncBridgeService>());
    }

    public async Task DisposeAsync()
    {
        await _sp.DisposeAsync();
        await _db.DisposeAsync();
    }

    private ILegacySyncBridgeService Bridge => _sp.GetRequiredService<ILegacySyncBridgeService>();

    [Fact]
    public async Task Installed_triggers_queue_legacy_changes_in_the_outbox_until_removed()
    {
        var profile = _db.Profile("articulos");
        // The mapping's LegacyPkColumn starts empty and is set by InstallTableTriggersAsync.
        var installed = await Bridge.InstallTableTriggersAsync(profile);
        Assert.True(installed.Status, installed.Error?.ErrorMessage);
        Assert.Equal("id_articulo", profile.TableMappings[0].LegacyPkColumn); // found from the table's primary key

        await _db.ExecAsync("""
            INSERT INTO admin.articulos VALUES (7, 'Yerba 1kg', 3500);
            UPDATE admin.articulos SET precio_venta = 3800 WHERE id_articulo = 7;
            DELETE FROM admin.articulos WHERE id_articulo = 7;
            """);
        // A change written by the ERP side (sync origin set) is not sent back.
        await _db.ExecAsync("BEGIN; SET LOCAL syrilix.sync_origin = 'ERP'; INSERT INTO admin.articulos VALUES (8, 'Azúcar', 1200); COMMIT;");
        // Row 8 is missing from the queue because its insert ran with syrilix.sync_origin set to
        // 'ERP', and SET LOCAL limits that setting to its own transaction.
        Assert.Equal(["INSERT:7", "UPDATE:7", "DELETE:7"], await _db.RowsAsync(Outbox));
        // The payload holds the row's new values. numeric(12,2) turns 3800 into "3800.00".
        Assert.Equal(["3800.00"], await _db.RowsAsync("SELECT payload->>'precio_venta' FROM admin._syrilix_sync_outbox WHERE operation = 'UPDATE'"));

        Assert.True((await Bridge.RemoveTableTriggersAsync(profile)).Status);
        await _db.ExecAsync("INSERT INTO admin.articulos VALUES (9, 'Arroz', 900)");
        // After the triggers are removed, inserting row 9 adds nothing, so the queue still holds
        // the three earlier rows.
        Assert.Equal(3, (await _db.RowsAsync(Outbox)).Count);
    }

    [Fact]
    public async Task Introspection_lists_the_legacy_tables_with_their_key_and_not_the_sync_tables()
    {
        // InitializeDatabaseAsync creates the sync's own tables in admin. Introspection still has
        // to return only articulos.
        Assert.True((await Bridge.InitializeDatabaseAsync(_db.ConnectionString, "admin")).Status);

        var tables = await Bridge.IntrospectSchemaAsync(_db.ConnectionString);

        var table = Assert.Single(tables);
        Assert.Equal(("admin", "articulos"), (table.TableSchema, table.TableName));
        // Columns are listed in table order, and only id_articulo is flagged as a key.
        Assert.Equal(["id_articulo", "descripcion", "precio_venta"], table.Columns.Select(c => c.ColumnName));
        Assert.Equal(["id_articulo"], table.Columns.Where(c => c.IsPrimaryKey).Select(c => c.ColumnName));
        Assert.False(table.Columns.Single(c => c.ColumnName == "descripcion").IsNullable);
    }

    [Fact]
    public async Task Pushing_and_pulling_report_the_cloud_is_unavailable_and_the_changes_stay_pending()
    {
        var profile = _db.Profile("articulos");
        Assert.True((await Bridge.InstallTableTriggersAsync(profile)).Status);
        await _db.ExecAsync("INSERT INTO admin.articulos VALUES (1, 'Aceite', 2100), (2, 'Fideos', 950)");

        var pushed = await Bridge.ProcessPendingOutboxAsync(profile);

        Assert.False(pushed.Status);
        Assert.Contains("no está disponible", pushed.Error!.ErrorMessage);
        Assert.Equal(["2"], await _db.RowsAsync("SELECT count(*) FROM admin._syrilix_sync_outbox WHERE processed_at IS NULL"));

        var pulled = await Bridge.PullAndApplyErpDeltasAsync(profile);
        Assert.False(pulled.Status);
        Assert.Contains("no está disponible", pulled.Error!.ErrorMessage);
    }

    /// <summary>The bridge over a cloud that answers as the test says (the stand-in has no legacy sync).</summary>
    private LegacySyncBridgeService BridgeTo(AnsweringHandler cloud) =>
        new(cloud.Client(), _sp.GetRequiredService<IAuthStateService>(), NullLogger<LegacySyncBridgeService>.Instance);

    [Fact]
    public async Task A_full_batch_that_the_cloud_rejects_entirely_is_pushed_once_and_stays_pending()
    {
        var profile = _db.Profile("articulos");
        Assert.True((await Bridge.InstallTableTriggersAsync(profile)).Status);
        await _db.ExecAsync("INSERT INTO admin.articulos VALUES (1, 'Aceite', 2100), (2, 'Fideos', 950)");
        // Every request gets the same answer: none of the rows processed and both failed.
        var cloud = new AnsweringHandler(_ => AnsweringHandler.Json("""{"status":true,"data":{"processedCount":0,"failedCount":2,"processedItemIds":[],"errors":["rechazado","rechazado"]}}"""));
        // If the bridge kept sending the rejected rows again, the five-second token would end the
        // test instead of letting it hang.
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(5));

        // batchSize 2 equals the number of queued rows, so the batch is full. A single recorded
        // path shows the bridge sent it once and stopped, and both rows remain pending.
        var pushed = await BridgeTo(cloud).ProcessPendingOutboxAsync(profile, batchSize: 2, ct: timeout.Token);

        Assert.Single(cloud.Paths);
        Assert.True(pushed.Status, pushed.Error?.ErrorMessage);
        Assert.Equal(2, pushed.Data!.FailedCount);
        Assert.Equal(["2"], await _db.RowsAsync("SELECT count(*) FROM admin._syrilix_sync_outbox WHERE processed_at IS NULL"));
    }

    [Fact]
    public async Task A_pulled_row_whose_referenced_catalog_table_is_missing_is_applied_with_the_fallback_id()
    {
        Assert.True((await Bridge.InitializeDatabaseAsync(_db.ConnectionString, "admin")).Status);
        // id_rubro is added after initialization and has no catalog table behind it.
        await _db.ExecAsync("ALTER TABLE admin.articulos ADD COLUMN id_rubro int");
        var profile = _db.Profile("articulos");
        // CategoryId is mapped through a ForeignKeyLookup with parameter "Rubro", and no table by
        // that name exists in the database.
        profile.TableMappings[0].ColumnRules =
        [
            new() { LegacyColumnName = "id_articulo", ErpPropertyName = "Code", IsPrimaryKey = true },
            new() { LegacyColumnName = "descripcion", ErpPropertyName = "Name" },
            new() { LegacyColumnName = "id_rubro", ErpPropertyName = "CategoryId", SyncTransformType = SyncTransformType.ForeignKeyLookup, TransformParameter = "Rubro" }
        ];
        // With $$$, single and double braces stay literal JSON, and only {{{...}}} is
        // interpolated, here to insert a random CategoryId.
        var cloud = new AnsweringHandler(_ => AnsweringHandler.Json($$$"""
            {"status":true,"data":{"hasMore":false,"items":[{"erpEntityName":"Product","legacyTableName":"articulos","legacyPk":"5",
             "erpValues":{"Code":5,"Name":"Yerba 1kg","CategoryId":"{{{Guid.NewGuid()}}}"}}]}}
            """));

        var pulled = await BridgeTo(cloud).PullAndApplyErpDeltasAsync(profile);

        Assert.True(pulled.Status, pulled.Error?.ErrorMessage);
        Assert.Equal(1, pulled.Data);
        // The applied row must have id_rubro 1, since the pulled CategoryId cannot be resolved
        // through the missing table.
        Assert.Equal(["5:Yerba 1kg:1"], await _db.RowsAsync("SELECT id_articulo || ':' || descripcion || ':' || id_rubro FROM admin.articulos"));
    }

    [Fact]
    public async Task Installing_for_tables_that_do_not_exist_or_without_a_reachable_database_is_an_error()
    {
        // The error must name the missing table as schema.table.
        var missing = await Bridge.InstallTableTriggersAsync(_db.Profile("no_existe"));
        Assert.False(missing.Status);
        Assert.Contains("admin.no_existe", missing.Error!.ErrorMessage);

        var unreachable = _db.Profile("articulos");
        // A wrong password makes the connection fail, and the expected message is the one for
        // auxiliary-table initialization.
        unreachable.ConnectionString = new NpgsqlConnectionStringBuilder(_db.ConnectionString) { Password = "incorrecta" }.ConnectionString;
        var refused = await Bridge.InstallTableTriggersAsync(unreachable);
        Assert.False(refused.Status);
        Assert.Contains("Error al inicializar tablas auxiliares", refused.Error!.ErrorMessage);

        // An empty profile, with no connection string and no mappings, must be rejected with a "no
        // configurada" message.
        var empty = await Bridge.ProcessPendingOutboxAsync(new LegacySyncMappingProfile());
        Assert.False(empty.Status);
        Assert.Contains("no configurada", empty.Error!.ErrorMessage);
    }
}
