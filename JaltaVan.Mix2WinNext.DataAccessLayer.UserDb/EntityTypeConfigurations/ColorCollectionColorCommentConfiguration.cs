namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb.EntityTypeConfigurations
{
    using System.Data.Entity.ModelConfiguration;
    using Entities.User;

    /// <summary>
    /// Color collection color comment configuration.
    /// </summary>
    public class ColorCollectionColorCommentConfiguration : EntityTypeConfiguration<ColorCollectionColorComment>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ColorCollectionColorCommentConfiguration"/> class.
        /// </summary>
        public ColorCollectionColorCommentConfiguration()
        {
            // The key is the color collection color id alone, so each color collection color has
            // at most one comment.
            this.HasKey(cccc => new { cccc.ColorCollectionColorId });
            // The comment is the dependent end of a required one-to-one, so its key doubles as the
            // foreign key to the color.
            this.HasRequired(cccc => cccc.ColorCollectionColor).WithRequiredDependent();
            this.Property(cccc => cccc.Comment).HasMaxLength(1024);
        }
    }
}
