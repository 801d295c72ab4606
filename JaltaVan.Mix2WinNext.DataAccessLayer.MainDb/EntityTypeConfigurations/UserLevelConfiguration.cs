/*
 * Maps UserLevel's key, column name, password column and roles relationship.
 */
namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;
    using Entities.Main;

    public class UserLevelConfiguration : EntityTypeConfiguration<UserLevel>
    {
        public UserLevelConfiguration()
        {
            this.Property(ul => ul.UserLevelId).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            // C# forbids a member named like its enclosing type, so the property and column names
            // differ.
            this.Property(ul => ul.UserLevel1).HasColumnName("UserLevel");
            this.Property(e => e.Password).IsUnicode(false).IsRequired().HasMaxLength(50);
            // Every role must reference a level; without cascade delete, removing a level that
            // still has roles fails.
            this.HasMany(e => e.Roles).WithRequired(e => e.UserLevel).WillCascadeOnDelete(false);
        }
    }
}
