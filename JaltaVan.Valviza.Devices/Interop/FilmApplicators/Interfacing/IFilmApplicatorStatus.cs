using System.Collections.Generic;

namespace JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing
{
    /// <summary>Interface containing the result of the film applicator get status command.</summary>
    public interface IFilmApplicatorStatus
    {
        /// <summary>
        /// Individual status lines in a list of strings, the key of the dictionary is the value of the
        /// first item in the message. The second Collection item is the list of all other values of the message.
        /// </summary>
        Dictionary<byte, List<string>> StatusLines { get; }
    }
} 
