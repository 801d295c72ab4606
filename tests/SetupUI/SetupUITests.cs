/*
 * Drives RootViewModel's wizard through BurnHost. Each test creates a host with a detected package
 * state, resolves RootViewModel and executes view model commands. It then checks the wizard's
 * State, the actions the host planned and the variables it received. Because the host answers
 * Detect, Plan and Apply synchronously, most state changes are visible right after a command
 * executes; applying a profile is the exception, and the test waits for it with SpinWait. The
 * semi-silent test writes into the program's AppSettings folders and deletes those files at the
 * end.
 */
namespace Mix2WinNext.Tests.SetupUI
{
    using System;
    using System.IO;
    using System.Threading;
    using Ionic.Zip;
    using JaltaVan.Mix2WinNext.Common;
    using JaltaVan.Mix2WinNext.Setup.UI.Enums;
    using JaltaVan.Mix2WinNext.Setup.UI.ViewModels;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using Xunit;

    /// <summary>
    /// The setup UI's wizard (RootViewModel's state machine) and its semi-silent mode, hosted by a stand-in Burn engine.
    /// </summary>
    public class SetupUITests
    {
        /// <summary>
        /// Absent opens Welcome, present opens Installation, obsolete opens Obsolete and unknown
        /// stays in Initial. With an absent package, RebootPending leads to RequireReboot and
        /// Reboot leads to Incomplete.
        /// </summary>
        [Theory]
        [InlineData(PackageState.Absent, ResumeType.None, InstallerStates.Welcome)]
        [InlineData(PackageState.Present, ResumeType.None, InstallerStates.Installation)]
        [InlineData(PackageState.Obsolete, ResumeType.None, InstallerStates.Obsolete)]
        [InlineData(PackageState.Unknown, ResumeType.None, InstallerStates.Initial)]
        [InlineData(PackageState.Absent, ResumeType.RebootPending, InstallerStates.RequireReboot)]
        [InlineData(PackageState.Absent, ResumeType.Reboot, InstallerStates.Incomplete)]
        public void EachDetectResultOpensItsFirstScreen(PackageState detected, ResumeType resume, InstallerStates expected)
        {
            using (var host = new BurnHost(detected, resume))
            {
                var root = host.Resolve<RootViewModel>();
                Assert.Equal(expected, root.State);
                // Uninstall is expected to be enabled only for a present package with no resume,
                // which is the second row.
                Assert.Equal(detected == PackageState.Present && resume == ResumeType.None, root.InstallationViewModel.UninstallEnabled);
            }
        }

        [Fact]
        public void InstallRunsFromWelcomeThroughLicenseAndInstallationToTheProfiles_ThenCloses()
        {
            using (var host = new BurnHost(PackageState.Absent))
            {
                // The profile screen is expected to list this file as its single entry.
                host.MakeFile(Path.Combine("M2WN profiles", "shop.pro"));
                var root = host.Resolve<RootViewModel>();
                root.WelcomeViewModel.NextCommand.Execute(null);
                // The license text is RTF, so it begins with the RTF header.
                Assert.StartsWith(@"{\rtf1", root.LicenseViewModel.License);
                // Back from License returns to Welcome, and the test then goes forward again.
                root.LicenseViewModel.BackCommand.Execute(null);
                Assert.Equal(InstallerStates.Welcome, root.State);
                root.WelcomeViewModel.NextCommand.Execute(null);
                root.LicenseViewModel.NextCommand.Execute(null);
                Assert.Equal(InstallerStates.Installation, root.State);

                root.InstallationViewModel.ConvertV18Data = false;
                // The checkbox reaches the engine as the variable InstallSimulatorDriver with
                // value 1, through SetVariableString.
                root.InstallationViewModel.InstallSimulatorDriver = true;
                // Next plans one Install; the host completes Plan and Apply at once, so the wizard
                // moves straight on to profile selection.
                root.InstallationViewModel.NextCommand.Execute(null);
                Assert.Equal(LaunchAction.Install, Assert.Single(host.Planned));
                Assert.Equal("1", host.Variables["InstallSimulatorDriver"]);

                // The profile screen waits for a selected profile; Close leaves it for the Complete screen.
                Assert.Equal(InstallerStates.SelectProfile, root.State);
                var profile = Assert.Single(root.ProfileViewModel.Files);
                // Next stays disabled until a profile is selected.
                Assert.False(root.ProfileViewModel.NextCommand.CanExecute(null));
                profile.IsSelected = true;
                Assert.True(root.ProfileViewModel.NextCommand.CanExecute(null));
                root.ProfileViewModel.CloseCommand.Execute(null);
                Assert.Equal(InstallerStates.Complete, root.State);
                root.CompleteViewModel.CloseCommand.Execute(null);
                Assert.Equal(InstallerStates.Closing, root.State);
                // Closing quits the engine, which the host records.
                Assert.True(host.QuitCalled);
            }
        }

