/*
 * Registers the spectro device factory and the spectro service as shared singletons behind their
 * interfaces, and the Acropolis service as a per-resolution instance.
 */
namespace JaltaVan.Mix2WinNext.UI.Shared.Modules
{
    using JaltaVan.Mix2WinNext.Services.Acropolis;
    using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis;
    using JaltaVan.Mix2WinNext.Services.Contracts.Spectro;
    using JaltaVan.Mix2WinNext.Services.Spectro;
    using Autofac;

    /// <summary>
    /// Module to register spectros.
    /// </summary>
    public class SpectrosModule : ModuleBase
    {
        /// <summary>
        /// Load the spectro module.
        /// </summary>
        /// <param name="builder">Container builder.</param>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<SpectroDeviceFactory>().As<ISpectroDeviceFactory>().SingleInstance();
            builder.RegisterType<SpectroService>().As<ISpectroService>().SingleInstance();
            // If a singleton such as SpectroService takes IAcropolisService in its constructor, it
            // keeps the one instance it received for the container's lifetime.
            builder.RegisterType<AcropolisService>().As<IAcropolisService>();
        }
    }
}
