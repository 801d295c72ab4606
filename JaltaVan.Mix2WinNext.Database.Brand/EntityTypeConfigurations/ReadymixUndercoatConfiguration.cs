/*
 * Sets ReadymixUndercoat ids to be supplied by the application, so each insert must provide the id
 * rather than receive one from the database.
 */
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;


namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ReadymixUndercoatConfiguration : EntityTypeConfiguration<ReadymixUndercoat>
    {
        public ReadymixUndercoatConfiguration()
        {
            Property(ru => ru.ReadymixUndercoatId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
