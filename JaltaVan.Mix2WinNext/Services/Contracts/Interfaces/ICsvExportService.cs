/*
 * Writes any non-generic sequence to a named CSV file and returns a success flag.
 */
using System.Collections;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    public interface ICsvExportService
    {
        bool Write(string fileName, IEnumerable dataSet);
    }
}
