/*
 * Maps the Translation entity with ID as primary key; both ID and Autoinc take values supplied by
 * the application, not generated by the database.
 */
namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb.EntityTypeConfigurations
{
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.ModelConfiguration;
    using Entities.Main;

    public class TranslationConfiguration : EntityTypeConfiguration<Translation>
    {
        public TranslationConfiguration()
        {
            this.HasKey(bo => new { bo.ID });
            this.Property(bo => bo.Autoinc).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            this.Property(bo => bo.ID).HasDatabaseGeneratedOption(DatabaseGeneratedOption.None);
            // Each color column holds at most six characters.
            this.Property(l => l.FontColor).HasMaxLength(6);
            this.Property(l => l.BackgroundColor).HasMaxLength(6);
        }
    }
}
