// Stand-in for the maker's GALMEZA.CommonModels library: only what the LSSS database uses.
using GALMEZA.CommonModels.Interfaces;

namespace GALMEZA.CommonModels.Extensions;

public static class QueryableExtensions
{
    /// <summary>
    /// Whether no entity of the query has <paramref name="name"/>; the query is run by its
    /// provider, so a database compares under its own collation.
    /// </summary>
    public static bool IsUniqueName<T>(this IQueryable<T> query, string name) where T : INameData
    {
        return !query.Any(x => x.Name == name);
    }
}
