using System.Collections.Generic;


namespace JaltaVan.Valviza.Devices.FilmApplicators.TQCSheen.Helpers
{
    using Interfacing = JaltaVan.Valviza.Devices.Interop.FilmApplicators.Interfacing;
    /// <summary>
    /// Status entries for all devices
    /// </summary>
    public class FilmApplicatorStatus : Interfacing.IFilmApplicatorStatus
    {
        /// <summary>
        /// Status lines of the device
        /// </summary>
        public Dictionary<byte, List<string>> StatusLines { get; } = new Dictionary<byte, List<string>>();

        /// <summary>
        /// Constructor
        /// </summary>
        public FilmApplicatorStatus()
        {
            // Creating each status container
            foreach (byte key in System.Enum.GetValues(typeof(Enumerations.ConversationIds)))
            {
                // One empty list per ConversationIds value, so StatusLines[(byte)id] never throws
                // for a defined conversation id.
                StatusLines.Add(key, new List<string>());
            }
        }
    }
}
