/*
 * Estimates how far a sample's color shifts when it is seen under a test illuminant and observer
 * instead of a reference pair. The constructor builds a CAT02 adaptation matrix once, from the
 * white points of both conditions. Each Calculate call finds the sample's LCh under the reference
 * Calculator and its XYZ under the test conditions. It maps that XYZ through the matrix and
 * returns the CMC difference between the two LCh values. The test calculator copies the reference
 * Calculator's wavelength geometry.
 */
using JaltaVan.Valviza.ColorCalculations.Interop;
using JaltaVan.Valviza.ColorCalculations.WeightTables;

namespace JaltaVan.Valviza.ColorCalculations
{
    internal class ColorInconstancyCalculator
    {
        private readonly Calculator _cc;
        private readonly Illuminants _illumRef;

        private readonly Illuminants _illumTest;

        // Chromatic adaptation matrices (CAT02).
        private static readonly double[,] _CAT02 =
        {
            {0.7328, 0.4296, -0.1624},
            {-0.7036, 1.6975, 0.0061},
            {0.0030, 0.0136, 0.9834}
        };

        /// <summary>
        /// Inverse of _CAT02, used to bring adapted cone responses back to XYZ.
        /// </summary>
        private static readonly double[,] _CAT02Inv =
        {
            {1.096124, -0.278869, 0.182745},
            {0.454369, 0.473533, 0.072098},
            {-0.009628, -0.005698, 1.015326}
        };

        private readonly Observers _obsRef;
        private readonly Observers _obsTest;
        /// <summary>
        /// Filled once by the constructor and reused by every Calculate call.
        /// </summary>
        private double[,] _transformMatrix = new double[3, 3];

        internal ColorInconstancyCalculator(Calculator cc, Illuminants illumRef, Observers obsRef, Illuminants illumTest, Observers obsTest)
        {
            _cc = cc;

            _obsRef = obsRef;
            _obsTest = obsTest;

            _illumRef = illumRef;
            _illumTest = illumTest;

            // Step 1: Calculate transform matrix (reference -> test illuminant & observer)

            // Reference white (tristimulus)
            double refX = 0, refY = 0, refZ = 0;
            // The provider setting is static, so it is set first; both GetWhitePoint calls then
            // read the same weight table type as _cc.
            WeightTableProvider.WeightTableType = _cc.WeightTableType;
            WeightTableProvider.GetWhitePoint(illumRef.ToString(), obsRef.ToString(), 400, 20, 16, ref refX, ref refY, ref refZ);
            double[] refWhitePoint = {refX, refY, refZ};

            // Test white (tristimulus)
            double x = 0, y = 0, z = 0;
            WeightTableProvider.GetWhitePoint(illumTest.ToString(), obsTest.ToString(), 400, 20, 16, ref x, ref y, ref z);
            double[] testWhitePoint = {x, y, z};

            // Diagonal scaling matrix: only the diagonal is written, and the other entries keep
            // their default zero.
            double[,] mCon = new double[3, 3];
            for (int i = 0; i < 3; i++)
            {
                double temp = 0;
                double temp2 = 0;
                for (int j = 0; j < 3; j++)
                {
                    temp += _CAT02[i, j]*refWhitePoint[j];
                    temp2 += _CAT02[i, j]*testWhitePoint[j];
                }
                // Ratio of reference to test cone response for channel i; for example 95 over 100
                // gives 0.95. A zero test response gives an infinite or NaN factor.
                mCon[i, i] = temp/temp2;
            }

            double[,] mTemp = null;
            // The transform is the inverse CAT02 times the diagonal times CAT02: to cone space,
            // scale per cone, back to XYZ.
            Matrix.MatrixDotMatrix(mCon, 3, _CAT02, 3, 3, ref mTemp);
            Matrix.MatrixDotMatrix(_CAT02Inv, 3, mTemp, 3, 3, ref _transformMatrix);
        }

        internal double Calculate(double[] reflections)
        {
            // Calculate reflections XYZ with specified data, observer and illuminant
            double[] xyz = new double[3];
            _cc.GetXYZFromReflections(reflections, ref xyz);

            // Calculate Lab
            double[] lab = new double[3];
            _cc.GetLabFromXYZ(xyz, ref lab);

            // Calculate LCh
            double[] lCh = new double[3];
            _cc.GetLChFromLab(lab, ref lCh);

            // Create dummy class with test situation parameters
            Calculator cc = new Calculator(_cc.WeightTableType, _illumTest, _obsTest);

            cc.SetReflectionGeometry(_cc.FirstWavelength, _cc.WavelengthInterval, _cc.LastWavelength);

            // Calculate test situation XYZ
            double[] testConditions = new double[3];
            cc.GetXYZFromReflections(reflections, ref testConditions);

            // Calculate adjusted illuminant values
            double[] adjusted = new double[3];
            // Adapts the test-condition XYZ toward the reference white, so it can be compared with
            // the reference XYZ.
            Matrix.QMatrixDotVector(_transformMatrix, testConditions, ref adjusted);

            double[] adjustedLab = new double[3];
            // Lab is taken with _cc, so the adapted XYZ is judged relative to the reference
            // conditions.
            _cc.GetLabFromXYZ(adjusted, ref adjustedLab);
            double[] adjustedLCh = new double[3];
            _cc.GetLChFromLab(adjustedLab, ref adjustedLCh);

            double result = 0;
            // The final argument 1d is passed through to the CMC calculation for both LCh values.
            _cc.GetdEcmc(lCh, adjustedLCh, ref result, 1d);

            return result;
        }
    }
}
