/*
 * Holds a response string for a UDCP challenge.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    public interface IUdcpChallengeResponse
    {
        string ChallengeResponse { get; }
    }
}
