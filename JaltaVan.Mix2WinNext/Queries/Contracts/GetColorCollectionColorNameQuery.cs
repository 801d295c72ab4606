/*
 * Names one colour collection colour and one colour name type, whose name is looked up and
 * returned as a ColorCollectionColorName; both values are fixed at construction.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using JaltaVan.Mix2WinNext.Database.Brand.Entities;
    using JaltaVan.Mix2WinNext.Entities.User;

    /// <summary>
    /// Query to get a name of a colour collection colour.
    /// </summary>
    public class GetColorCollectionColorNameQuery : IQuery<ColorCollectionColorName>
    {
        public GetColorCollectionColorNameQuery(int colorCollectionColorId, ColorNameTypeId colorNameTypeId)
        {
            this.ColorCollectionColorId = colorCollectionColorId;
            this.ColorNameTypeId = colorNameTypeId;
        }

        public int ColorCollectionColorId { get; }

        public ColorNameTypeId ColorNameTypeId { get; }
    }
}
