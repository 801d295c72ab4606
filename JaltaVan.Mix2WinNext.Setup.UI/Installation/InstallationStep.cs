using System;

namespace JaltaVan.Mix2WinNext.Setup.UI.Installation
{
    /// <summary>
    /// A step the installer runs after the package is applied.
    /// </summary>
    public class InstallationStep
    {
        private readonly Func<bool> _action;

        /// <summary>
        /// processProgress defaults to false, so the step sends no progress message.
        /// </summary>
        public InstallationStep(string name, Func<bool> action, bool processProgress = false)
        {
            Name = name;
            _action = action;
            ProcessProgress = processProgress;
        }

        public string Name { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the installer reports the step as progress.
        /// </summary>
        public bool ProcessProgress { get; private set; }

        /// <summary>
        /// True means success; false makes the installer log it and fire Crash.
        /// </summary>
        public bool Execute() => _action();
    }
}
