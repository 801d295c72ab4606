/*
 * Maps reflectances with an id the application supplies; the database generates none, so each
 * insert must set ReflectanceId itself.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    public class ReflectanceConfiguration : EntityTypeConfiguration<Reflectance>
    {
        public ReflectanceConfiguration()
        {
            Property(r => r.ReflectanceId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
