/*
 * Outcome of upgrading one database: its name, the scripts involved, a success flag and any
 * captured exception.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System;
    using System.Collections.Generic;

    public interface IDatabaseUpgradeResult
    {
        IEnumerable<string> Scripts { get; }

        bool Successful { get; }

        string DatabaseName { get; }

        Exception Error { get; }
    }
}
