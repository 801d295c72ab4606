using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration.Properties.Primitive;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary> PriceGroupsPrice entity EF configuration. </summary>
    public class PriceGroupsPriceConfiguration : EntityTypeConfiguration<PriceGroupsPrice>
    {
        /// <summary> Initializes a new instance of the <see cref="PriceGroupsPriceConfiguration" /> class. </summary>
        public PriceGroupsPriceConfiguration()
        {
            // Explicit underscore table name, which convention would not produce.
            ToTable("PriceGroups_Price");

            // Primary Key
            HasKey(pgpc => pgpc.PriceGroup);

            // Price group values are set by the caller, one row per group, so a duplicate fails on
            // insert.
            Property(pgpc => pgpc.PriceGroup)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