        [Fact]
        public void AnInvalidProfileEndsTheWizardInItsFailureScreen()
        {
            using (var host = new BurnHost(PackageState.Absent))
            {
                host.MakeFile(Path.Combine("M2WN profiles", "broken.pro")); // text, not a profile archive
                var root = host.Resolve<RootViewModel>();
                root.WelcomeViewModel.NextCommand.Execute(null);
                root.LicenseViewModel.NextCommand.Execute(null);
                root.InstallationViewModel.ConvertV18Data = false;
                root.InstallationViewModel.NextCommand.Execute(null);
                Assert.Single(root.ProfileViewModel.Files).IsSelected = true;
                // Next starts applying the selected profile.
                root.ProfileViewModel.NextCommand.Execute(null);

                // The profile is applied on a worker thread; its failure leads to the Incomplete screen, which can close.
                SpinWait.SpinUntil(() => root.State != InstallerStates.ApplyingProfile, TimeSpan.FromSeconds(30));
                // The wait ends when the state leaves ApplyingProfile or after 30 seconds; in the
                // second case this assertion fails.
                Assert.Equal(InstallerStates.Incomplete, root.State);
                Assert.True(root.IncompleteViewModel.CloseCommand.CanExecute(null));
            }
        }

        [Fact]
        public void AFailedApplyEndsIncomplete_UninstallEndsComplete_DowngradeOnlyCloses()
        {
            // A non-zero ApplyStatus is handed to OnApplyComplete, so the apply fails.
            using (var host = new BurnHost(PackageState.Absent) { ApplyStatus = unchecked((int)0x80070643) })
            {
                var root = host.Resolve<RootViewModel>();
                root.WelcomeViewModel.NextCommand.Execute(null);
                root.LicenseViewModel.NextCommand.Execute(null);
                // No profile screen follows a failed apply; the wizard goes straight to
                // Incomplete.
                root.InstallationViewModel.NextCommand.Execute(null);
                Assert.Equal(InstallerStates.Incomplete, root.State);

                // -settings and -userdata need SQL Server; the script -settings runs ships with the assembly.
                Assert.StartsWith("DELETE FROM Brands", JaltaVan.Mix2WinNext.Setup.UI.Resources.SqlScripts.CopySettingsFromV18);
            }

            // With the package present, Next on the Installation screen means uninstall.
            using (var host = new BurnHost(PackageState.Present))
            {
                var root = host.Resolve<RootViewModel>();
                Assert.Equal("Uninstall", root.InstallationViewModel.NextText);
                root.InstallationViewModel.NextCommand.Execute(null);
                Assert.Equal(LaunchAction.Uninstall, Assert.Single(host.Planned));
                // A successful uninstall skips profile selection and ends in Complete.
                Assert.Equal(InstallerStates.Complete, root.State);
            }

            // An obsolete package plans nothing; Close only quits.
            using (var host = new BurnHost(PackageState.Obsolete))
            {
                var root = host.Resolve<RootViewModel>();
                root.ObsoleteViewModel.CloseCommand.Execute(null);
                Assert.Equal(InstallerStates.Closing, root.State);
                Assert.Empty(host.Planned);
                Assert.True(host.QuitCalled);
            }
        }

        [Fact]
        public void SemiSilentHandsEachCommandToItsHandler_AndEndsIncompleteWhenOneFails()
        {
            // The GUID keeps files copied into the shared program folders apart from other runs,
            // and lets the cleanup below delete exactly these.
            var name = "setup-" + Guid.NewGuid().ToString("N");
            using (var host = new BurnHost(PackageState.Unknown))
            {
                // V18 graphics and calibration reference files that -files=V18 is expected to copy
                // into the graphics and plate calibration folders.
                host.MakeFile(Path.Combine("V18", "Graphics", name + ".png"));
                host.MakeFile(Path.Combine("V18", "SpectroCalRef", name + ".ref"));
                // A real zip archive, unlike broken.pro in the other test, holding one entry in a
                // folder named after the profile.
                using (var zip = new ZipFile())
                {
                    zip.AddEntry(name + "/readme.txt", "profile");
                    zip.Save(Path.Combine(host.SourceFolder, name + ".pro"));
                }

                var root = host.Resolve<RootViewModel>();
                // The install is still planned and the files and profile are still copied,
                // although the run ends Incomplete, so a failing command does not stop the others.
                root.SimpleInstallationViewModel.Execute(InstallerTriggers.Install, new[] { "-files=V18", $"-profile={name}.pro", "-brands=absent", "-unknown" });

                Assert.Equal(LaunchAction.Install, Assert.Single(host.Planned));
                Assert.True(File.Exists(Path.Combine(AppSettings.GraphicsFolder, name + ".png")));
                Assert.True(File.Exists(Path.Combine(AppSettings.PlateCalRefFolder, name + ".ref")));
                // The profile archive is unpacked into a folder named after it under the partial
                // updates folder.
                Assert.True(File.Exists(Path.Combine(AppSettings.PartialUpdatesFolder, name, "readme.txt")));
                Assert.Equal(InstallerStates.Incomplete, root.State);

                // -settings and -userdata need SQL Server; the script -settings runs ships with the assembly.
                Assert.StartsWith("DELETE FROM Brands", JaltaVan.Mix2WinNext.Setup.UI.Resources.SqlScripts.CopySettingsFromV18);
            }

            // Removed after the host is disposed, since these paths lie in the program's folders
            // rather than the host's temp folder.
            File.Delete(Path.Combine(AppSettings.GraphicsFolder, name + ".png"));
            File.Delete(Path.Combine(AppSettings.PlateCalRefFolder, name + ".ref"));
            Directory.Delete(Path.Combine(AppSettings.PartialUpdatesFolder, name), true);
        }
    }
}
