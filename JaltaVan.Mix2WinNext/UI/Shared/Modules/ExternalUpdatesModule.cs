/*
 * Registers the external-update components with an Autofac container: dispense request processors
 * and their factory, a prices zip parser, the profile settings processor, the profile transformer
 * and a set of file watchers. Types registered without As are resolved by their concrete class,
 * and each resolution creates a new instance. Those marked SingleInstance are created once and
 * shared by every consumer in the container. The module adds no behaviour of its own: Autofac runs
 * Load when the module is registered with a ContainerBuilder. Dependencies between these types are
 * satisfied at resolve time, so the order of registration here does not matter.
 */
using Autofac;
using JaltaVan.Mix2WinNext.ExternalUpdates;
using JaltaVan.Mix2WinNext.ExternalUpdates.DispenseRequests;
using JaltaVan.Mix2WinNext.ExternalUpdates.DispenseRequests.Formats.CaRMA;
using JaltaVan.Mix2WinNext.ExternalUpdates.DispenseRequests.Formats.ThirdParty;
using JaltaVan.Mix2WinNext.ExternalUpdates.PartialUpdates;
using JaltaVan.Mix2WinNext.ExternalUpdates.Profiles;
using JaltaVan.Mix2WinNext.ExternalUpdates.Contracts;
using JaltaVan.Mix2WinNext.ExternalUpdates.Contracts.Profiles;
using JaltaVan.Mix2WinNext.ExternalUpdates.ExternalResponses;

namespace JaltaVan.Mix2WinNext.UI.Shared.Modules
{
    /// <summary>
    /// Module to register external updates functionality.
    /// </summary>
    public class ExternalUpdatesModule : ModuleBase
    {
        /// <summary>
        /// Load the external updates module.
        /// </summary>
        /// <param name="builder">Container builder.</param>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<ExternalDispenseFactory>();

            // Register formats
            builder.RegisterType<CarmaDispenseProcessor>();
            builder.RegisterType<ThirdPartyDispenseProcessor>();

            builder.RegisterType<ExternalDispenseFactory>();

            builder.RegisterType<PricesZipParser>();
            builder.RegisterType<ProfileSettingsProcessor>().As<IProfileSettingsProcessor>();
            // DirectoryWatcherService is exposed only as IDirectoryWatcherService, so asking the
            // container for the concrete class fails, and the single instance is shared by
            // everything that requests the interface.
            builder.RegisterType<DirectoryWatcherService>().As<IDirectoryWatcherService>().SingleInstance();
            builder.RegisterType<DispenseRequestsWatcher>().SingleInstance();
            builder.RegisterType<ExternalDispenseResponseWatcher>().SingleInstance();

            builder.RegisterType<ProfileWatcher>().SingleInstance();
            builder.RegisterType<BrandOutputFileWatcher>().SingleInstance();
            builder.RegisterType<csigFileWatcher>().SingleInstance();
            builder.RegisterType<pu2FileWatcher>().SingleInstance();
            builder.RegisterType<puFileWatcher>().SingleInstance();
            builder.RegisterType<priFileWatcher>().SingleInstance();
            builder.RegisterType<promoFileWatcher>().SingleInstance();
            builder.RegisterType<SubstrateFileWatcher>().SingleInstance();
            builder.RegisterType<xmlFileWatcher>().SingleInstance();

            builder.RegisterType<ProfileTransformer>();
        }
    }
}
