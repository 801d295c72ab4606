/*
 * Converts Lab or LCh values to a string code, and validates such a code, with a complete flag.
 */
namespace JaltaVan.Valviza.ColorCalculations.Interop
{
	public interface IMPCalculator
	{
		string GetMPFromLab(double[] Lab);
		string GetMPFromLCh(double[] Lch);
		bool ValidateMP(string MP, bool complete);
	}
}
