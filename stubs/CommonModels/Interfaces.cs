// Stand-in for the maker's GALMEZA.CommonModels library: only what the LSSS database uses.
namespace GALMEZA.CommonModels.Interfaces;

/// <summary>
/// An entity with an integer key.
/// </summary>
public interface IKeyData
{
    int Id { get; }
}

/// <summary>
/// An entity with a name.
/// </summary>
public interface INameData
{
    string Name { get; }
}

/// <summary>
/// A data context whose changes are written when the caller saves them.
/// </summary>
public interface IBasicContext
{
    int SaveChanges();

    Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
}
