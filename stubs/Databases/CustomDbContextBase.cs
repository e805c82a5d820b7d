// Stand-in for the maker's GALMEZA.Databases library: only what the LSSS database uses.
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using GALMEZA.CommonModels.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace GALMEZA.Databases.Models;

/// <summary>
/// Base of the data contexts: configures a default context from its connection setting, hands out
/// entity ids and validates names.
/// </summary>
public abstract class CustomDbContextBase : DbContext
{
    private readonly DatabaseServerType? databaseServer;

    /// <summary>
    /// Last id handed out for each registered entity type; null until the table has been read.
    /// </summary>
    private readonly Dictionary<Type, int?> indexValues = new();

    /// <summary>
    /// Context configured by the caller's options.
    /// </summary>
    protected CustomDbContextBase(DbContextOptions options)
        : base(options)
    {
    }

    /// <summary>
    /// Context that configures itself for <paramref name="databaseServer"/> from the setting named
    /// by <see cref="ConnSettingName"/>.
    /// </summary>
    protected CustomDbContextBase(DatabaseServerType databaseServer, string packageBaseName)
    {
        this.databaseServer = databaseServer;
    }

    /// <summary>
    /// Name of the setting that holds the connection string.
    /// </summary>
    protected abstract string ConnSettingName { get; }

    /// <inheritdoc/>
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        if (!optionsBuilder.IsConfigured && databaseServer == DatabaseServerType.Mysql)
        {
            optionsBuilder.UseMySQL(GetConnectionString(ConnSettingName));
        }
    }

    /// <summary>
    /// Reads the connection string held by the environment variable <paramref name="name"/>.
    /// </summary>
    /// <exception cref="InvalidOperationException">The setting is missing or empty.</exception>
    protected static string GetConnectionString(string name)
    {
        string connectionString = Environment.GetEnvironmentVariable(name);
        if (string.IsNullOrWhiteSpace(connectionString))
        {
            throw new InvalidOperationException($"Connection setting '{name}' is not set");
        }

        return connectionString;
    }

    /// <summary>
    /// Registers the entity types whose ids <see cref="GetIndexValue{T}(bool)"/> hands out.
    /// </summary>
    protected void RegisterIndexTypes(List<Type> indexTypes)
    {
        foreach (Type indexType in indexTypes)
        {
            indexValues.TryAdd(indexType, null);
        }
    }

    /// <summary>
    /// Gets the next free id of <typeparamref name="T"/>: above the highest id of its table and
    /// above every id this context handed out before. The table is read on the first call, and on
    /// every call with <paramref name="refreshFromDatabase"/>, so rows saved since by another
    /// context are taken into account.
    /// </summary>
    /// <exception cref="InvalidOperationException"><typeparamref name="T"/> is not registered.</exception>
    protected int GetIndexValue<T>(bool refreshFromDatabase = false) where T : class, IKeyData
    {
        if (!indexValues.TryGetValue(typeof(T), out int? lastValue))
        {
            throw new InvalidOperationException($"Type '{typeof(T).Name}' is not registered as an index type");
        }

        if (refreshFromDatabase || lastValue is null)
        {
            int storedValue = Set<T>().Max(x => (int?)x.Id) ?? 0;
            lastValue = Math.Max(storedValue, lastValue ?? 0);
        }

        int nextValue = lastValue.Value + 1;
        indexValues[typeof(T)] = nextValue;
        return nextValue;
    }

    /// <summary>
    /// Checks that <paramref name="name"/> has text and fits the [StringLength] of
    /// <typeparamref name="T"/>'s Name.
    /// </summary>
    /// <exception cref="ArgumentException">The name is empty or too long.</exception>
    protected static void ValidateNameStringContent<T>(string name)
    {
        if (string.IsNullOrWhiteSpace(name))
        {
            throw new ArgumentException("Name cannot be null or empty", nameof(name));
        }

        int? maximumLength = typeof(T).GetProperty("Name")?.GetCustomAttribute<StringLengthAttribute>()?.MaximumLength;
        if (maximumLength < name.Length)
        {
            throw new ArgumentException($"Name cannot be longer than {maximumLength} characters", nameof(name));
        }
    }
}
