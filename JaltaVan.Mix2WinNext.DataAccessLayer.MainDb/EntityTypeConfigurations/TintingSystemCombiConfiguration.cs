using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration.Properties.Primitive;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary> TintingSystemCombi entity EF configuration. </summary>
    public class TintingSystemCombiConfiguration : EntityTypeConfiguration<TintingSystemCombi>
    {
        /// <summary> Initializes a new instance of the <see cref="TintingSystemCombiConfiguration" /> class. </summary>
        public TintingSystemCombiConfiguration()
        {
            // Primary Key
            HasKey(tsc => tsc.TSCombiId);

            // Combination ids are assigned by the caller, and a duplicate fails on insert.
            Property(tsc => tsc.TSCombiId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            // Every combination needs a name of at most 255 characters.
            Property(tsc => tsc.TSCombiName).IsRequired().HasMaxLength(255);
        }
    }
}
