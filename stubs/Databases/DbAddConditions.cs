// Stand-in for the maker's GALMEZA.Databases library: only what the LSSS database uses.
namespace GALMEZA.Databases.Models;

/// <summary>
/// What a create method does with the entity it creates.
/// </summary>
public class DbAddConditions
{
    /// <summary>
    /// Whether the new entity is added to the context, to be written at the next save.
    /// </summary>
    public bool AddToDbContext { get; set; }

    /// <summary>
    /// Adds the new entity to the context.
    /// </summary>
    public static DbAddConditions DefaultConditions => new() { AddToDbContext = true };
}

/// <summary>
/// What a create method does with a new named entity.
/// </summary>
public class DbNameAddConditions : DbAddConditions
{
    /// <summary>
    /// Whether the name is checked against the names already stored.
    /// </summary>
    public bool ValidateName { get; set; }

    /// <summary>
    /// Validates the name and adds the new entity to the context.
    /// </summary>
    public static new DbNameAddConditions DefaultConditions => new() { AddToDbContext = true, ValidateName = true };
}

/// <summary>
/// Defines the database servers a default context can configure itself for.
/// </summary>
public enum DatabaseServerType
{
    Mysql,
}
