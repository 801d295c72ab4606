/*
 * Implements IBootstrapperEngine in process, so the setup UI's InstallerBootstrapper can be driven
 * without the Burn engine. The constructor uses reflection to give the bootstrapper a Command with
 * a chosen resume type and an Engine wrapping this host. It then creates a temporary source folder
 * and builds the setup container. Detect, Plan and Apply answer at once by calling the matching
 * Complete callback on the application, so a wizard step that asks the engine for work sees the
 * result before its call returns. Plan records actions and SetVariableString records variables for
 * tests to read; the remaining engine methods throw NotSupportedException.
 */
namespace Mix2WinNext.Tests.SetupUI
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using Autofac;
    using JaltaVan.Mix2WinNext.Setup.UI;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

    /// <summary>
    /// Hosts the setup UI as the Burn engine does: hands the bootstrapper application its engine and command (as
    /// BootstrapperApplicationFactory does) and answers Detect, Plan and Apply through the application's callbacks.
    /// </summary>
    internal sealed class BurnHost : IBootstrapperEngine, IDisposable
    {
        /// <summary>
        /// Selects the non-public instance members of Command and Engine that the constructor sets.
        /// </summary>
        private const BindingFlags Internal = BindingFlags.Instance | BindingFlags.NonPublic;

        public BurnHost(PackageState detected, ResumeType resume = ResumeType.None)
        {
            this.Detected = detected;
            // Command is a struct, so it is boxed first; SetValue on the field then changes the
            // boxed copy, and that box is what gets stored.
            object command = default(Command);
            typeof(Command).GetField("resume", Internal).SetValue(command, resume);
            // The Bootstrapper property initializer has already run, so the instance exists here.
            typeof(BootstrapperApplication).GetProperty("Command").SetValue(this.Bootstrapper, command);
            // Creates an Engine through its non-public constructor that takes an
            // IBootstrapperEngine, with this host as that engine, so the application's engine
            // calls arrive at the explicit interface methods below.
            typeof(BootstrapperApplication).GetProperty("Engine").SetValue(this.Bootstrapper, Activator.CreateInstance(typeof(Engine), Internal, null, new object[] { this }, null));

            this.SourceFolder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "setup-" + Guid.NewGuid().ToString("N"))).FullName;
            // The static source folder is pointed at this host's temp folder before the container
            // is built and before any view model is resolved.
            InstallerBootstrapper.OriginalSourceFolder = this.SourceFolder;
            this.Container = InstallerBootstrapper.BuildContainer(this.Bootstrapper);
        }

        public InstallerBootstrapper Bootstrapper { get; } = new InstallerBootstrapper();

        public IContainer Container { get; }

        public string SourceFolder { get; }

        public PackageState Detected { get; }

        /// <summary>
        /// Passed to OnApplyComplete; it stays 0 unless a test sets it, and the tests treat 0 as a
        /// successful apply.
        /// </summary>
        public int ApplyStatus { get; set; }

        /// <summary>
        /// Each action passed to Plan, in call order.
        /// </summary>
        public List<LaunchAction> Planned { get; } = new List<LaunchAction>();

        public Dictionary<string, string> Variables { get; } = new Dictionary<string, string>();

        public bool QuitCalled { get; private set; }

        private IBootstrapperApplication Application => this.Bootstrapper;

        public T Resolve<T>() => this.Container.Resolve<T>();

        /// <summary>
        /// Writes a file under the source folder, creating its directories, with the relative path
        /// itself as content, and returns the full path.
        /// </summary>
        public string MakeFile(string relativePath)
        {
            var path = Path.Combine(this.SourceFolder, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, relativePath);
            return path;
        }

        public void Dispose()
        {
            this.Container.Dispose();
            // Deletes the temp folder recursively, including every file made by MakeFile.
            Directory.Delete(this.SourceFolder, true);
        }

        /// <summary>
        /// Reports one detected package with status 0 and the state given to the constructor,
        /// synchronously inside Detect.
        /// </summary>
        void IBootstrapperEngine.Detect(IntPtr hwndParent) => this.Application.OnDetectPackageComplete("JaltaVan.Mix2WinNext", 0, this.Detected);

        void IBootstrapperEngine.Plan(LaunchAction action)
        {
            // The action is recorded before OnPlanComplete, so a handler that goes on to Apply
            // already finds it listed.
            this.Planned.Add(action);
            this.Application.OnPlanComplete(0);
        }

        void IBootstrapperEngine.Apply(IntPtr hwndParent) => this.Application.OnApplyComplete(this.ApplyStatus, ApplyRestart.None);

        void IBootstrapperEngine.Quit(int dwExitCode) => this.QuitCalled = true;

        /// <summary>
        /// Reads the value as a UTF-16 string from the pointer; a later write to the same name
        /// replaces the earlier value.
        /// </summary>
        void IBootstrapperEngine.SetVariableString(string wzVariable, IntPtr wzValue) => this.Variables[wzVariable] = Marshal.PtrToStringUni(wzValue);

        void IBootstrapperEngine.Log(LogLevel level, string wzMessage)
        {
        }

        void IBootstrapperEngine.GetPackageCount(out int pcPackages) => throw new NotSupportedException();

        int IBootstrapperEngine.GetVariableNumeric(string wzVariable, out long pllValue) => throw new NotSupportedException();

        int IBootstrapperEngine.GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue) => throw new NotSupportedException();

        int IBootstrapperEngine.GetVariableVersion(string wzVariable, out long pqwValue) => throw new NotSupportedException();

        int IBootstrapperEngine.FormatString(string wzIn, StringBuilder wzOut, ref int pcchOut) => throw new NotSupportedException();

        int IBootstrapperEngine.EscapeString(string wzIn, StringBuilder wzOut, ref int pcchOut) => throw new NotSupportedException();

        void IBootstrapperEngine.EvaluateCondition(string wzCondition, out bool pf) => throw new NotSupportedException();

        void IBootstrapperEngine.SendEmbeddedError(int dwErrorCode, string wzMessage, int dwUIHint, out int pnResult) => throw new NotSupportedException();

        void IBootstrapperEngine.SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage, out int pnResult) => throw new NotSupportedException();

        void IBootstrapperEngine.SetUpdate(string wzLocalSource, string wzDownloadSource, long qwValue, UpdateHashType hashType, byte[] rgbHash, int cbHash) => throw new NotSupportedException();

        void IBootstrapperEngine.SetLocalSource(string wzPackageOrContainerId, string wzPayloadId, string wzPath) => throw new NotSupportedException();

        void IBootstrapperEngine.SetDownloadSource(string wzPackageOrContainerId, string wzPayloadId, string wzUrl, string wzUser, string wzPassword) => throw new NotSupportedException();

        void IBootstrapperEngine.SetVariableNumeric(string wzVariable, long llValue) => throw new NotSupportedException();

        void IBootstrapperEngine.SetVariableVersion(string wzVariable, long qwValue) => throw new NotSupportedException();

        void IBootstrapperEngine.CloseSplashScreen() => throw new NotSupportedException();

        int IBootstrapperEngine.Elevate(IntPtr hwndParent) => throw new NotSupportedException();

        void IBootstrapperEngine.LaunchApprovedExe(IntPtr hwndParent, string wzApprovedExeForElevationId, string wzArguments, int dwWaitForInputIdleTimeout) => throw new NotSupportedException();
    }
}
