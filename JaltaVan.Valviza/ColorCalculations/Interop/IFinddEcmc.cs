/*
 * Declares Lab-space searches around a color difference. The dLab methods give a Lab offset for a
 * dEcmc or dE2000 value using a chosen weight table. The GetLabsAtdEDistance methods return points
 * at distance dE in the ab plane, in the aL plane, or along L, with usedE2000 selecting the
 * formula.
 */
using System.Collections.Generic;

namespace JaltaVan.Valviza.ColorCalculations.Interop
{
  public interface IFinddEcmc
  {
	double[] dLabFromdEcmc(WeightTableTypes weightTableType, double[] Lab, double dEcmc);
	double[] dLabFromdE2000(WeightTableTypes weightTableType, double[] Lab, double dE2000);
	IList<double[]> GetLabsAtdEDistance_ab(double[] targetLab, double dE, bool usedE2000, int pointsPerKwadrant, double Llevel);
	IList<double[]> GetLabsAtdEDistance_aL(double[] targetLab, double dE, bool usedE2000, int pointsPerKwadrant, double blevel);
	/// <summary>
	/// Has no pointsPerKwadrant, unlike the two plane variants, and fixes both a and b instead of
	/// one level.
	/// </summary>
	IList<double[]> GetLabsAtdEDistance_L(double[] targetLab, double dE, bool usedE2000, double aLevel, double bLevel);
  }
}
