/*
 * Registers the online-sync pieces: a file transfer client and a CRM client behind their
 * interfaces, the individual brand, file and setting transactions, the transaction factory, online
 * settings and the sync component. None is SingleInstance, so every resolution builds a fresh
 * object, including each transaction.
 */
namespace JaltaVan.Mix2WinNext.UI.Shared.Modules
{
    using JaltaVan.Mix2WinNext.Music;
    using JaltaVan.Mix2WinNext.Music.Interfaces;
    using JaltaVan.Mix2WinNext.Services.Implementations.Online;
    using JaltaVan.Mix2WinNext.Services.Implementations.Online.OnlineSync;
    using JaltaVan.Mix2WinNext.Services.Implementations.Online.Transactions;
    using Autofac;

    /// <summary>
    /// Module to register music and online functionality.
    /// </summary>
    public class MusicModule : ModuleBase
    {
        /// <summary>
        /// Load the music module.
        /// </summary>
        /// <param name="builder">Container builder.</param>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<FileTransferClient>().As<IFileTransferClient>();
            builder.RegisterType<CrmClient>().As<ICrmClient>();
            // Transactions are registered as their concrete types with no interface, so whatever
            // builds them must ask the container for that exact class.
            builder.RegisterType<DeleteBrandTransaction>();
            builder.RegisterType<UpdateBrandTransaction>();
            builder.RegisterType<DeleteFileTransaction>();
            builder.RegisterType<DownloadFileTransaction>();
            builder.RegisterType<UpdateSettingTransaction>();
            builder.RegisterType<UploadFileTransaction>();
            builder.RegisterType<OnlineTransactionFactory>().As<IOnlineTransactionFactory>();
            builder.RegisterType<OnlineSettings>();
            builder.RegisterType<OnlineSync>();
        }
    }
}
