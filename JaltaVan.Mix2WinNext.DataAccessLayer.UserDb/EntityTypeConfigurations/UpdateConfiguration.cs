/*
 * Limits the update entity's Remark text, which stays optional because it is not marked required.
 */
using System.Data.Entity.ModelConfiguration;
using JaltaVan.Mix2WinNext.Entities.User;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    public class UpdateConfiguration : EntityTypeConfiguration<Update>
    {
        public UpdateConfiguration()
        {
            Property(u => u.Remark).HasMaxLength(100);
        }
    }
}
