/*
 * Wraps one main-database BatchQualityControlDeltas entity to be saved. The command keeps a
 * reference, so later changes to that object are visible through it.
 */
namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Command to save the batch quality control deltas.
    /// </summary>
    public class SaveBatchQualityControlDeltasCommand : IM2WNCommand
    {
        public SaveBatchQualityControlDeltasCommand(BatchQualityControlDeltas batchQualityControlDeltas)
        {
            this.BatchQualityControlDeltas = batchQualityControlDeltas;
        }

        public BatchQualityControlDeltas BatchQualityControlDeltas { get; }
    }
}
