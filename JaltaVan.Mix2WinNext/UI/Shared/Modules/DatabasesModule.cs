namespace JaltaVan.Mix2WinNext.UI.Shared.Modules
{
    using JaltaVan.Mix2WinNext.DataAccessLayer.Factories;
    using JaltaVan.Mix2WinNext.DataAccessLayer.LogsDb;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
    using JaltaVan.Mix2WinNext.Database.Brand;
    using JaltaVan.Mix2WinNext.Factories.Contracts;
    using Autofac;

    /// <summary>
    /// Module to register the database context factories.
    /// </summary>
    public class DatabasesModule : ModuleBase
    {
        /// <summary>
        /// Load the databases module.
        /// </summary>
        /// <param name="builder">Container builder.</param>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Each context factory is one instance for the whole container; every consumer shares
            // it, so any state it keeps is shared too.
            builder.RegisterType<BrandContextFactory>().As<IContextFactory<BrandDbContext>>().SingleInstance();
            builder.RegisterType<MainContextFactory>().As<IContextFactory<MainDbContext>>().SingleInstance();
            builder.RegisterType<LogsContextFactory>().As<IContextFactory<LogsDbContext>>().SingleInstance();

            // The user database transactions live in the factory: one instance serves them all.
            builder.RegisterType<UserContextFactory>().As<IContextFactory<UserDbContext>>().As<ISupportTransaction>().SingleInstance();
        }
    }
}
