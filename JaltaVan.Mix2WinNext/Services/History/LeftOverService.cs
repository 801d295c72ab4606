using System;
using System.Linq;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands.LeftOvers;
using JaltaVan.Mix2WinNext.Common.Models;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Queries.Contracts.Queries.Deliveries;
using JaltaVan.Mix2WinNext.Services.Contracts.History;
using CSharpFunctionalExtensions;

namespace JaltaVan.Mix2WinNext.Services.History
{
    /// <summary>
    /// The paint left over in a delivered can, kept with its delivery in the user database.
    /// </summary>
    public class LeftOverService : ILeftOverService
    {
        private const string NoLeftOverAvailableError = "No left over available";

        private readonly ICommandHandlerInvoker _commandHandlerInvoker;
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;

        public LeftOverService(IQueryHandlerInvoker queryHandlerInvoker, ICommandHandlerInvoker commandHandlerInvoker)
        {
            _queryHandlerInvoker = queryHandlerInvoker;
            _commandHandlerInvoker = commandHandlerInvoker;
        }

        /// <inheritdoc />
        public async Task<Result<LeftOver>> CreateAsync(Delivery delivery, double amountLeftOver)
        {
            // The left over is read back after adding, so the result is what the database holds.
            // An amount of 0 or less comes back as a failure.
            await _commandHandlerInvoker.InvokeAsync(new AddLeftOverCommand(delivery, amountLeftOver)).ConfigureAwait(false);
            return await FindByDeliveryAsync(delivery.DeliveryId).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task DeleteAsync(LeftOver leftover)
        {
            await _commandHandlerInvoker.InvokeAsync(new DeleteLeftOverCommand(leftover)).ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task UpdateAsync(LeftOver leftover, double amountLeftOver)
        {
            await _commandHandlerInvoker.InvokeAsync(new UpdateLeftOverCommand(leftover, amountLeftOver)).ConfigureAwait(false);
        }

        /// <summary>
        /// Finds the left over of the delivery a job repeats.
        /// </summary>
        public Task<Result<LeftOver>> FindAsync(IUdcpDispenseJob udcpJob)
        {
            // Only history jobs have a delivery, so any other job fails without a query.
            return udcpJob is IHistoryUdcpDispenseJob historyJob
                ? FindByDeliveryAsync(historyJob.DeliveryId)
                : Task.FromResult(Result.Failure<LeftOver>(NoLeftOverAvailableError));
        }

        /// <summary>
        /// Takes the left over paint (in the units of the can size's contents) into the job: the colorants are
        /// lessened by the part of the job's paint that the left over already holds.
        /// </summary>
        public IUdcpDispenseJob AdjustDispenseJob(IHistoryUdcpDispenseJob job, LeftOver leftOver, LeftOverUsage usage)
        {
            // Fewer than one can counts as one. For example, contents 5 with 2 cans gives a total
            // of 10, and a left over of 2.5 gives factor 0.75, so each colorant gets 75% of its
            // shots.
            var total = (double)job.CansizeContents * Math.Max(1, job.NrOfCans);
            // A left over at or above the total gives factor 0. A total of 0 or less leaves the
            // shots unchanged.
            var factor = total > 0 ? Math.Max(0, 1 - (leftOver.Amount / total)) : 1;
            // Colorants are replaced by scaled copies, and the same job instance is returned.
            job.Colorants = job.Colorants.Select(c => new DispenseColorant(c) { Shots = c.Shots * factor }).ToList();
            return job;
        }

        private async Task<Result<LeftOver>> FindByDeliveryAsync(int deliveryId)
        {
            var leftOver = (await _queryHandlerInvoker.InvokeAsync(
                    new FindOrderDeliveriesQuery(deliveryId, FindOrderDeliveriesQuery.MaximumNumberOfRecords)).ConfigureAwait(false))
                .FirstOrDefault()?.Delivery.LeftOver;

            // An amount of zero or less counts as no left over.
            return leftOver != null && leftOver.Amount > 0
                ? Result.Success(leftOver)
                : Result.Failure<LeftOver>(NoLeftOverAvailableError);
        }
    }
}
