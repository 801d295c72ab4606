using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Data.Entity.ModelConfiguration.Configuration.Properties.Primitive;
using JaltaVan.Mix2WinNext.Entities.Main;

namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    /// <summary> Role Entity EF configuration. </summary>
    public class RoleConfiguration : EntityTypeConfiguration<Role>
    {
        /// <summary> Initializes a new instance of the <see cref="RoleConfiguration" /> class. </summary>
        public RoleConfiguration()
        {
            // The key is found by convention from the RoleId name, and its values are assigned by
            // the caller.
            Property(r => r.RoleId)
                .HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            Property(e => e.RoleName).IsUnicode(false).IsRequired().HasMaxLength(50);
            // Every user needs a role. Deleting a role does not cascade, so the database refuses
            // it while users still reference the role.
            HasMany(e => e.Users).WithRequired(e => e.Role).WillCascadeOnDelete(false);
        }
    }
}
