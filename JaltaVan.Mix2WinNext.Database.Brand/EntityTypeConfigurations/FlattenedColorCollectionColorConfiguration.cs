/*
 * Maps entities to a database view of collection colors rather than a table, with a six-column key
 * and two members left unmapped.
 */
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    /// <summary>
    /// <see cref="FlattenedColorCollectionColorConfiguration" />
    /// </summary>
    /// <seealso cref="T:System.Data.Entity.ModelConfiguration.EntityTypeConfiguration{FlattenedColorCollectionColor}" />
    public class FlattenedColorCollectionColorConfiguration : EntityTypeConfiguration<FlattenedColorCollectionColor>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlattenedColorCollectionColorConfiguration" />
        /// class.
        /// </summary>
        public FlattenedColorCollectionColorConfiguration()
        {
            ToTable("ViewFlattenedColorCollectionColors");

            // Entity Framework needs a key to track rows; rows equal in all six columns would be
            // read as one entity.
            HasKey(fccc => new
                              {
                                  fccc.ColorCollectionColorId,
                                  fccc.ColorCollectionId,
                                  fccc.ColorName,
                                  fccc.ColorNumberOne,
                                  fccc.ColorNumberTwo,
                                  fccc.LanguageId
                              });

            // The collection link and DisplayName have no column in the view, so they are neither
            // loaded nor saved.
            Ignore(fccc => fccc.BrandColorCollection);
            Ignore(ccc => ccc.DisplayName);
        }
    }
}
