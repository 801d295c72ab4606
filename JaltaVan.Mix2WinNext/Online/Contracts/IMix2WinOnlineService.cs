/*
 * Declares asynchronous start and stop operations for the online service.
 */
namespace JaltaVan.Mix2WinNext.Online.Contracts
{
    using System.Threading.Tasks;

    public interface IMix2WinOnlineService
    {
        Task StartAsync();

        Task StopAsync();
    }
}
