/*
 * A disposable dispenser driver that reports whether it is installed or stopped. Initialize
 * returns a bool, and the driver hands out its command service and its configuration.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    using System;

    public interface IUdcpDriver : IDisposable
    {
        bool Installed { get; }

        bool Stopped { get; }

        bool Initialize();

        IUdcpCommandService GetCommandService();
        IUdcpConfig GetUdcpConfig();
    }
}
