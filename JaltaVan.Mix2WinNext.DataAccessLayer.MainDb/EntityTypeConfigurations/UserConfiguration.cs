/*
 * Maps the User entity: UserId is assigned by the application, and UserName and Password become
 * required non-Unicode columns of at most 50 characters each.
 */
namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;
    using Entities.Main;

    public class UserConfiguration : EntityTypeConfiguration<User>
    {
        public UserConfiguration()
        {
            this.Property(u => u.UserId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(e => e.UserName).IsUnicode(false).IsRequired().HasMaxLength(50);
            this.Property(e => e.Password).IsUnicode(false).IsRequired().HasMaxLength(50);
        }
    }
}
