/*
 * Lists brand database files from the Database folder and keeps only those that match a brand the
 * brand output service allows. The allowed names are logged, then used for the filter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;
using JaltaVan.Mix2WinNext.Setup.UI.Enums;
using JaltaVan.Mix2WinNext.Setup.UI.Extensions;
using JaltaVan.Mix2WinNext.Setup.UI.Model;
using JaltaVan.Mix2WinNext.Setup.UI.ViewModels.Abstract;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;
using Stateless;

namespace JaltaVan.Mix2WinNext.Setup.UI.ViewModels
{
    public class SelectBrandsViewModel : SelectFilesViewModel
    {
        public SelectBrandsViewModel(StateMachine<InstallerStates, InstallerTriggers> stateMachine, ILogger logger)
            : base(stateMachine, logger)
        {
        }

        public ICommand NextCommand
        {
            get { return StateMachine.CreateCommand(InstallerTriggers.SelectBrands); }
        }

        protected override string Folder => "Database";

        /// <summary>
        /// The "?" wildcard matches exactly one character after ".bo".
        /// </summary>
        protected override string Filter => "*.bo?";

        protected override InstallerTriggers AppliedWhenListIsEmpty => InstallerTriggers.AppliedBrands;

        /// <summary>
        /// The allowed list is fetched through IoC each time this runs and is materialized so it
        /// can be logged and then tested against every file.
        /// </summary>
        protected override IEnumerable<FileListItem> WhereAllowed(IEnumerable<FileListItem> foundFiles)
        {
            var brandInterface = IoC.Get<IBrandOutputService>();
            var allowedBrandNames = brandInterface.GetAllowedBrands().ToList();

            Logger.Info("Allowed brands:");
            foreach (var allowedBrandName in allowedBrandNames)
            {
                Logger.Info($" - {allowedBrandName}");
            }

            return foundFiles.Where(ff =>
            {
                // Each allowed name is sanitized, then compared as a lowercase substring of the
                // file name; if the sanitized name is "acme", both "ACME_EU.bo1" and
                // "superacme.bo2" are kept.
                return allowedBrandNames.Any(abn =>
                {
                    abn = abn.SanitizeBrandDatabaseName();
                    return ff.Name.ToLower().Contains(abn.ToLower());
                });
            });
        }
    }
}
