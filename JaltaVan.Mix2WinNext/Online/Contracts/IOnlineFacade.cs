/*
 * Declares asynchronous login, start and stop as one combined contract.
 */
namespace JaltaVan.Mix2WinNext.Online.Contracts
{
    using System.Threading.Tasks;

    public interface IOnlineFacade
    {
        Task<bool> LoginAsync();

        Task StartAsync();

        Task StopAsync();
    }
}
