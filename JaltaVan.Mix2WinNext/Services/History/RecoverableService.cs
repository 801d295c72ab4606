/*
 * Creates, updates and deletes recoverables through commands, and finds a recoverable that can
 * serve a dispense job. FindAsync reads dispenser options and queries candidate recoverables that
 * match the job's brand, product, can size, base paint and colorants. It then tries each candidate
 * in turn until a correction recipe can be calculated from that delivery's colorants. Lookups
 * report their outcome as a CSharpFunctionalExtensions Result instead of throwing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands.Recoverables;
using JaltaVan.Mix2WinNext.Common.Extensions;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts.Queries.Deliveries;
using JaltaVan.Mix2WinNext.Queries.Contracts.Queries.Recoverables;
using JaltaVan.Mix2WinNext.Services.Contracts.Factories;
using JaltaVan.Mix2WinNext.Services.Contracts.History;
using JaltaVan.Mix2WinNext.Services.Contracts.Models;
using CSharpFunctionalExtensions;

namespace JaltaVan.Mix2WinNext.Services.History
{
    public class RecoverableService : IRecoverableService
    {
        /// <summary>
        /// Every failure returned by this service carries this same message, whatever its cause.
        /// </summary>
        private const string NoRecoverableAvailableError = "No recoverable available";

        private readonly ICommandHandlerInvoker _commandHandlerInvoker;
        private readonly IDeliveryBasedDispenseColorantFactory _dispenseColorantFactory;
        private readonly IDispenseCorrectionService _dispenseCorrectionService;
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;

        public RecoverableService(
            IQueryHandlerInvoker queryHandlerInvoker,
            ICommandHandlerInvoker commandHandlerInvoker,
            IDeliveryBasedDispenseColorantFactory dispenseColorantFactory,
            IDispenseCorrectionService dispenseCorrectionService)
        {
            _queryHandlerInvoker = queryHandlerInvoker;
            _commandHandlerInvoker = commandHandlerInvoker;
            _dispenseColorantFactory = dispenseColorantFactory;
            _dispenseCorrectionService = dispenseCorrectionService;
        }

        /// <inheritdoc />
        public async Task<Result<Recoverable>> CreateAsync(Delivery delivery, int cans)
        {
            // The command only writes the recoverable, so the stored result is read back through
            // the delivery's order deliveries below.
            await _commandHandlerInvoker.InvokeAsync(
                new AddRecoverableCommand(delivery, cans)).ConfigureAwait(false);

            // Get what the database stored.
            var orderDelivery = (await _queryHandlerInvoker.InvokeAsync(
                    new FindOrderDeliveriesQuery(
                        delivery.DeliveryId,
                        FindOrderDeliveriesQuery.MaximumNumberOfRecords)).ConfigureAwait(false))
                .FirstOrDefault();
            // The result is a failure when the query finds nothing or the delivery came back
            // without a recoverable.
            var recoverable = orderDelivery?.Delivery.Recoverable;

            return recoverable != null
                ? Result.Success(recoverable)
                : Result.Failure<Recoverable>(NoRecoverableAvailableError);
        }

        /// <inheritdoc />
        public async Task DeleteAsync(Recoverable recoverable)
        {
            await _commandHandlerInvoker.InvokeAsync(
                new DeleteRecoverableCommand(recoverable)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task UpdateAsync(Recoverable recoverable, int numberOfCans)
        {
            // Both the change of can count and its storage are left to the
            // UpdateRecoverableCommand handler.
            await _commandHandlerInvoker.InvokeAsync(new UpdateRecoverableCommand(recoverable, numberOfCans))
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<Result<RecoverableDispenseJob>> FindAsync(IUdcpDispenseJob job)
        {
            // Find the particular recoverable that can be used to recover a job.
            if (!(job is IHistoryUdcpDispenseJob historyDispenseJob))
            {
                // Only history jobs carry the brand, product, can size and base paint the search
                // needs, so any other job fails at once.
                return Result.Failure<RecoverableDispenseJob>(NoRecoverableAvailableError);
            }

            // Retrieve configuration options.
            var dispenserOptions = await _queryHandlerInvoker
                .InvokeAsync<List<CfgDispenserOption>>()
                .ConfigureAwait(false);

            // Both options must be present: First throws when either is missing, before any search
            // is made.
            var minDoseAmount = dispenserOptions
                .First(ds => ds.OptionName == JaltaVan.Mix2WinNext.Common.Settings.DISPENSEROPTIONMINDOSEAMOUNT)
                .AsDouble();

            var shotRoundingFraction = dispenserOptions
                .First(ds => ds.OptionName == JaltaVan.Mix2WinNext.Common.Settings.DISPENSEROPTIONSHOTROUNDINGFRACTION)
                .AsDouble();

            // Find all recoverables that could be used to recover the job.
            var availableRecoverables = await _queryHandlerInvoker
                .InvokeAsync(new FindRecoverablesQuery(
                    historyDispenseJob.Brand.Brand,
                    historyDispenseJob.Product,
                    historyDispenseJob.Cansize,
                    historyDispenseJob.ProductBasepaint,
                    job.Colorants,
                    minDoseAmount,
                    shotRoundingFraction))
                .ConfigureAwait(false);

            // Find the first (oldest) recoverable - of which the correction recipe can be calculated.
            foreach (var recoverable in availableRecoverables)
            {
                // Calculate the colorants based on the volume delivered in the recoverable.
                var dispensedColorants = _dispenseColorantFactory.Construct(recoverable.Delivery);

                // Determine if the correction recipe can be calculated.
                var result = await _dispenseCorrectionService
                    .GetCorrectionRecipeAsync(historyDispenseJob, dispensedColorants)
                    .ConfigureAwait(false);

                // The first candidate whose correction recipe succeeds is taken; failed candidates
                // are skipped, and the query's ordering decides which one wins.
                if (result.IsSuccess)
                {
                    // Set calculated colorants in job and association to recoverable.
                    var recoverableDispenseJob = historyDispenseJob.ConvertTo<RecoverableDispenseJob>();
                    // The converted job's colorants are replaced by the correction recipe, and the
                    // recoverable is attached so the caller knows which one was used.
                    recoverableDispenseJob.Colorants = result.Value;
                    recoverableDispenseJob.Recoverable = recoverable;
                    return Result.Success(recoverableDispenseJob);
                }
            }

            // When no recoverable is found, return failure result.
            return Result.Failure<RecoverableDispenseJob>(NoRecoverableAvailableError);
        }
    }
}
