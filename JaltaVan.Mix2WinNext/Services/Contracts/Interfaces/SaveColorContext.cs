/*
 * Carries the inputs for saving a color: names, collection, customer and comments. The Created
 * part holds the brand, color, product, base paint and collection objects.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.General;
using JaltaVan.Mix2WinNext.Entities.User;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    public class SaveColorContext
    {
        public string ColorName { get; set; }

        public string ColorNumber1 { get; set; }

        public string ColorCollection { get; set; }

        public Customer Customer { get; set; }

        public string ColorCollectionColorComment { get; set; }

        public string Remarks { get; set; }

        /// <summary>
        /// Created is a public field initialised per instance, so it is never null unless a caller
        /// overwrites it.
        /// </summary>
        public CreatedColorContext Created = new CreatedColorContext();

        public class CreatedColorContext
        {
            public ExtendedBrand Brand { get; set; }

            public FlattenedColorCollectionColor Color { get; set; }

            public Product Product { get; set; }

            public string BasePaint { get; set; }

            public BrandColorCollection ColorCollection { get; set; }
        }
    }
}
