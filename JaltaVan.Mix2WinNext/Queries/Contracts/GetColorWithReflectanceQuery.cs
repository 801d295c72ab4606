/*
 * Identifies one colour of a brand by id; the result is a Maybe, so a missing colour comes back as
 * an empty Maybe rather than as null.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using CSharpFunctionalExtensions;
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.General;

    /// <summary>
    /// Query to get a colour with its reflectances.
    /// </summary>
    public class GetColorWithReflectanceQuery : IQuery<Maybe<Color>>
    {
        public GetColorWithReflectanceQuery(ExtendedBrand brand, int colorId)
        {
            this.Brand = brand;
            this.ColorId = colorId;
        }

        public ExtendedBrand Brand { get; }

        public int ColorId { get; }
    }
}
