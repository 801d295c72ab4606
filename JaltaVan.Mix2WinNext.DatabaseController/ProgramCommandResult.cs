namespace JaltaVan.Mix2WinNext.DatabaseController
{
    /// <summary>
    ///   Result of a <see cref="Controller" /> action; the program's exit code.
    /// </summary>
    internal enum ProgramCommandResult
    {
        /// <summary>
        /// The order fixes the exit codes listed in the usage text; reordering changes them.
        /// </summary>
        Success,
        Failure,
        SkippedAlreadyExists,
        SkippedDoesNotExists
    }
}
