/*
 * Abstract driver base that derives from SPM_Physical_Driver and adds no members of its own.
 */
using JaltaVan.Valviza.Devices.Spectros;

namespace JaltaVan.Valviza.Devices.Spectros
{
    public abstract class SPM_DataColor_Driver : SPM_Physical_Driver
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SPM_DataColor_Driver()
        {
        }
    }
}
