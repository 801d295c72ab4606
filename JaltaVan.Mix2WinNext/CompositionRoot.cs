// -----------------------------------------------------------------------
// <summary>
// The program's composition root: builds the Autofac container the way the modules register the program's classes.
// It needs no WPF, so the tests, the program and the setup UI build their container through it.
// </summary>
// -----------------------------------------------------------------------
namespace JaltaVan.Mix2WinNext
{
    using Autofac;

    using ColorClasses = JaltaVan.Valviza.ColorClasses;
    using ColorSchemeCalculations = JaltaVan.ColorScheming;

    /// <summary>
    /// Builds the program's container.
    /// </summary>
    public static class CompositionRoot
    {
        #region Methods

        /// <summary>
        /// Builds the container with every module of the program.
        /// </summary>
        /// <returns>The container.</returns>
        public static IContainer Build()
        {
            var builder = new ContainerBuilder();
            Register(builder);
            return builder.Build();
        }

        /// <summary>
        /// Registers the program's modules and the classes they leave unregistered.
        /// </summary>
        /// <param name="builder">Container builder.</param>
        public static void Register(ContainerBuilder builder)
        {
            // Colour science, as ServicesModule registers it.
            builder.RegisterType<ColorClasses.ColorClassesCalculator>().As<ColorClasses.IColorClassesCalculator>();
            builder.RegisterType<ColorSchemeCalculations.ColorSchemeCalculator>().As<ColorSchemeCalculations.IColorSchemeCalculator>();
            builder.RegisterType<Valviza.ColorSpaces.Comparers.dE2000Comparer>().As<Valviza.ColorSpaces.Comparers.Interfaces.IdE2000Comparer>();
            builder.RegisterType<Valviza.ColorSpaces.Comparers.dEcmcComparer>().As<Valviza.ColorSpaces.Comparers.Interfaces.IdEcmcComparer>();
            builder.RegisterType<Valviza.ColorCalculations.Calculator>().As<Valviza.ColorCalculations.Interop.ICalculator>();
            builder.RegisterType<Valviza.ColorSpaces.Converters.LabConverter>().As<Valviza.ColorSpaces.Converters.Interfaces.ILabConverter>();
        }

        #endregion
    }
}
