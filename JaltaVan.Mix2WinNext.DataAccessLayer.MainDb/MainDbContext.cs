/*
 * Entity Framework context of the main database, with a set for each configuration, user, price
 * and tinting table. EF never creates or migrates the schema, and both constructors turn lazy
 * loading off, so related data comes only when a query asks for it. The table mappings are not
 * written here; they are gathered from the configuration classes in this assembly when the model
 * is built.
 */
namespace JaltaVan.Mix2WinNext.DataAccessLayer.MainDb
{
    using System;
    using System.Data.Common;
    using System.Data.Entity;
    using System.Data.Entity.SqlServer;
    using System.Reflection;
    using JaltaVan.Mix2WinNext.Common;
    using Entities.Main;

    public class MainDbContext : DbContext
    {
        static MainDbContext()
        {
            // A null initializer stops EF from creating or checking the database on first use, so
            // the schema must already exist.
            Database.SetInitializer<MainDbContext>(null);
            // Touching the SQL Server provider singleton ties this assembly to
            // EntityFramework.SqlServer, the provider the context runs on.
            var instance = SqlProviderServices.Instance;
        }

        /// <summary>
        /// The context does not own this connection: disposing the context leaves the caller to
        /// close and dispose it.
        /// </summary>
        public MainDbContext(DbConnection connection)
            : base(connection, false)
        {
            // Navigation properties stay unloaded unless a query uses Include or loads them
            // explicitly.
            this.Configuration.LazyLoadingEnabled = false;
        }

        /// <summary>
        /// This context builds and owns its connection from the configured main database string.
        /// </summary>
        public MainDbContext()
            : base(ConnectionStrings.MainDbConnectionString)
        {
            this.Configuration.LazyLoadingEnabled = false;
        }

        /// <summary>
        /// The sets are virtual so a derived or test context can replace them.
        /// </summary>
        public virtual DbSet<CfgBrand> CfgBrands { get; set; }
        public virtual DbSet<CfgDispenser> CfgDispensers { get; set; }
        public virtual DbSet<CfgDispenserOption> CfgDispenserOptions { get; set; }
        public virtual DbSet<CfgDispenserMC> CfgDispenserMCs { get; set; }
        public virtual DbSet<CfgCanisterColorant> CfgCanisterColorants { get; set; }
        public virtual DbSet<CfgColorant> CfgColorants { get; set; }
        public virtual DbSet<CfgTintingSystem> CfgTintingSystems { get; set; }
        public virtual DbSet<CfgTintingSystemColorants> CfgTintingSystemColorants { get; set; }
        public virtual DbSet<CfgSpectro> CfgSpectroes { get; set; }
        public virtual DbSet<CfgSpectroOption> CfgSpectroOptions { get; set; }
        public virtual DbSet<DefaultSpectroOption> DefaultSpectroOptions { get; set; }
        public virtual DbSet<DefaultDispenserOption> DefaultDispenserOptions { get; set; }
        public virtual DbSet<CfgGeneralSetting> CfgGeneralSettings { get; set; }
        public virtual DbSet<CfgLayoutSetting> CfgLayoutSettings { get; set; }
        public virtual DbSet<CfgMusicSetting> CfgMusicSettings { get; set; }
        public virtual DbSet<CfgPriceSetting> CfgPriceSettings { get; set; }
        public virtual DbSet<CfgPrinterSetting> CfgPrinterSettings { get; set; }
        public virtual DbSet<CfgAcropolis> CfgAcropolis { get; set; }
        public virtual DbSet<CfgColor> CfgColors { get; set; }
        public virtual DbSet<CfgMenu> CfgMenus { get; set; }
        public virtual DbSet<CfgSchedule> CfgSchedules { get; set; }
        public virtual DbSet<User> Users { get; set; }
        public virtual DbSet<Role> Roles { get; set; }
        public virtual DbSet<UserLevel> UserLevels { get; set; }
        public virtual DbSet<Language> Languages { get; set; }
        public virtual DbSet<VersionInfo> VersionInfoes { get; set; }
        public virtual DbSet<QueuedJob> QueuedJobs { get; set; }
        public virtual DbSet<RunningBrandOutputOperation> RunningBrandOutputOperations { get; set; }
        public virtual DbSet<UsedAntiCounterfitCode> UsedAntiCounterfitCodes { get; set; }
        public virtual DbSet<BatchQualityControlDeltas> BatchQualityControlDeltas { get; set; }
        public virtual DbSet<ExtSysInfoCmm> ExtSysInfoCmm { get; set; }
        public virtual DbSet<TintingSystemCombi> TintingSystemCombis { get; set; }
        public virtual DbSet<TintingSystemTsCombi> TintingSystemTsCombi { get; set; }
        public virtual DbSet<TSCombiCanisterColorant> TsCombiCanisterColorant { get; set; }
        public virtual DbSet<Unit> Units { get; set; }
        public virtual DbSet<Shotsize> Shotsizes { get; set; }
        public virtual DbSet<Substrate> Substrates { get; set; }
        public virtual DbSet<Reflectance> Reflectances { get; set; }
        public virtual DbSet<PriceVersion> PriceVersions { get; set; }
        public virtual DbSet<PriceGroupsPrice> PriceGroupsPrice { get; set; }
        public virtual DbSet<PriceGroupsBrandPrice> PriceGroupsBrandPrice { get; set; }
        public virtual DbSet<ColorantsPrice> ColorantsPrice { get; set; }
        public virtual DbSet<BasepaintsPrice> BasepaintsPrice { get; set; }
        public virtual DbSet<BasepaintsMargin> BasepaintsMargin { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            if (modelBuilder == null)
            {
                throw new ArgumentNullException("modelBuilder");
            }

            // Registers each concrete configuration class in this assembly, such as the key and
            // table rules beside this file, so a new mapping only needs to be added as a class.
            // The abstract SettingConfiguration takes effect only through subclasses like
            // CfgLayoutSettingConfiguration.
            modelBuilder.Configurations.AddFromAssembly(Assembly.GetAssembly(typeof(MainDbContext)));
        }
    }
}
