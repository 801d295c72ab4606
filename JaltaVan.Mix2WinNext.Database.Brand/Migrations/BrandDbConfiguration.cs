namespace JaltaVan.Mix2WinNext.Database.Brand.Migrations
{
    using System.Data.Entity.Migrations;

    /// <summary>
    /// Represents the configuration for the BrandDbContext.
    /// </summary>
    /// <seealso cref="DbMigrationsConfiguration{BrandDbContext}" />
    public sealed class BrandDbConfiguration : DbMigrationsConfiguration<BrandDbContext>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BrandDbConfiguration"/> class.
        /// </summary>
        public BrandDbConfiguration()
        {
            // Lets Entity Framework apply model changes without code-based migrations; changes
            // that would lose data still fail unless data loss is allowed.
            this.AutomaticMigrationsEnabled = true;
        }
    }
}
