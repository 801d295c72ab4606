using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration.Properties.Primitive;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary> PriceVersion entity EF configuration. </summary>
    public class PriceVersionConfiguration : EntityTypeConfiguration<PriceVersion>
    {
        /// <summary> Initializes a new instance of the <see cref="PriceVersionConfiguration" /> class. </summary>
        public PriceVersionConfiguration()
        {
            // The key keeps EF's default generation, unlike most keys here. For an integer
            // PriceVersionId that means an identity column.
            ToTable("PriceVersion");

            // Primary Key
            HasKey(pv => pv.PriceVersionId);
            // Version is optional and may hold up to 255 characters.
            Property(pv => pv.Version).HasMaxLength(255);
        }
    }
}
