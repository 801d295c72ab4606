/*
 * Computes correction colorants for a dispensed job and its colorants, wrapped in a Result so that
 * failure can come back as a value.
 */
using CSharpFunctionalExtensions;
using System.Collections.Generic;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Entities.Dispense;

namespace JaltaVan.Mix2WinNext.Services.Contracts.History
{
    public interface IDispenseCorrectionService
    {
        Task<Result<List<DispenseColorant>>> GetCorrectionRecipeAsync(IHistoryUdcpDispenseJob job, IEnumerable<DispenseColorant> colorants);
    }
}
