namespace JaltaVan.Mix2WinNext.Commands.Contracts.Commands
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Command to record the version of the running program.
    /// </summary>
    public class SetApplicationVersionCommand : IM2WNCommand
    {
        /// <summary>
        /// Taken at construction, not when the command is handled.
        /// </summary>
        public DateTime CurrentUtcDate { get; } = DateTime.UtcNow;

        /// <summary>
        /// This is the version of the assembly holding this class, not the entry assembly.
        /// </summary>
        public Version CurrentAssemblyVersion { get; } = Assembly.GetExecutingAssembly().GetName().Version;
    }
}
