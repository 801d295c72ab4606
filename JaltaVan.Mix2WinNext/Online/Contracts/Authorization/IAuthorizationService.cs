/*
 * Declares the login contract: attempt a login, log out, and expose machine id and token.
 */
namespace JaltaVan.Mix2WinNext.Online.Contracts.Authorization
{
    using System.Threading.Tasks;

    public interface IAuthorizationService
    {
        int? MachineId { get; }

        string Token { get; }

        Task<bool> TryLoginAsync();

        void Logout();
    }
}
