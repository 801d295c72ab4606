namespace Mix2WinNext.Tests
{
    using System;
    using Autofac;
    using JaltaVan.Mix2WinNext;
    using JaltaVan.Mix2WinNext.Common;

    /// <summary>
    /// The program's container, built by the composition root, with <see cref="IoC"/> over it as the program's start sets it.
    /// </summary>
    internal static class TestProgram
    {
        /// <summary>
        /// Lazy builds the container once, on the first Resolve, and lets every test share it.
        /// Concurrent first calls still build it only once.
        /// </summary>
        private static readonly Lazy<IContainer> Container = new Lazy<IContainer>(() =>
        {
            var container = CompositionRoot.Build();
            // IoC is set up before the container is handed out, so code that reaches it through
            // IoC sees the same container.
            CompositionRoot.InitializeIoC(container);
            return container;
        });

        public static T Resolve<T>() => Container.Value.Resolve<T>();
    }
}
