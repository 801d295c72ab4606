/*
 * Empty abstract class with only a parameterless constructor and no base.
 */
namespace JaltaVan.Valviza.Devices.Spectros
{
    public abstract class SPM_Virtual_Driver
    {
        public SPM_Virtual_Driver()
        {
        }
    }
}
