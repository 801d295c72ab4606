/*
 * Runs upgrade scripts and upgrades brand databases; each result names the database it belongs to.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Collections.Generic;

    public interface IDatabaseUpgradeService
    {
        IList<IDatabaseUpgradeResult> RunUpgradeScripts();

        IEnumerable<IDatabaseUpgradeResult> UpgradeBrandDatabases();
    }
}
