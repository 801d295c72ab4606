/*
 * File kinds, implicitly numbered from cmd at zero to reply at five.
 */
namespace JaltaVan.Mix2WinNext.Services.Udcp
{
    public enum UdcpFileType
    {
        cmd,
        busy,
        result,
        abort,
        message,
        reply
    }
}
