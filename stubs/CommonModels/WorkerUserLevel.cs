// Stand-in for the maker's GALMEZA.CommonModels library: only what the LSSS database uses.
namespace GALMEZA.CommonModels;

/// <summary>
/// Defines the access level of a station worker.
/// </summary>
public enum WorkerUserLevel
{
    Administrator      = 1,
    SuperAdministrator = 2,
}
