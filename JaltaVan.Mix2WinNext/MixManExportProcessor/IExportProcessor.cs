/*
 * Declares two operations that take MemoryTributary streams and a database name: one for a single
 * stream, and one for a batch of partial-update streams that also takes configured Mix2WinBrand
 * entries and returns BrandUpdateResults.
 */
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Database.Brand.Entities;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor
{
    public interface IExportProcessor
    {
        void ConvertNamedMemoryStreamToTable(MemoryTributary namedMemoryStream, string databaseName);

        BrandUpdateResults ProcessPartialUpdate(
            IEnumerable<MemoryTributary> partialUpdateStreams,
            IList<Mix2WinBrand> configuredMix2WinBrands,
            string databaseName);
    }
}
