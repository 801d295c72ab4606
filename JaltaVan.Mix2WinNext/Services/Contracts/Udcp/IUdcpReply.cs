namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    using JaltaVan.Mix2WinNext.Services.Contracts.Udcp.Enums;

    /// <summary>
    /// Specifies the way the UDCP Reply-command should be build.
    /// </summary>
    public interface IUdcpReply
    {
        /// <summary>
        /// The ButtonCode to be returned to the DispenserDriver.
        /// </summary>
        ButtonCode ButtonCode { get; }
    }
}
