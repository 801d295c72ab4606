/*
 * Gives the UDCP service status with explicit values; NotInitialized is 0, the default.
 */
namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public enum UdcpServiceStatus
    {
        NotInitialized = 0,

        Unknown = 1,

        Idle = 2,

        Busy = 3,

        Stopped = 4,

        NotInstalled = 5,

        Initialized = 6
    }
}
