// Stand-in for the maker's GALMEZA.Databases library: only what the LSSS database uses.
using GALMEZA.Databases.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace GALMEZA.Databases.Models;

/// <summary>
/// The switches of a context: lazy loading and automatic change detection are its change
/// tracker's; save validation and proxy creation have no EF Core counterpart and only keep the
/// value set.
/// </summary>
public class DbConfigurationManager(DbContext context) : IDbConfigurationManager
{
    public bool LazyLoadingEnabled
    {
        get => context.ChangeTracker.LazyLoadingEnabled;
        set => context.ChangeTracker.LazyLoadingEnabled = value;
    }

    public bool ValidateOnSaveEnabled { get; set; } = true;

    public bool AutoDetectChangesEnabled
    {
        get => context.ChangeTracker.AutoDetectChangesEnabled;
        set => context.ChangeTracker.AutoDetectChangesEnabled = value;
    }

    public bool ProxyCreationEnabled { get; set; } = true;
}
