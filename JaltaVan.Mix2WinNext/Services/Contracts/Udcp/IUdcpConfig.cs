namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    using Enums;

    public interface IUdcpConfig
    {
        /// <summary>
        /// Initialized lets callers check whether Initialize has run before reading the values
        /// below.
        /// </summary>
        bool Initialized { get; }

        // Mix2Win [Client] version
        string UdcpServer { get; }

        // UDCP version used by Mix2Win
        string UdcpServerUdcpVersion { get; }

        // UDCP Driver version
        string UdcpDriver { get; }

        // UDCP version used by the Driver
        string UdcpClientUdcpVersion { get; }

        // Dispenser family type code
        int UdcpDispenserFamilyCode { get; }

        string UdcpDriverCommandFolder { get; }

        string UdcpDriverTempFolder { get; }

        Manufacturer Manufacturer { get; }

        /// <summary>
        /// The active version is an int, unlike the string version properties above.
        /// </summary>
        int UdcpActiveVersion { get; }

        bool IsV18UdcpSimulatorActive { get; }

        void Initialize();
    }
}
