/*
 * Checks that the container from CompositionRoot.Build resolves an ICalculator, disposing the
 * container afterwards.
 */
namespace Mix2WinNext.Tests
{
    using Autofac;
    using JaltaVan.Mix2WinNext;
    using JaltaVan.Valviza.ColorCalculations.Interop;
    using Xunit;

    public class CompositionRootTests
    {
        [Fact]
        public void TheContainerResolvesTheColourCalculator()
        {
            using (var container = CompositionRoot.Build())
            {
                Assert.NotNull(container.Resolve<ICalculator>());
            }
        }
    }
}
