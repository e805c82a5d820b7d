using GALMEZA.LSSS.Database.Context;
using Microsoft.EntityFrameworkCore;
using MySql.Data.MySqlClient;

namespace GALMEZA.LSSS.Database.Tests;

/// <summary>
/// A database of a test class's own, made fresh for each test, on the server named by the
/// LSSSDatabaseService setting.
/// </summary>
public abstract class TestDatabase
{
    protected TestDatabase(string databaseName)
    {
        var connection = new MySqlConnectionStringBuilder(SettingConnectionString()) { Database = databaseName };
        connectionString = connection.ConnectionString;
        using var context = NewContext();
        context.Database.EnsureDeleted();
        context.Database.Migrate();
    }

    private readonly string connectionString;

    protected LsssDbContext NewContext() => ContextOn(connectionString);

    /// <summary>
    /// A context on the database of <paramref name="connectionString"/>.
    /// </summary>
    public static LsssDbContext ContextOn(string connectionString) =>
        new(new DbContextOptionsBuilder<LsssDbContext>().UseMySQL(connectionString).Options);

    /// <summary>
    /// Names of the tables of <paramref name="schema"/>, in order and in lower case.
    /// </summary>
    public static List<string> TableNames(LsssDbContext context, string schema) =>
        context.Database
            .SqlQuery<string>($"SELECT table_name AS Value FROM information_schema.tables WHERE table_schema = {schema}")
            .AsEnumerable()
            .Select(x => x.ToLowerInvariant())
            .Order()
            .ToList();

    public static string SettingConnectionString() =>
        Environment.GetEnvironmentVariable("LSSSDatabaseService")
        ?? throw new InvalidOperationException("Run the tests through tools/with-mariadb.sh, which sets LSSSDatabaseService");
}
