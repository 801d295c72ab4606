/*
 * Marker query with no inputs; its handler yields a list of Language entities.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;

    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    public class GetUniqueBrandLanguagesQuery : IQuery<IList<Language>>
    {
    }
}
