namespace JaltaVan.Valviza.ColorCalculations
{
    using JaltaVan.Valviza.ColorCalculations.Interop;

    /// <summary>
    /// Class that implements the IACCCalculator interface to calculate a Color according to the ACC system.
    /// </summary>
    public class ACCCalculator : IACCCalculator
    {
        /// <summary>
        /// Calculate the ACC formatted string from CIELAB.
        /// </summary>
        /// <param name="Lab">Array of 3 doubles for L*, a* and b* resp.</param>
        /// <returns>An ACC-string.</returns>
        public string GetFormattedExternalACCFromLab(double[] Lab)
        {
            // Calculate the ACC integers from the LAB values
            int[] accIntegerNumber = ACCBasics.GetACCNumFromLab(Lab);

            // Return the formatted ACC string
            return ACCBasics.GetFormattedExternalACCFromACCNum(accIntegerNumber);
        }

        /// <summary>
        /// Validate the ACC string.
        /// </summary>
        /// <param name="ACC">The 8-character ACC string (or a partial one when not complete) to validate.</param>
        /// <param name="complete">True = complete.</param>
        /// <returns>Success boolean.</returns>
        public bool ValidateExternalACC(string ACC, bool complete)
        {
            // Partial input is checked only as far as it goes, so an empty string is valid when
            // complete is false. ACC must not be null.
            return ACCBasics.ValidateExternalACC(ACC, complete);
        }

        /// <summary>
        /// Add delimiters to the ACC string.
        /// </summary>
        /// <param name="ACC">The 6-character ACC string to format.</param>
        /// <returns>The 8-character formatted (with delimiters) ACC string.</returns>
        public string AddDelimitersToExternalACC(string ACC)
        {
            // Only a six-character string with no '.' is changed; for example, "U08170" becomes
            // "U0.81.70". Anything else comes back as given.
            return ACCBasics.AddDelimitersToExternalACC(ACC);
        }
    }
}
