/*
 * Maps dispensed colorants with a composite key of dispense id then colorant id, so a colorant
 * appears at most once per dispense; the application sets both ids and the database never
 * generates them.
 */
namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;
    using Entities.User;

    public class DispensedColorantConfiguration : EntityTypeConfiguration<DispensedColorant>
    {
        public DispensedColorantConfiguration()
        {
            this.HasKey(e => new { e.DispenseId, e.ColorantId });
            this.Property(dc => dc.DispenseId)
                .HasColumnOrder(0)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(dc => dc.ColorantId)
                .HasColumnOrder(1)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
