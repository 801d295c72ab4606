/*
 * Entity Framework mapping for OwnerType that registers a key whose values come from the code and
 * a required, bounded Name column.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    using System.Data.Entity.ModelConfiguration;

    using JaltaVan.Mix2WinNext.Database.Brand.Entities;

    public class OwnerTypeConfiguration : EntityTypeConfiguration<OwnerType>
    {
        public OwnerTypeConfiguration()
        {
            //// Primary Key
            this.Property(ot => ot.OwnerTypeId).HasDatabaseGeneratedOption(System.ComponentModel.DataAnnotations.Schema.DatabaseGeneratedOption.None);

            //// Properties
            this.Property(ot => ot.Name).IsRequired().HasMaxLength(255);
        }
    }
}
