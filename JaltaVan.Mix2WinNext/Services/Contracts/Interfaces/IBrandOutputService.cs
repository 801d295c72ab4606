namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Entities.Main;

    public interface IBrandOutputService
    {
        /// <summary>
        /// Process full export brand output json files.
        /// If forced import then overwrite database, else throw error when status is failed or cancelled.
        /// </summary>
        /// <param name="brandOutputPath">The output path.</param>
        /// <param name="force">If force, reimport database, otherwise overwrite database or cancel import.</param>
        /// <returns>The operation statuses.</returns>
        BrandUpdateResults ProcessExport(string brandOutputPath, bool force = false);

        /// <summary>
        /// Process a partial update.
        /// </summary>
        /// <param name="partialUpdatePath">The partial update result path.</param>
        /// <returns>The operation statuses.</returns>
        BrandUpdateResults ProcessPartialUpdate(string partialUpdatePath);

        IEnumerable<string> GetAllowedBrands();

        /// <summary>
        /// Reflects the operations running at call time; the sequence can be empty.
        /// </summary>
        IEnumerable<RunningBrandOutputOperation> GetRunningBrandOutputOperations();

        /// <summary>
        /// Returns nothing. AnyBrandUpdatesReadyToBeApplied is the separate query for whether
        /// anything is waiting.
        /// </summary>
        void ReplaceUpdatedDatabases();

        /// <summary>
        /// Ready-to-apply and in-progress are two separate queries, so one being true says nothing
        /// about the other.
        /// </summary>
        bool AnyBrandUpdatesReadyToBeApplied();

        bool AnyBrandUpdateInProgress();

        void Cleanup();
    }
}
