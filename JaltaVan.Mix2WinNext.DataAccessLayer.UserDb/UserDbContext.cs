namespace JaltaVan.Mix2WinNext.DataAccessLayer.UserDb
{
    using System;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Data.Entity.SqlServer;
    using System.Reflection;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using Entities.User;

    /// <summary>
    /// User database context.
    /// </summary>
    public class UserDbContext : BrandDbContext
    {
        /// <summary>
        /// Initializes the <see cref="UserDbContext"/> class.
        /// </summary>
        static UserDbContext()
        {
            // A null initializer stops Entity Framework from creating, migrating or checking the
            // schema of this database on first use.
            Database.SetInitializer<UserDbContext>(null);
            // Reading this property keeps a compile-time reference to the SQL Server provider of
            // Entity Framework; the value itself is unused.
            var instance = SqlProviderServices.Instance;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserDbContext"/> class.
        /// </summary>
        /// <param name="connection">The external SQL connection.</param>
        public UserDbContext(DbConnection connection)
            : base(connection)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserDbContext"/> class.
        /// </summary>
        public UserDbContext()
            : base(ConnectionStrings.UserDbConnectionString, false)
        {
            // Same setting as in the static constructor; the call is repeated here on every
            // construction.
            Database.SetInitializer<UserDbContext>(null);
        }

        /// <summary>
        /// Gets or sets the customers.
        /// </summary>
        /// <value>
        /// The customers.
        /// </value>
        public virtual DbSet<Customer> Customers { get; set; }

        /// <summary>
        /// Gets or sets the delivered colorants.
        /// </summary>
        /// <value>
        /// The delivered colorants.
        /// </value>
        public virtual DbSet<DeliveredColorant> DeliveredColorants { get; set; }
        /// <summary>
        /// Dispensed colorants, keyed by dispense and colorant as set in
        /// DispensedColorantConfiguration.
        /// </summary>
        public virtual DbSet<DispensedColorant> DispensedColorants { get; set; }

        /// <summary>
        /// Gets or sets the deliveries.
        /// </summary>
        /// <value>
        /// The deliveries.
        /// </value>
        public virtual DbSet<Delivery> Deliveries { get; set; }

        /// <summary>
        /// Gets or sets recoverables.
        /// </summary>
        /// <value>
        /// Recoverables.
        /// </value>
        public virtual DbSet<Recoverable> Recoverables { get; set; }

        /// <summary>
        /// Gets or sets left overs.
        /// </summary>
        /// <value>
        /// Left overs.
        /// </value>
        public virtual DbSet<LeftOver> LeftOvers { get; set; }

        /// <summary>
        /// Gets or sets the delivery signatures.
        /// </summary>
        /// <value>
        /// The delivery signatures.
        /// </value>
        public virtual DbSet<DeliverySignature> DeliverySignatures { get; set; }

        /// <summary>
        /// Gets or sets the infos.
        /// </summary>
        /// <value>
        /// The infos.
        /// </value>
        public virtual DbSet<Info> Infos { get; set; }

        /// <summary>
        /// Gets or sets the customer color collection colors.
        /// </summary>
        /// <value>
        /// The customer color collection colors.
        /// </value>
        public virtual DbSet<CustomerColorCollectionColor> CustomerColorCollectionColors { get; set; }

        /// <summary>
        /// Gets or sets the order delivery customers.
        /// </summary>
        /// <value>
        /// The order delivery customers.
        /// </value>
        public virtual DbSet<OrderDeliveryCustomer> OrderDeliveryCustomers { get; set; }

        /// <summary>
        /// Gets or sets the orders.
        /// </summary>
        /// <value>
        /// The orders.
        /// </value>
        public virtual DbSet<Order> Orders { get; set; }

        /// <summary>
        /// Gets or sets the updates.
        /// </summary>
        /// <value>
        /// The updates.
        /// </value>
        public virtual DbSet<Update> Updates { get; set; }

        /// <summary>
        /// Gets or sets the version info.
        /// </summary>
        /// <value>
        /// The version info.
        /// </value>
        public virtual DbSet<VersionInfo> VersionInfo { get; set; }

        /// <summary>
        /// Gets or sets the color collection color recipes.
        /// </summary>
        /// <value>
        /// The color collection color recipes.
        /// </value>
        public virtual DbSet<ColorCollectionColorRecipe> ColorCollectionColorRecipes { get; set; }

        /// <summary>
        /// Gets or sets the color collection color comments.
        /// </summary>
        /// <value>
        /// The color collection color comments.
        /// </value>
        public virtual DbSet<ColorCollectionColorComment> ColorCollectionColorComments { get; set; }

        /// <summary>
        /// Gets or sets delivery reflectances.
        /// </summary>
        /// <value>
        /// Delivery reflectances.
        /// </value>
        public virtual DbSet<DeliveryReflectance> DeliveryReflectances { get; set; }

        /// <summary>
        /// Applies the model.
        /// </summary>
        /// <param name="modelBuilder">The model builder.</param>
        /// <exception cref="System.ArgumentNullException">modelBuilder</exception>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Entity Framework calls this once per context type and caches the model, so changes
            // here only take effect in a new process.
            if (modelBuilder == null)
            {
                throw new ArgumentNullException("modelBuilder");
            }

            // The brand model is configured first, then every EntityTypeConfiguration in this
            // assembly is added, such as DispensedColorantConfiguration.
            base.OnModelCreating(modelBuilder);
            modelBuilder.Configurations.AddFromAssembly(Assembly.GetAssembly(typeof(UserDbContext)));
        }

        /// <summary>
        /// Save changes in the database.
        /// </summary>
        /// <returns>
        /// The number of objects saved to the underlying database.
        /// </returns>
        public override int SaveChanges()
        {
            // In training mode nothing is written and 0 is returned; the tracked changes stay
            // pending in the context.
            return AppSettings.TrainingMode ? 0 : base.SaveChanges();
        }
    }
}
