/*
 * Runs the optimizer on a squared distance to a fixed three-value target, with each parameter
 * boxed in [0,3] and their sum at most 4, and checks the point and the final value it reports.
 */
using JaltaVan.VALTETIA.Optimizers.Core;
using Xunit;

namespace Mix2WinNext.Tests.Acropolis
{
    public class CoreOptTests
    {
        private class Quadratic : ICoreValueCalculator
        {
            /// <summary>
            /// Clipping this target to [0,3] alone gives (3,0,2), whose sum of 5 breaks the bound
            /// of 4, so the sum bound decides the optimum.
            /// </summary>
            private static readonly double[] Target = { 5, -1, 2 };

            public double CalculateValue(double[] x) => CalculateValue(x, false);

            public double CalculateValue(double[] x, bool log)
            {
                double sum = 0;
                for (int i = 0; i < x.Length; i++) sum += (x[i] - Target[i]) * (x[i] - Target[i]);
                return sum;
            }
        }

        [Fact]
        public void MinimisesUnderBoundsAndSumBound()
        {
            // min |x - (5,-1,2)|^2 with 0 <= x_i <= 3 and sum(x) <= 4: the constrained optimum is (3, 0, 1), value 6.
            var opt = new CoreOpt
            {
                ValueCalculator = new Quadratic(),
                Settings = new CoreOptSettings
                {
                    MaxIterations = 2500, ConstraintTolerance = 1e-9, Convergence = 1e-15, FunctionComplexity = 1,
                    FunctionScale = 10, HessianScale = 100, MaximumParameterChange = 100, MinimumFunctionChange = 1e-7,
                    MinimumParameterChange = 1e-7, MinimumSlope = 3e-12, AutoSD = true, NumericalDerivativeMethod = NumericalDerivMethods.Normal,
                },
            };
            opt.SetNrParameters(3);
            opt.SetLowerSumBound(0);
            opt.SetUpperSumBound(4);
            for (int i = 0; i < 3; i++)
            {
                // The start (1,1,1) is feasible, since each value lies in [0,3] and the sum of 3
                // is within [0,4].
                opt.SetParameter(i, 1);
                opt.SetLowerBound(i, 0);
                opt.SetUpperBound(i, 3);
            }

            opt.Start();

            var x = opt.GetParameters();
            Assert.True(opt.ReturnCode >= 0, opt.ReturnText());
            // Once the sum bound is active, each x_i is its target minus one shared shift, clipped
            // to [0,3]. A shift of 1 gives (3,0,1), which sums to exactly 4.
            Assert.Equal(3, x[0], 3);
            Assert.Equal(0, x[1], 3);
            Assert.Equal(1, x[2], 3);
            // The test expects ResidualVariance to hold the objective at the optimum, which is 4 +
            // 1 + 1.
            Assert.Equal(6, opt.ResidualVariance, 3);
        }
    }
}
