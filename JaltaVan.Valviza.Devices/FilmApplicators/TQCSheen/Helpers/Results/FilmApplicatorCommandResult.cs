
namespace JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers.Results
{
    using Interfacing = JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing;
    /// <summary>
    /// Responsible for containing command result information
    /// </summary>
    public class FilmApplicatorCommandResult : Interfacing.IFilmApplicatorCommandResult
    {
        /// <summary>
        /// Command which led to this result
        /// </summary>
        public string Command { get; set; } = "<Unknown>";

        /// <summary>
        /// Command Executed successfully
        /// </summary>
        public bool Succeeded => string.IsNullOrWhiteSpace(ReasonForFailure);

        /// <summary>
        /// Reason why the command could not be executed
        /// </summary>
        public string ReasonForFailure { get; set; } = string.Empty;
    }
}
