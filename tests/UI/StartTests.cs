namespace Mix2WinNext.Tests.UI
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using Autofac;
    using Autofac.Core;
    using JaltaVan.Mix2WinNext.Queries.Contracts;
    using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
    using JaltaVan.Mix2WinNext.ViewModels.Shared;
    using Xunit;

    /// <summary>
    /// The program's start: the composition root's container and the start-up initialisation.
    /// </summary>
    [Collection("UI")]
    public class StartTests
    {
        [Fact]
        public void TheContainerResolvesEveryRegisteredServiceAndDialogFactory()
        {
            var container = UiProgram.Value;

            // A class made with run-time arguments (a dialog view model, an online client) is resolved by its Factory.
            var failed = container.ComponentRegistry.Registrations
                .SelectMany(r => r.Services.OfType<TypedService>().Select(s => (s.ServiceType, Factory: r.Activator.LimitType.GetNestedType("Factory"))))
                .Where(s => !s.ServiceType.ContainsGenericParameters && !IsQuery(s.ServiceType))
                .Where(s => !IsWired(container, s.ServiceType) && (s.Factory == null || !IsWired(container, s.Factory)))
                .Select(s => s.ServiceType.FullName).Distinct();

            Assert.Empty(failed);
        }

        [Fact]
        public async Task StartUpInitialisesTheSimulatedSpectroAndTheDispenser()
        {
            using (UiProgram.SeedSpectroAndDispenser("No", "No"))
            using (UiProgram.Value.Resolve<IDispenserService>()) // lets go of the command folder other tests drive
            {
                var start = UiProgram.Value.Resolve<InitializeViewModel>();

                await start.Initialize();

                Assert.Equal(("Spectro initialized.", "UDCP initialized."), (start.SpectroStatus, start.UdcpStatus));
                Assert.False(start.ShowSpectroSpinner || start.ShowUdcpSpinner);
            }
        }

        /// <summary>The queries are registered too (QueriesModule scans their assembly, which holds their handlers).</summary>
        private static bool IsQuery(Type type) =>
            type.GetInterfaces().Concat(new[] { type }).Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IQuery<>));

        /// <summary>Resolves the service; only a dependency the container lacks counts as a failure, not what a
        /// constructor does with the (empty) databases.</summary>
        private static bool IsWired(IContainer container, Type type)
        {
            try
            {
                container.Resolve(type);
                return true;
            }
            catch (DependencyResolutionException e)
            {
                return !(e.GetBaseException() is DependencyResolutionException);
            }
        }
    }
}
