/*
 * Maps the Shotsize entity, which comes from the brand entities namespace, into the user database.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    public class ShotsizeConfiguration : EntityTypeConfiguration<Shotsize>
    {
        public ShotsizeConfiguration()
        {
            // Shotsize ids are not generated by the database, so the application sets them, for
            // example from brand data.
            Property(p => p.ShotsizeId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
        }
    }
}
