/*
 * Creates, finds, updates and deletes left-over records for deliveries and dispense jobs, and
 * adjusts a job by a left-over and its usage. Create and find return Result, so they can report
 * failure as a value.
 */
using JaltaVan.Mix2WinNext.Common.Models;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.User;
using CSharpFunctionalExtensions;
using System.Threading.Tasks;

namespace JaltaVan.Mix2WinNext.Services.Contracts.History
{
    public interface ILeftOverService
    {
        Task<Result<LeftOver>> CreateAsync(Delivery delivery, double amountLeftOver);

        Task DeleteAsync(LeftOver leftover);

        Task UpdateAsync(LeftOver leftover, double amountLeftOver);

        Task<Result<LeftOver>> FindAsync(IUdcpDispenseJob udcpJob);

        IUdcpDispenseJob AdjustDispenseJob(IHistoryUdcpDispenseJob job, LeftOver leftOver, LeftOverUsage usage);
    }
}
