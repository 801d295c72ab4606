/*
 * Declares Insert, Update and Delete operations that each take a CsvReader and a database name.
 */
using CsvHelper;

namespace JaltaVan.Mix2WinNext.MixManExportProcessor.Strategies
{
    internal interface IEntityStrategy
    {
        void Insert(CsvReader reader, string database);

        void Update(CsvReader reader, string database);

        void Delete(CsvReader reader, string database);
    }
}
