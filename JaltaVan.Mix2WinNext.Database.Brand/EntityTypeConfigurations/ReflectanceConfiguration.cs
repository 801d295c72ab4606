/*
 * Maps reflectance measurements. The application supplies the id, which naming convention makes
 * the key, three text fields are required, and each related color reflectance must point to
 * exactly one reflectance.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class ReflectanceConfiguration : EntityTypeConfiguration<Reflectance>
    {
        public ReflectanceConfiguration()
        {
            this.Property(r => r.ReflectanceId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(r => r.Acc).IsRequired().HasMaxLength(50);
            this.Property(r => r.Rgb).IsRequired().HasMaxLength(6);
            // The value is stored in a SQL Server xml column, so an insert fails unless the value
            // is well-formed XML.
            this.Property(r => r.Data).IsRequired().HasColumnType("xml");
            this.Property(r => r.GlossDataColor).HasColumnName("Gloss_DataColor");

            this.HasMany(e => e.ColorReflectances).WithRequired(e => e.Reflectance).WillCascadeOnDelete(false);
        }
    }
}
