/*
 * Works out which colorant top-ups would bring an already dispensed amount up to a job's recipe.
 * GetCorrectionRecipeAsync loads the minimum dose, the colorant limit and the job's recipe
 * constraints. It converts the dispensed colorants into the job's units, compares them with
 * job.Colorants, then checks the topped-up result against the constraints. LogRecipe writes a
 * recovered job's recipe to the logger, and its corrected recipe too when that job is flagged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts.Constraints;
using JaltaVan.Mix2WinNext.Services.Contracts.History;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using CSharpFunctionalExtensions;
using Settings = JaltaVan.Mix2WinNext.Common.Settings;

namespace JaltaVan.Mix2WinNext.Online.Implementation.Jobs
{
    public class DispenseCorrectionService : IDispenseCorrectionService
    {
        private const string NoCorrectionRecipeAvailable = "No correction recipe available";
        private readonly ILogger _logger;
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;
        private readonly ISettingsService _settingsService;

        public DispenseCorrectionService(ILogger logger, ISettingsService settingsService, IQueryHandlerInvoker queryHandlerInvoker)
        {
            _logger = logger;
            _settingsService = settingsService;
            _queryHandlerInvoker = queryHandlerInvoker;
        }
        
        /// <summary>
        /// Determine if there is a correction available.
        /// </summary>
        public async Task<Result<List<DispenseColorant>>> GetCorrectionRecipeAsync(IHistoryUdcpDispenseJob job, IEnumerable<DispenseColorant> colorants)
        {
            var dispenserOptions = await _queryHandlerInvoker.InvokeAsync<List<CfgDispenserOption>>().ConfigureAwait(false);
            // First throws InvalidOperationException when the option is absent, so a missing
            // minimum dose or colorant limit surfaces as an exception rather than as a failure
            // Result.
            var minDoseAmount = dispenserOptions.First(ds => ds.OptionName == Settings.DISPENSEROPTIONMINDOSEAMOUNT).AsDouble();
            var maxNumberColorants = _settingsService.GetColorSettings().First(e => e.OptionName == Settings.COLOROPTIONMAXNUMBERCOLORANTS).AsInt();
            var constraintsHelper = await _queryHandlerInvoker.InvokeAsync(new FindConstraintsQuery(job.Brand, job.Product, job.ProductBasepaint, maxNumberColorants)).ConfigureAwait(false);
            // Restates each dispensed colorant in the job's can size, shot size and base paint
            // density, so its Shots can be subtracted directly from the matching job colorant's
            // Shots.
            colorants = colorants.Select(dc => dc.Convert(job.Cansize, job.Product.TintingSystem.Shotsize, job.ProductBasepaint?.Density));
        
            // If there is a colorant that was not in the original recipe, there is no way to correct. 
            if(colorants.Where(dec => job.Colorants.All(rddc => rddc.ColorantId != dec.ColorantId)).Any())
            {
                return Result.Failure<List<DispenseColorant>>(NoCorrectionRecipeAvailable);
            }
            
            var correctionColorants = new List<DispenseColorant>();

            foreach (var dispenseJobColorant in job.Colorants)
            {
                var currentColorant = colorants.FirstOrDefault(col => col.ColorantId == dispenseJobColorant.ColorantId);

                if (currentColorant != null)
                {
                    // The shortfall between recipe and dispensed amount; for example, a recipe of
                    // 10 shots with 7.5 dispensed gives 2.5.
                    var correctionShots = dispenseJobColorant.Shots - currentColorant.Shots;

                    // Puts a value that differs from the minimum dose only by rounding noise
                    // exactly onto it, so it passes the >= check below.
                    if (correctionShots.ApproximatelyEquals(minDoseAmount))
                    {
                        correctionShots = minDoseAmount;
                    }
                    
                    // Overdoses and shortfalls below the minimum dose are dropped: with a minimum
                    // of 0.5 and a recipe of 10, dispensing 9.6 gives 0.4 and dispensing 10.2
                    // gives -0.2, and both are skipped.
                    if(correctionShots > 0 && correctionShots >= minDoseAmount)
                    {
                        var correctionColorant = new DispenseColorant(currentColorant) { Shots = correctionShots };
                        correctionColorants.Add(correctionColorant);
                    }
                }
                else
                {
                    // A recipe colorant with nothing dispensed is added at its full recipe amount.
                    correctionColorants.Add(new DispenseColorant(dispenseJobColorant));
                }
            }
            
            if (correctionColorants.Any())
            {
                // Builds the can's contents after correction from new instances made from the
                // dispensed colorants. Each correction's shots are added to the matching entry, or
                // the correction is appended when there is none.
                var mergedColorants = colorants.Select(c => new DispenseColorant(c)).ToList();

                foreach (var correctionColorant in correctionColorants)
                {
                    var findCorrectionColorant = mergedColorants.FirstOrDefault(c => c.ColorantId == correctionColorant.ColorantId);
                    if (findCorrectionColorant != null)
                    {
                        findCorrectionColorant.Shots += correctionColorant.Shots;
                    }
                    else
                    {
                        mergedColorants.Add(correctionColorant);
                    }
                }

                // The whole merged recipe is validated against the constraints for the can size,
                // but on success only the correction colorants are returned, not the merged
                // totals.
                var isValidRecipe = constraintsHelper.IsValidRecipe(mergedColorants, job.Cansize, out _);

                return isValidRecipe 
                    ? Result.Success(correctionColorants) 
                    : Result.Failure<List<DispenseColorant>>(NoCorrectionRecipeAvailable);
            }

            // Nothing needs topping up, so this is a success with an empty list, which callers can
            // tell apart from the failure above.
            return Result.Success(new List<DispenseColorant>());
        }

        private void LogRecipe(IHistoryUdcpDispenseJob correctedDispenseJob, IHistoryUdcpDispenseJob originalDispenseJob) 
        {
            // Formats a job's colorants as Name_Shots entries joined by semicolons, so two
            // colorants become something like Red_2.5;Blue_1.
            string MapColorants(IUdcpDispenseJob job)
            {
                var colorants = job.Colorants.Select(colorant => $"{colorant.Name}_{colorant.Shots}").ToList();

                return string.Join(";", colorants);
            }
            
            _logger.Info(
                "Found a valid recoverable with a valid recipe for " + originalDispenseJob.Brand?.MainBrand?.BrandName + ";" +
                originalDispenseJob.ProductName + ";" +
                originalDispenseJob.CansizeName + ";" +
                (originalDispenseJob.ProductBasepaint?.Name ?? string.Empty) + ";" +
                MapColorants(originalDispenseJob),
                "Recoverables");

            if (correctedDispenseJob.RecoveredAndCorrected)
            {
                _logger.Info($"Recipe was corrected to: {MapColorants(correctedDispenseJob)}");
            }
        }
    }
}
