using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration.Properties.Primitive;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary> ColorantsPrice entity EF configuration. </summary>
    public class ColorantsPriceConfiguration : EntityTypeConfiguration<ColorantsPrice>
    {
        /// <summary> Initializes a new instance of the <see cref="ColorantsPriceConfiguration" /> class. </summary>
        public ColorantsPriceConfiguration()
        {
            // The underscore name is set explicitly because convention would not produce it.
            ToTable("Colorants_Price");

            // Primary Key
            HasKey(cp => cp.ColorantId);

            // The key is the colorant id, set by the caller, so each colorant has at most one
            // price row.
            Property(cp => cp.ColorantId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
