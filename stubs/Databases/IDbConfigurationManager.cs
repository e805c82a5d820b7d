// Stand-in for the maker's GALMEZA.Databases library: only what the LSSS database uses.
namespace GALMEZA.Databases.Interfaces;

/// <summary>
/// Switches of a data context's behaviour.
/// </summary>
public interface IDbConfigurationManager
{
    bool LazyLoadingEnabled { get; set; }

    bool ValidateOnSaveEnabled { get; set; }

    bool AutoDetectChangesEnabled { get; set; }

    bool ProxyCreationEnabled { get; set; }
}
