/*
 * Marker query with no inputs; its handler yields a string result.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    public class GetSqlVersionQuery : IQuery<string>
    {
    }
}
