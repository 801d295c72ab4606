/*
 * Defines the Entity Framework 6 context for the brand database and the query filters that narrow
 * a set of products. BrandDbContext exposes one DbSet per table or view and loads every entity
 * mapping from configuration classes in its own assembly. The connection-string constructor turns
 * off lazy loading, proxies and automatic change detection, so callers must load related data
 * explicitly and tell the context about changes. That constructor also picks the database
 * initializer, which EF keeps per context type for the whole process. ProductFilter's extension
 * methods then compose onto product queries built from this context.
 */
namespace JaltaVan.Mix2WinNext.Database.Brand
{
    using System;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Data.Entity.SqlServer;
    using System.Reflection;
    using Entities;

    public class BrandDbContext : DbContext
    {
        /// <summary>
        /// Reading SqlProviderServices.Instance makes this assembly reference and load the EF SQL
        /// Server provider type before any context is used; the local variable's value is never
        /// read.
        /// </summary>
        static BrandDbContext()
        {
            var instance = SqlProviderServices.Instance;
        }

        /// <summary>
        /// The caller keeps ownership of the connection because contextOwnsConnection is false, so
        /// disposing the context leaves it open. Unlike the string constructor, this one keeps EF's
        /// default lazy loading, proxy creation and change detection and sets no initializer.
        /// </summary>
        public BrandDbContext(DbConnection connection)
            : base(connection, false) { }

        /// <summary>
        /// The string is passed to DbContext, which accepts either a connection string or a
        /// configured connection name.
        /// </summary>
        public BrandDbContext(string connectionString, bool enableMigrations = false)
            : base(connectionString)
        {
            // With lazy loading and proxies off, navigation properties stay empty unless queries
            // load them with Include. The returned entities are plain instances of the entity
            // classes.
            Configuration.LazyLoadingEnabled = false;
            Configuration.ProxyCreationEnabled = false;
            // SaveChanges will not notice edits to tracked entities unless
            // ChangeTracker.DetectChanges is called or the entry state is set explicitly.
            Configuration.AutoDetectChangesEnabled = false;

            // SetInitializer is static and applies to every BrandDbContext in the process, so the
            // last constructor call decides it. EF runs the initializer once, on first use. A null
            // initializer means the database is neither created nor checked.
            // CreateDatabaseIfNotExists builds the schema from the model only when the database is
            // missing.
            if (!enableMigrations)
                Database.SetInitializer<BrandDbContext>(null);
            else
                Database.SetInitializer<BrandDbContext>(new CreateDatabaseIfNotExists<BrandDbContext>());
        }

