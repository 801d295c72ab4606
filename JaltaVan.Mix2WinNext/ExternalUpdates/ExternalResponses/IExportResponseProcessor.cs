/*
 * Processes an export response file by path, returning a boolean success flag.
 */
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.ExternalUpdates.ExternalResponses {
  public interface IExportResponseProcessor {
    Task<bool> ProcessAsync(string filePath);
  }
}
