/*
 * Stores batch quality control delta limits as a single settings row. When the table is empty, the
 * command's object is added as the new entity. Otherwise its eleven low, high and DeltaE values
 * are copied onto the first existing row. One SaveChanges persists either case.
 */
using System.Linq;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
	public class SaveBatchQualityControlDeltasCommandHandler : CommandHandler<MainDbContext, SaveBatchQualityControlDeltasCommand>
    {
        public SaveBatchQualityControlDeltasCommandHandler(IContextFactory<MainDbContext> dbContextFactory)
			: base(dbContextFactory)
        {
        }

        protected override void HandleInternal(SaveBatchQualityControlDeltasCommand command, MainDbContext context)
        {
			// Only the first row is read, and any further rows are left unchanged.
			var entry = context.BatchQualityControlDeltas.FirstOrDefault();

			if (entry == null)
			{
				// The command's own object is attached here, so the context tracks that object
				// itself and not a copy.
				context.BatchQualityControlDeltas.Add(command.BatchQualityControlDeltas);
			}
			else
			{
				entry.DeltaLLow = command.BatchQualityControlDeltas.DeltaLLow;
				entry.DeltaALow = command.BatchQualityControlDeltas.DeltaALow;
				entry.DeltaBLow = command.BatchQualityControlDeltas.DeltaBLow;
				entry.DeltaCLow = command.BatchQualityControlDeltas.DeltaCLow;
				entry.DeltaHLow = command.BatchQualityControlDeltas.DeltaHLow;
				entry.DeltaLHigh = command.BatchQualityControlDeltas.DeltaLHigh;
				entry.DeltaAHigh = command.BatchQualityControlDeltas.DeltaAHigh;
				entry.DeltaBHigh = command.BatchQualityControlDeltas.DeltaBHigh;
				entry.DeltaCHigh = command.BatchQualityControlDeltas.DeltaCHigh;
				entry.DeltaHHigh = command.BatchQualityControlDeltas.DeltaHHigh;
				entry.DeltaE = command.BatchQualityControlDeltas.DeltaE;				
			}

			context.SaveChanges();
        }
    }
}
