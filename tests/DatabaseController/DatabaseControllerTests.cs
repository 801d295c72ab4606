/*
 * Each test calls Program.Run or one Controller action with the console captured, then checks a
 * message in the output and the returned ProgramCommandResult. The Controller is resolved lazily,
 * once for all tests, by reflecting into AutofacModule's private GetContainerBuilder and building
 * it. Console.Out is process-wide, so Capture swaps the writer and restores it in finally.
 */
namespace Mix2WinNext.Tests.DatabaseController
{
    using System;
    using System.IO;
    using System.Reflection;
    using Autofac;
    using JaltaVan.Mix2WinNext.DatabaseController;
    using Xunit;

    /// <summary>
    /// The database controller program (017): its command line and each action's decisions, on a machine without SQL
    /// Server or LocalDB; the Controller comes from the container its AutofacModule builds, as Main takes it.
    /// </summary>
    [Collection("IoC")]
    public class DatabaseControllerTests
    {
        // The container AutofacModule.Initialize builds, without pointing the program-wide IoC at it (other tests use IoC).
        private static readonly Lazy<Controller> Controller = new Lazy<Controller>(() =>
            ((ContainerBuilder)typeof(AutofacModule).GetMethod("GetContainerBuilder", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null))
                .Build().Resolve<Controller>());

        /// <summary>Runs an action with the console captured; returns what it wrote.</summary>
        private static string Capture(Action action)
        {
            // The current writer is kept so that it can be restored even if the action throws.
            var console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
                // The captured text is read before finally restores the writer.
                return output.ToString();
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void Run_WithoutAKnownActionAndItsArguments_PrintsTheUsageAndFails()
        {
            // The cases are no arguments, an unknown action, a known action with an unknown
            // argument, and an action that takes no argument given one.
            foreach (var args in new[] { new string[0], new[] { "Bogus" }, new[] { "ConfigureDatabases", "Nope" }, new[] { "UpgradeDatabases", "extra" } })
            {
                // Starting at Success means a Failure afterwards can only come from the call.
                var result = ProgramCommandResult.Success;
                Assert.Contains("Usage: JaltaVan.Mix2WinNext.DatabaseController.exe <action>", Capture(() => result = Program.Run(args)));
                Assert.Equal(ProgramCommandResult.Failure, result);
            }
        }

        [Fact]
        public void VerifyDatabaseInstallation_WithoutLocalDb_Fails()
        {
            var result = ProgramCommandResult.Success;
            Assert.Contains("SqlLocalDb not installed.", Capture(() => result = Controller.Value.VerifyDatabaseInstallation()));
            Assert.Equal(ProgramCommandResult.Failure, result);
        }

        [Fact]
        public void ConfigureDatabaseInstallation_WithoutLocalDb_FailsToCreateTheInstance()
        {
            var result = ProgramCommandResult.Success;
            // The instance name is the one the main connection string uses as its LocalDB data
            // source.
            Assert.Contains("Unable to create SqlLocalDb instance \"MIX2WINNXT19\".", Capture(() => result = Controller.Value.ConfigureDatabaseInstallation()));
            Assert.Equal(ProgramCommandResult.Failure, result);
        }

        [Fact]
        public void RelocateExistingDatabases_WithoutTheSqlServer2008Instance_IsSkipped()
        {
            var result = ProgramCommandResult.Success;
            Capture(() => result = Controller.Value.RelocateExistingDatabases());
            // When the old instance is missing, the action reports a skip, not a failure.
            Assert.Equal(ProgramCommandResult.SkippedDoesNotExists, result);
        }

        [Fact]
        public void ConfigureDatabases_WithoutSqlServer_FailsWithTheReason()
        {
            var result = ProgramCommandResult.Success;
            Assert.Contains("Could not check if \"Mix2WinNextUser\" exists.", Capture(() => result = Controller.Value.ConfigureDatabases(EmbeddedDatabase.Mix2WinNextUser)));
            Assert.Equal(ProgramCommandResult.Failure, result);
        }

        [Fact]
        public void UpgradeDatabases_WithoutSqlServer_FailsOnTheMainAndUserDatabases()
        {
            var result = ProgramCommandResult.Success;
            Assert.Contains("An error occured upgrading main and user database.", Capture(() => result = Controller.Value.UpgradeDatabases()));
            Assert.Equal(ProgramCommandResult.Failure, result);
        }

        [Fact]
        public void SetSystemConfigParameter_ValidatesItsInputAndFailsWithoutSqlServer()
        {
            // An empty name throws before any database work, so it is not turned into a Failure
            // result.
            Assert.Throws<ArgumentException>(() => Controller.Value.SetSystemConfigParameter("", "1"));

            var result = ProgramCommandResult.Success;
            // A valid name gets as far as the server, and the error is reported through the result
            // and the console.
            Assert.Contains("Error while setting the system configuration setting 'max server memory'", Capture(() => result = Controller.Value.SetSystemConfigParameter("max server memory", "512")));
            Assert.Equal(ProgramCommandResult.Failure, result);
        }
    }
}
