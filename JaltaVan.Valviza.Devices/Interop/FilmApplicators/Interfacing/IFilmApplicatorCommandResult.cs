namespace JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing
{
    /// <summary>Class containing the result of a film applicator command.</summary>
    public interface IFilmApplicatorCommandResult
    {
        /// <summary>Gets the command name the result was for.</summary>
        string Command { get;}
	    
        /// <summary>True if the command was performed successfully.</summary>
        bool Succeeded {get;}

	    /// <summary>Contains the reason for failure if the command failed.</summary>
	    string ReasonForFailure { get; }
    }
}
