/*
 * Gives each test its own PostgreSQL database: a name made unique per instance, created and
 * dropped through an admin connection. ExecAsync and RowsAsync run SQL against it through the
 * connection string. Subclasses must call CreateDatabaseAsync before using it.
 */
using Npgsql;

namespace Syrilix.Tests;

/// <summary>A PostgreSQL database of the test's own, on the server that .ci/run starts (SYRILIX_TEST_PG overrides it), dropped at the end.</summary>
public abstract class TestDatabase : IAsyncDisposable
{
    private static readonly string PgBase = Environment.GetEnvironmentVariable("SYRILIX_TEST_PG")
        ?? "Host=127.0.0.1;Username=postgres;Password=postgres";

    /// <summary>
    /// The "N" format has no hyphens, so the name stays a simple identifier inside the double
    /// quotes.
    /// </summary>
    private readonly string _name = "syrilix_t_" + Guid.NewGuid().ToString("N");

    /// <summary>
    /// Pooling is off, so each connection really closes when disposed instead of going back to a
    /// pool.
    /// </summary>
    public string ConnectionString => new NpgsqlConnectionStringBuilder(PgBase) { Database = _name, Pooling = false }.ConnectionString;

    protected Task CreateDatabaseAsync() => AdminAsync($"CREATE DATABASE \"{_name}\"");

    public async Task ExecAsync(string sql)
    {
        await using var conn = new NpgsqlConnection(ConnectionString);
        await conn.OpenAsync();
        await new NpgsqlCommand(sql, conn).ExecuteNonQueryAsync();
    }

    public async Task<List<string>> RowsAsync(string sql)
    {
        await using var conn = new NpgsqlConnection(ConnectionString);
        await conn.OpenAsync();
        await using var reader = await new NpgsqlCommand(sql, conn).ExecuteReaderAsync();
        var rows = new List<string>();
        while (await reader.ReadAsync()) rows.Add(Convert.ToString(reader.GetValue(0))!);
        return rows;
    }

    private static async Task AdminAsync(string sql)
    {
        // Connects to the "postgres" database, because a database cannot be dropped while it is
        // the current connection's target.
        await using var conn = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(PgBase) { Database = "postgres", Pooling = false }.ConnectionString);
        await conn.OpenAsync();
        await new NpgsqlCommand(sql, conn).ExecuteNonQueryAsync();
    }

    /// <summary>
    /// FORCE ends any connections still open. IF EXISTS lets disposal succeed even when the
    /// database was never created.
    /// </summary>
    public virtual async ValueTask DisposeAsync() => await AdminAsync($"DROP DATABASE IF EXISTS \"{_name}\" WITH (FORCE)");
}
