/*
 * Builds a container from DatabasesModule alone and checks that the user-database context factory
 * is one shared instance that also serves as ISupportTransaction, so transactions and user
 * contexts come from one factory; the main and brand factories need only resolve.
 */
using Autofac;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Database.Brand;
using JaltaVan.Mix2WinNext.Factories.Contracts;
using JaltaVan.Mix2WinNext.UI.Shared.Modules;
using Xunit;

namespace Mix2WinNext.Tests.Databases
{
    public class DatabasesModuleTests
    {
        [Fact]
        public void UserTransactionsAndContextsComeFromOneFactory()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule(new DatabasesModule());
            using (var container = builder.Build())
            {
                var userFactory = container.Resolve<IContextFactory<UserDbContext>>();
                Assert.Same(userFactory, container.Resolve<ISupportTransaction>());
                Assert.Same(userFactory, container.Resolve<IContextFactory<UserDbContext>>());
                Assert.NotNull(container.Resolve<IContextFactory<MainDbContext>>());
                Assert.NotNull(container.Resolve<IContextFactory<BrandDbContext>>());
            }
        }
    }
}
