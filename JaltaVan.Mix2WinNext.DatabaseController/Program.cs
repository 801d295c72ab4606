/*
 * Command-line entry that maps the first argument, case-insensitively, to one Controller action
 * and checks the argument count for each action. It then initializes the container, resolves the
 * Controller and runs the action. An unknown action or a wrong count prints the usage, any
 * exception is logged and becomes Failure, and the action's result is the exit code.
 */
using System;
using JaltaVan.Mix2WinNext.Common;

namespace JaltaVan.Mix2WinNext.DatabaseController
{
    /// <summary>
    ///   The database controller program: runs the one <see cref="Controller" /> action the command line names.
    /// </summary>
    internal static class Program
    {
        #region Methods

        /// <summary>
        ///   Runs the action; the exit code is its <see cref="ProgramCommandResult" />.
        /// </summary>
        private static int Main(string[] args)
        {
            // E.g. SkippedAlreadyExists exits with 2, as the usage text lists.
            return (int)Run(args);
        }

        /// <summary>
        ///   Runs the action the arguments name, or prints the usage and fails when they name none.
        /// </summary>
        internal static ProgramCommandResult Run(string[] args)
        {
            var action = GetAction(args);
            if (action == null)
            {
                Console.WriteLine(
                    "Usage: JaltaVan.Mix2WinNext.DatabaseController.exe <action>" + Environment.NewLine +
                    "  VerifyDatabaseInstallation" + Environment.NewLine +
                    "  ConfigureDatabaseInstallation" + Environment.NewLine +
                    "  RelocateExistingDatabases" + Environment.NewLine +
                    $"  ConfigureDatabases <{string.Join("|", Enum.GetNames(typeof(EmbeddedDatabase)))}>" + Environment.NewLine +
                    "  UpgradeDatabases" + Environment.NewLine +
                    "  SetSystemConfigParameter <name> <value>" + Environment.NewLine +
                    "Exit code: 0 Success, 1 Failure, 2 SkippedAlreadyExists, 3 SkippedDoesNotExists.");
                return ProgramCommandResult.Failure;
            }

            try
            {
                // The container must be set up before IoC.Get resolves the Controller; the call
                // sits inside the try so setup errors also yield Failure.
                AutofacModule.Initialize();
                return action(IoC.Get<Controller>());
            }
            catch (Exception ex)
            {
                // args[0] exists here because a non-null action needs at least one argument.
                new ConsoleLogger().LogError(ex, $"\"{args[0]}\" failed.");
                return ProgramCommandResult.Failure;
            }
        }

        private static Func<Controller, ProgramCommandResult> GetAction(string[] args)
        {
            // With no argument the switch runs on null and falls to default; extra arguments fail
            // the when clause, so "UpgradeDatabases x" prints the usage.
            switch (args.Length > 0 ? args[0].ToLowerInvariant() : null)
            {
                case "verifydatabaseinstallation" when args.Length == 1:
                    return controller => controller.VerifyDatabaseInstallation();
                case "configuredatabaseinstallation" when args.Length == 1:
                    return controller => controller.ConfigureDatabaseInstallation();
                case "relocateexistingdatabases" when args.Length == 1:
                    return controller => controller.RelocateExistingDatabases();
                // TryParse also accepts numbers, so "7" parses to an undefined value that
                // IsDefined rejects, while "mix2winnextlogs" matches Mix2WinNextLogs.
                case "configuredatabases" when args.Length == 2 && Enum.TryParse(args[1], true, out EmbeddedDatabase database)
                                               && Enum.IsDefined(typeof(EmbeddedDatabase), database):
                    return controller => controller.ConfigureDatabases(database);
                case "upgradedatabases" when args.Length == 1:
                    return controller => controller.UpgradeDatabases();
                case "setsystemconfigparameter" when args.Length == 3:
                    // The value is passed on as raw text.
                    return controller => controller.SetSystemConfigParameter(args[1], args[2]);
                default:
                    return null;
            }
        }

        #endregion
    }
}
