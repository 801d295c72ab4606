/*
 * Contract for recoverable records tied to deliveries. Lookup and creation return
 * CSharpFunctionalExtensions Result values, so callers check for success before reading Value;
 * deletion and update return plain tasks.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.History
{
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Entities.Dispense;
    using JaltaVan.Mix2WinNext.Entities.User;
    using JaltaVan.Mix2WinNext.Services.Contracts.Models;
    using CSharpFunctionalExtensions;

    public interface IRecoverableService
    {
        Task<Result<RecoverableDispenseJob>> FindAsync(IUdcpDispenseJob job);

        /// <summary>
        /// Creates a record from a delivery and a can count; UpdateAsync changes that count later.
        /// </summary>
        Task<Result<Recoverable>> CreateAsync(Delivery delivery, int cans);

        Task DeleteAsync(Recoverable recoverable);

        Task UpdateAsync(Recoverable recoverable, int numberOfCans);
    }
}
