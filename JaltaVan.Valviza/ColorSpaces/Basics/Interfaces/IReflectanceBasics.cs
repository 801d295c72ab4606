/*
 * Contract for predicting a reflectance curve from colorant volumes with K and S tables and
 * Saunderson defaults.
 */
namespace JaltaVan.Valviza.ColorSpaces.Basics.Interfaces
{
    public interface IReflectanceBasics
    {
        ReflectionCurve GetTheoreticalReflectance(double[] volumes, double[,] K, double[,] S, double[] dRCorrections, int offset = 400, int step = 20, double saundersonAlpha = 1, double saundersonK1 = .04, double saundersonK2 = .49);
    }
}
