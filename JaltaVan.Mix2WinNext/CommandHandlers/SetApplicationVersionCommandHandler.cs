/*
 * Adds a version history row when the running assembly version is higher than the one in the most
 * recent VersionInfo. The latest row is chosen by Date, compared through
 * IsNewVersionGreaterThanCurrent, and a new row stamped with the command's UTC date is inserted.
 * When the assembly version is not higher, nothing is written.
 */
using System;
using System.Linq;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
    using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
    using JaltaVan.Mix2WinNext.Entities.Main;
    using JaltaVan.Mix2WinNext.Factories.Contracts;

    public class SetApplicationVersionCommandHandler :
        CommandHandler<MainDbContext, SetApplicationVersionCommand>
    {
        public SetApplicationVersionCommandHandler(IContextFactory<MainDbContext> dbContextFactory)
            : base(dbContextFactory)
        {
        }

        protected override void HandleInternal(
            SetApplicationVersionCommand command,
            MainDbContext context)
        {
            // "Latest" means the newest Date and not the highest version string.
            var currentVersionInfo =
                context.VersionInfoes.OrderByDescending(vi => vi.Date).FirstOrDefault();

            if (!IsNewVersionGreaterThanCurrent(currentVersionInfo, command))
            {
                return;
            }

            // ToString(4) needs all four version components set on CurrentAssemblyVersion, or it
            // throws. The Change text uses the default formatting of the same version.
            var entity = new VersionInfo
            {
                Date = command.CurrentUtcDate,
                Version = command.CurrentAssemblyVersion.ToString(4),
                Change = $"Automatic updates for release {command.CurrentAssemblyVersion}",
                Signature = "Jaltavan Valviza Color IT"
            };

            context.VersionInfoes.Add(entity);
            context.SaveChanges();
        }

        /// <summary>
        /// Returns true when there is no stored row, when the stored string cannot be parsed as a
        /// Version, or when the assembly version is strictly greater.
        /// </summary>
        private static bool IsNewVersionGreaterThanCurrent(
            VersionInfo currentVersionInfo,
            SetApplicationVersionCommand command)
        {
            if (currentVersionInfo == null)
            {
                return true;
            }

            try
            {
                // A null, malformed or out-of-range stored string makes the Version constructor
                // throw. The filter catches those exceptions and returns true, so a new row is
                // written in place of the unreadable one.
                var dbVersion = new Version(currentVersionInfo.Version);
                return command.CurrentAssemblyVersion > dbVersion;
            }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is OverflowException)
            {
                return true;
            }
        }
    }
}
