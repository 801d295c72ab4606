/*
 * Carries the brand and cansize id for a lookup whose result is one Cansize; the constructor
 * stores both values exactly as passed, with no checks.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts.Cansizes
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to handle find a cansize by id
    /// </summary>
    public class FindCansizeByIdQuery : IQuery<Cansize>
    {
        public ExtendedBrand Brand { get;  }

        public int CansizeId { get; }

        public FindCansizeByIdQuery(ExtendedBrand brand, int cansizeId)
        {
            Brand = brand;
            CansizeId = cansizeId;
        }
    }
}
