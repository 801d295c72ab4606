/*
 * Maps CriteriaSet with an application-assigned id, a required Name of up to 255 characters and an
 * optional ShortName of up to 50.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;

using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.Database.Brand.EntityTypeConfigurations
{
    public class CriteriaSetConfiguration : EntityTypeConfiguration<CriteriaSet>
    {
        public CriteriaSetConfiguration()
        {
            this.Property(cs => cs.CriteriaSetId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(cs => cs.Name).IsRequired().HasMaxLength(255);
            this.Property(cs => cs.ShortName).HasMaxLength(50);
            // Data must be present and is stored in an xml column, so the database stores it as
            // XML rather than as plain text.
            this.Property(cs => cs.Data).IsRequired().HasColumnType("xml");
        }
    }
}
