/*
 * Declares operations on an external ACC string: formatting one from a Lab array, adding
 * delimiters, and validating it, optionally as complete.
 */
namespace JaltaVan.Valviza.ColorCalculations.Interop
{
    /// <summary> 
    ///  Interface of the "ACC Calculator"
    /// </summary>
    public interface IACCCalculator
    {
        #region Methods 

        string GetFormattedExternalACCFromLab(double[] Lab);

        string AddDelimitersToExternalACC(string ACC);

        bool ValidateExternalACC(string ACC, bool complete);

        #endregion
    }
}
