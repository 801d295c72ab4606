/*
 * Asynchronous processing contract whose awaited result reports success and a newly queued job
 * count.
 */
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.Contracts.DispenseRequests
{
    public interface IExternalDispenseProcessor
    {
        Task<ExternalDispenseProcessorResult> ProcessAsync();
    }
}