        //DbTable
        public virtual DbSet<BrandCansize> BrandCansizes { get; set; }
        public virtual DbSet<BrandColorant> BrandColorants { get; set; }
        public virtual DbSet<BrandColorCollection> BrandColorCollections { get; set; }
        public virtual DbSet<ProductColorCollection> ProductColorCollections { get; set; }
        public virtual DbSet<BrandLanguage> BrandLanguages { get; set; }
        public virtual DbSet<Brand> Brands { get; set; }
        public virtual DbSet<Cansize> Cansizes { get; set; }
        public virtual DbSet<Colorant> Colorants { get; set; }
        public virtual DbSet<ColorClass> ColorClasses { get; set; }
        public virtual DbSet<ColorClassName> ColorClassNames { get; set; }
        public virtual DbSet<ColorClassType> ColorClassTypes { get; set; }
        public virtual DbSet<ColorCollectionColorName> ColorCollectionColorNames { get; set; }
        public virtual DbSet<ColorCollectionColorRemark> ColorCollectionColorRemarks { get; set; }
        public virtual DbSet<ColorCollectionColor> ColorCollectionColors { get; set; }
        public virtual DbSet<ColorCollection> ColorCollections { get; set; }
        public virtual DbSet<ColorNameType> ColorNameTypes { get; set; }
        public virtual DbSet<ColorProductAvailability> ColorProductAvailability { get; set; }
        public virtual DbSet<ColorReflectance> ColorReflectances { get; set; }
        public virtual DbSet<Color> Colors { get; set; }
        public virtual DbSet<ColorScheme> ColorSchemes { get; set; }
        public virtual DbSet<ColorSchemeType> ColorSchemeTypes { get; set; }
        public virtual DbSet<CompositeColorCollection> CompositeColorCollections { get; set; }
        public virtual DbSet<CriteriaSet> CriteriaSets { get; set; }
        public virtual DbSet<DispenseSpeedType> DispenseSpeedTypes { get; set; }
        public virtual DbSet<InShopCalctype> InShopCalctypes { get; set; }
        public virtual DbSet<Language> Languages { get; set; }
        public virtual DbSet<Mix2WinBrand> Mix2WinBrands { get; set; }
        public virtual DbSet<NonFeasibleRemark> NonFeasibleRemarks { get; set; }
        public virtual DbSet<OwnerType> OwnerTypes { get; set; }
        public virtual DbSet<ProductBasepaintCansize> ProductBasepaintCansizes { get; set; }
        public virtual DbSet<ProductBasepaintConstraint> ProductBasepaintConstraints { get; set; }
        public virtual DbSet<ProductBasepaintKS> ProductBasepaintKS { get; set; }
        public virtual DbSet<ProductBasepaintMultiKS> ProductBasepaintMultiKS { get; set; }
        public virtual DbSet<ProductBasepaint> ProductBasepaints { get; set; }
        public virtual DbSet<ProductColorantConstraint> ProductColorantConstraints { get; set; }
        public virtual DbSet<ProductColorantKS> ProductColorantKS { get; set; }
        public virtual DbSet<ProductColorantMultiKS> ProductColorantMultiKS { get; set; }
        public virtual DbSet<ProductColorant> ProductColorants { get; set; }
        public virtual DbSet<Product> Products { get; set; }
        public virtual DbSet<ProductSpecificationName> ProductSpecificationNames { get; set; }
        public virtual DbSet<ProductSpecification> ProductSpecifications { get; set; }
        public virtual DbSet<ProductSpecificationType> ProductSpecificationTypes { get; set; }
        public virtual DbSet<ReadymixUndercoatName> ReadymixUndercoatNames { get; set; }
        public virtual DbSet<ReadymixUndercoat> ReadymixUndercoats { get; set; }
        public virtual DbSet<RecipeColorant> RecipeColorants { get; set; }
        public virtual DbSet<RecipeRemark> RecipeRemarks { get; set; }
        public virtual DbSet<Recipe> Recipes { get; set; }
        public virtual DbSet<Reflectance> Reflectances { get; set; }
        public virtual DbSet<RelatedProductColor> RelatedProductColors { get; set; }
        public virtual DbSet<RemarkName> RemarkNames { get; set; }
        public virtual DbSet<Remark> Remarks { get; set; }
        public virtual DbSet<Shotsize> Shotsizes { get; set; }
        public virtual DbSet<SpectroType> SpectroTypes { get; set; }
        public virtual DbSet<Substrate> Substrates { get; set; }
        public virtual DbSet<TintingSystemCansize> TintingSystemCansizes { get; set; }
        public virtual DbSet<TintingSystemColorant> TintingSystemColorants { get; set; }
        public virtual DbSet<TintingSystemSpectroType> TintingSystemSpectroTypes { get; set; }
        public virtual DbSet<TintingSystem> TintingSystems { get; set; }
        public virtual DbSet<Unit> Units { get; set; }

        public virtual DbSet<FlattenedColorCollectionColor> ViewFlattenedColorCollectionColors { get; set; }
        /// <summary>
        /// Registers every EntityTypeConfiguration and ComplexTypeConfiguration class in this
        /// context's assembly. A new entity needs its mapping class in that assembly as well as a
        /// DbSet here.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            if (modelBuilder == null) throw new ArgumentNullException("modelBuilder");

            modelBuilder.Configurations.AddFromAssembly(Assembly.GetAssembly(typeof(BrandDbContext)));
        }
    }
}
