using JaltaVan.Valviza.Devices.Interop.Interfacing;
using JaltaVan.Valviza.Devices.Interop.Logging;
using JaltaVan.Valviza.Devices.Interop.Spectros;
using JaltaVan.Valviza.Devices.Interop.Spectros.Interfacing;

namespace JaltaVan.Valviza.Devices.Spectros
{   /// <summary>
    /// Base class of the spectro drivers.
    /// The class is used by Mix2Win and EField. 
    /// </summary>
    public abstract class SPM_Driver
    {
        public SPM_Driver()
        {

        }

        /// <summary>
        /// Never assigned in this class, so it stays null until a caller sets it.
        /// </summary>
        public string Name { get; set; }
    }
}
