namespace Mix2WinNext.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Autofac;
    using JaltaVan.Mix2WinNext;
    using JaltaVan.Mix2WinNext.Common;

    /// <summary>
    /// The program's container, built by the composition root, with <see cref="IoC"/> over it as the program's start sets it.
    /// </summary>
    internal static class TestProgram
    {
        private static readonly Lazy<IContainer> Container = new Lazy<IContainer>(() =>
        {
            var container = CompositionRoot.Build();
            IoC.Initialize((type, key) => container.Resolve(type), type => ((IEnumerable<object>)container.Resolve(typeof(IEnumerable<>).MakeGenericType(type))).ToList());
            return container;
        });

        public static T Resolve<T>() => Container.Value.Resolve<T>();
    }
}
