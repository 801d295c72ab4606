/*
 * Finds CIELAB points that lie at a requested color difference from a target, using CIEDE2000 or
 * CMC as chosen by usedE2000. The contour methods sweep lines through the target at evenly spaced
 * angles. Along each line they bisect one coordinate until the difference read back from Calc_dE
 * is close to the requested dE, and the points come back in angular order around the target. The
 * dLab methods instead estimate an axis-aligned box whose half-widths approximate the requested
 * difference by scaling unit steps linearly. Calc_dE uses one static Calculator shared by every
 * instance and call.
 */
using System;
using System.Collections.Generic;
using JaltaVan.Valviza.ColorCalculations.Interop;

namespace JaltaVan.Valviza.ColorCalculations
{
    public class FinddEcmc : IFinddEcmc
    {
        /// <summary>
        /// Static, so all FinddEcmc instances and threads share this calculator for Calc_dE.
        /// </summary>
        private static readonly Calculator _cc = new Calculator();

        /// <summary>
        /// Returns a contour in the a-b plane at lightness Llevel, going counter-clockwise from the
        /// +a direction. Each quadrant contributes one axis point plus the points for the angles
        /// inside it. Lines run through the target's a and b with slope tan(angle). The a
        /// coordinate is bisected toward a = 120 or a = -120, and the vertical directions bisect b
        /// toward 120 or -120. dE is measured from the full target, so an Llevel other than
        /// targetLab[0] adds a lightness difference to every point.
        /// </summary>
        public IList<double[]> GetLabsAtdEDistance_ab(double[] targetLab, double dE, bool usedE2000, int pointsPerKwadrant, double Llevel)
        {
            // Method description:
            //   1) Find point when aStar changes and bStar is 120.
            //       Find this while slowly increasing a+ to positive
            //       infinity. This gives 90 degrees.
            //   2) Find points when bStar changes and aStar is 120.
            //       having start and stop, just divide it up.
            //       again having found back-angle we have 180 points.
            //   3) Do previous steps for aStar = -120.
            //   4) Combine them.

            IList<double[]> points = new List<double[]>(pointsPerKwadrant*4);

            // slightly before b (on line a=120).
            double step = Math.PI/2/pointsPerKwadrant;

            // Slope 0 toward a = 120: the point straight along +a with b equal to the target's b.
            points.Add(FindPointByVarying_a_OnTangent(targetLab, 120d, 0, dE, usedE2000, Llevel));

            // start + 120 => a>0 & b>0.
            for (double angle = step; angle < Math.PI/2; angle += step)
            {
                points.Add(FindPointByVarying_a_OnTangent(targetLab, 120d, Math.Tan(angle), dE, usedE2000, Llevel));
            }

            // start + 120 => b=0.
            points.Add(FindPointByVarying_b(targetLab, 120d, dE, usedE2000, Llevel));

            // start<0 => -120 & b<0.
            for (double angle = Math.PI/2 - step; angle > 0; angle -= step)
            {
                // Negative slopes while a decreases toward -120 put points above the target on the
                // -a side, moving from near vertical toward horizontal.
                points.Add(FindPointByVarying_a_OnTangent(targetLab, -120d, -Math.Tan(angle), dE, usedE2000, Llevel));
            }

            // start + -120 => a=0.
            points.Add(FindPointByVarying_a_OnTangent(targetLab, -120d, 0, dE, usedE2000, Llevel));

            // start + -120 => a>0 & b>0.
            for (double angle = step; angle < Math.PI/2; angle += step)
            {
                points.Add(FindPointByVarying_a_OnTangent(targetLab, -120d, Math.Tan(angle), dE, usedE2000, Llevel));
            }

            // start + -120 => b=0.
            points.Add(FindPointByVarying_b(targetLab, -120d, dE, usedE2000, Llevel));

            // start<0 => 120 & b<0.
            for (double angle = Math.PI/2 - step; angle > 0; angle -= step)
            {
                // Negative slopes while a increases toward 120 put points below the target on the
                // +a side, closing the loop toward the first point.
                points.Add(FindPointByVarying_a_OnTangent(targetLab, 120d, -Math.Tan(angle), dE, usedE2000, Llevel));
            }

            return points;
        }

        /// <summary>
        /// Same sweep as GetLabsAtdEDistance_ab, but in the a-L plane with b fixed at blevel.
        /// Slopes now set L from a. The vertical directions bisect L toward 120 or -120, keeping a
        /// at the target's a.
        /// </summary>
        public IList<double[]> GetLabsAtdEDistance_aL(double[] targetLab, double dE, bool usedE2000, int pointsPerKwadrant, double blevel)
        {
            // Method description:
            //   1) Find point when aStar changes and bStar is 120.
            //       Find this while slowly increasing a+ to positive
            //       infinity. This gives 90 degrees.
            //   2) Find points when bStar changes and aStar is 120.
            //       having start and stop, just divide it up.
            //       again having found back-angle we have 180 points.
            //   3) Do previous steps for aStar = -120.
            //   4) Combine them.

            IList<double[]> points = new List<double[]>(pointsPerKwadrant*4);

            // slightly before b (on line a=120).
            double step = Math.PI/2/pointsPerKwadrant;

            points.Add(FindPointByVarying_a_OnTangent_aL(targetLab, 120d, 0, dE, usedE2000, blevel));

            // start + 120 => a>0 & b>0.
            for (double angle = step; angle < Math.PI/2; angle += step)
            {
                points.Add(FindPointByVarying_a_OnTangent_aL(targetLab, 120d, Math.Tan(angle), dE, usedE2000, blevel));
            }

            // start + 120 => b=0.
            points.Add(FindPointByVarying_L(targetLab, 120d, dE, usedE2000, targetLab[1], blevel));

            // start<0 => -120 & b<0.
            for (double angle = Math.PI/2 - step; angle > 0; angle -= step)
            {
                points.Add(FindPointByVarying_a_OnTangent_aL(targetLab, -120d, -Math.Tan(angle), dE, usedE2000, blevel));
            }

            // start + -120 => a=0.
            points.Add(FindPointByVarying_a_OnTangent_aL(targetLab, -120d, 0, dE, usedE2000, blevel));

            // start + -120 => a>0 & b>0.
            for (double angle = step; angle < Math.PI/2; angle += step)
            {
                points.Add(FindPointByVarying_a_OnTangent_aL(targetLab, -120d, Math.Tan(angle), dE, usedE2000, blevel));
            }

            // start + -120 => b=0.
            points.Add(FindPointByVarying_L(targetLab, -120d, dE, usedE2000, targetLab[1], blevel));

            // start<0 => 120 & b<0.
            for (double angle = Math.PI/2 - step; angle > 0; angle -= step)
            {
                points.Add(FindPointByVarying_a_OnTangent_aL(targetLab, 120d, -Math.Tan(angle), dE, usedE2000, blevel));
            }

            return points;
        }

        /// <summary>
        /// The upper point bisects L between the target and 100, the lower one between the target
        /// and 0, both at the given a and b levels.
        /// </summary>
        public IList<double[]> GetLabsAtdEDistance_L(double[] targetLab, double dE, bool usedE2000, double aLevel, double bLevel)
        {
            // returns 2 points
            // one above and one below targetLab[0]
            IList<double[]> points = new List<double[]>(2);

            points.Add(FindPointByVarying_L(targetLab, 100d, dE, usedE2000, aLevel, bLevel));
            points.Add(FindPointByVarying_L(targetLab, 0d, dE, usedE2000, aLevel, bLevel));

            return points;
        }

        /// <summary>
        /// Returns six half-widths, L-, L+, a-, a+, b- and b+, of a box estimated for the CMC
        /// difference. An empty array means the box could not be built because a unit step gave
        /// zero difference.
        /// </summary>
        public double[] dLabFromdEcmc(WeightTableTypes weightTableType, double[] Lab, double dEcmc)
        {
            double[] LabMin = new double[3];
            double[] LabMax = new double[3];
            if (BoxDEcmc(weightTableType, Lab, dEcmc, ref LabMin, ref LabMax))
            {
                var diff = new double[6];
                diff[0] = Lab[0] - LabMin[0];
                diff[1] = LabMax[0] - Lab[0];
                diff[2] = Lab[1] - LabMin[1];
                diff[3] = LabMax[1] - Lab[1];
                diff[4] = Lab[2] - LabMin[2];
                diff[5] = LabMax[2] - Lab[2];
                return diff;
            }
            else
            {
                return new double[0];
            }
        }

        // Creats a dE2000 box around the Lab
        // Calculates the parts of the distance in all 3 directions
        public double[] dLabFromdE2000(WeightTableTypes weightTableType, double[] Lab, double dE2000)
        {
            double[] LabMin = new double[3];
            double[] LabMax = new double[3];
            if (BoxDE2000(weightTableType, Lab, dE2000, ref LabMin, ref LabMax))
            {
                var diff = new double[6];
                diff[0] = Lab[0] - LabMin[0];
                diff[1] = LabMax[0] - Lab[0];
                diff[2] = Lab[1] - LabMin[1];
                diff[3] = LabMax[1] - Lab[1];
                diff[4] = Lab[2] - LabMin[2];
                diff[5] = LabMax[2] - Lab[2];
                return diff;
            }
            else
            {
                return new double[0];
            }
        }

        /// <summary>
        /// Estimates box half-widths by assuming dE grows in proportion to step length. For
        /// lightness, a 1-unit L step is measured; if it gives 0.8 and dEcmc is 2, the half-width
        /// is 2 / 0.8 = 2.5. For a and b, unit steps are taken in directions from -90 to 89
        /// degrees. Each radius dEcmc / dEtest is projected onto a and b, and the largest
        /// projections are mirrored to both sides.
        /// </summary>
        private static bool BoxDEcmc(WeightTableTypes weightTableType, double[] LabCenter, double dEcmc, ref double[] LabMin, ref double[] LabMax)
        {
            // Multiplying degrees by this value gives the radians that Math.Cos and Math.Sin
            // expect.
            var Rad2Deg = Math.PI/180;

            var cc = new Calculator(weightTableType);
            // First calculate LCh of reference
            var LCh1 = new double[3];
            cc.GetLChFromLab(LabCenter, ref LCh1);
            // make a subtle change in L-parameter
            var Lab2 = new double[3];
            var LCh2 = new double[3];
            var dEcmcTst = 0.0;
            Lab2[0] = LabCenter[0];
            Lab2[1] = LabCenter[1];
            Lab2[2] = LabCenter[2];
            Lab2[0] += 1;
            // Calculate LCh of "Sample"
            cc.GetLChFromLab(Lab2, ref LCh2);
            // calculate distance between references and LCh1
            cc.GetdEcmc(LCh1, LCh2, ref dEcmcTst, 1d);
            // A zero difference would make the scale infinite, so the box is reported as not
            // computable.
            if (dEcmcTst == 0)
            {
                return false;
            }
            var stepL = dEcmc/dEcmcTst;
            // We calculated a value for the L*C*h of a small change in L* and then the correlationship between dL and dEcmc.
            LabMin[0] = LabCenter[0] - stepL;
            LabMax[0] = LabCenter[0] + stepL;
            var maxStepa = 0.0;
            var maxStepb = 0.0;
            // Lab2 is reset so the a-b directions are measured at the target's own lightness.
            Lab2[0] = LabCenter[0];
            Lab2[1] = LabCenter[1];
            Lab2[2] = LabCenter[2];
            for (var angle = -90.0; angle < 90.0; angle += 1.0)
            {
                Lab2[1] = LabCenter[1] + Math.Cos(angle*Rad2Deg);
                Lab2[2] = LabCenter[2] + Math.Sin(angle*Rad2Deg);
                cc.GetLChFromLab(Lab2, ref LCh2);
                cc.GetdEcmc(LCh1, LCh2, ref dEcmcTst, 1d);
                if (dEcmcTst == 0)
                {
                    return false;
                }
                // Absolute values let directions below the a axis count toward the same half-width
                // as those above.
                var stepa = Math.Abs(Math.Cos(angle*Rad2Deg))*dEcmc/dEcmcTst;
                var stepb = Math.Abs(Math.Sin(angle*Rad2Deg))*dEcmc/dEcmcTst;
                maxStepa = Math.Max(maxStepa, stepa);
                maxStepb = Math.Max(maxStepb, stepb);
            }
            LabMin[1] = LabCenter[1] - maxStepa;
            LabMax[1] = LabCenter[1] + maxStepa;
            LabMin[2] = LabCenter[2] - maxStepb;
            LabMax[2] = LabCenter[2] + maxStepb;
            return true;
        }

        /// <summary>
        /// Same linear box estimate as BoxDEcmc, using CIEDE2000 from LCh for the test differences.
        /// </summary>
        private static bool BoxDE2000(WeightTableTypes weightTableType, double[] LabCenter, double dE2000, ref double[] LabMin, ref double[] LabMax)
        {
            var Rad2Deg = Math.PI/180;

            var cc = new Calculator(weightTableType);
            // First calculate LCh of reference
            var LCh1 = new double[3];
            cc.GetLChFromLab(LabCenter, ref LCh1);
            // make a subtle change in L-parameter
            var Lab2 = new double[3];
            var LCh2 = new double[3];
            var dE2000Tst = 0.0;
            Lab2[0] = LabCenter[0];
            Lab2[1] = LabCenter[1];
            Lab2[2] = LabCenter[2];
            Lab2[0]++;
            // Calculate LCh of "Sample"
            cc.GetLChFromLab(Lab2, ref LCh2);
            // calculate distance between references and LCh1
            cc.GetdE2000FromLCh(LCh1, LCh2, ref dE2000Tst);
            if (dE2000Tst == 0)
            {
                return false;
            }
            var stepL = dE2000/dE2000Tst;
            // We calculated a value for the L*C*h of a small change in L* and then the correlationship between dL and dE2000.
            LabMin[0] = LabCenter[0] - stepL;
            LabMax[0] = LabCenter[0] + stepL;
            double maxStepa = 0;
            double maxStepb = 0;
            Lab2[0] = LabCenter[0];
            Lab2[1] = LabCenter[1];
            Lab2[2] = LabCenter[2];
            for (double angle = -90.0; angle < 90.0; angle++)
            {
                Lab2[1] = LabCenter[1] + Math.Cos(angle*Rad2Deg);
                Lab2[2] = LabCenter[2] + Math.Sin(angle*Rad2Deg);
                cc.GetLChFromLab(Lab2, ref LCh2);
                cc.GetdE2000FromLCh(LCh1, LCh2, ref dE2000Tst);
                if (dE2000Tst == 0)
                {
                    return false;
                }
                var stepa = Math.Abs(Math.Cos(angle*Rad2Deg))*dE2000/dE2000Tst;
                var stepb = Math.Abs(Math.Sin(angle*Rad2Deg))*dE2000/dE2000Tst;
                maxStepa = Math.Max(maxStepa, stepa);
                maxStepb = Math.Max(maxStepb, stepb);
            }
            LabMin[1] = LabCenter[1] - maxStepa;
            LabMax[1] = LabCenter[1] + maxStepa;
            LabMin[2] = LabCenter[2] - maxStepb;
            LabMax[2] = LabCenter[2] + maxStepb;
            return true;
        }

        /// <summary>
        /// Bisects along the line b - b0 = tangent * (a - a0) until the dE from myLab is within
        /// 0.001 of the requested value, here named tolerance. The first probe is halfway between
        /// the target a and the bound distance, and each later move is half the previous one. For
        /// target a = 10 and distance 120, the start is 65 with diff 55, so reachable a lies
        /// between 10 and 120. Moves go back toward the target while dE is too large and outward
        /// otherwise, so dE must grow along the line.
        /// </summary>
        private static double[] FindPointByVarying_a_OnTangent(double[] myLab, double distance, double tangent, double tolerance, bool usedE2000, double Llevel)
        {
            const double startFloatTolerance = 0.001;
            double dEReadBack = 0;
            double start = (myLab[1] + distance)/2;
            double diff = start - myLab[1];
            var newLab = new double[] {Llevel, myLab[1], myLab[2]};
            newLab[1] = start;
            newLab[2] = tangent*(newLab[1] - myLab[1]) + myLab[2];
            dEReadBack = Calc_dE(usedE2000, myLab, newLab);
            while (Math.Abs(dEReadBack - tolerance) > startFloatTolerance)
            {
                diff /= 2;
                if (dEReadBack > tolerance)
                {
                    newLab[1] -= diff;
                }
                else
                {
                    newLab[1] += diff;
                }
                newLab[2] = tangent*(newLab[1] - myLab[1]) + myLab[2];
                dEReadBack = Calc_dE(usedE2000, myLab, newLab);
                // Once diff has halved down to zero the probe can no longer move, so the point is
                // reported as unreachable instead of looping forever.
                if (diff == 0)
                {
                    throw new ApplicationException("Error while calculating Labs at distance dE, unable to reach point, either the number of points per kwadrant must be changed or the L-level");
                }
            }
            return newLab;
        }

        /// <summary>
        /// Same bisection as FindPointByVarying_a_OnTangent, but the slope sets L from a, and b is
        /// held at blevel.
        /// </summary>
        private static double[] FindPointByVarying_a_OnTangent_aL(double[] myLab, double distance, double tangent, double tolerance, bool usedE2000, double blevel)
        {
            const double startFloatTolerance = 0.001;
            double dEReadBack = 0;
            double start = (myLab[1] + distance)/2;
            double diff = start - myLab[1];
            var newLab = new double[] {myLab[0], myLab[1], blevel};
            newLab[1] = start;
            newLab[0] = tangent*(newLab[1] - myLab[1]) + myLab[0];
            dEReadBack = Calc_dE(usedE2000, myLab, newLab);
            while (Math.Abs(dEReadBack - tolerance) > startFloatTolerance)
            {
                diff /= 2;
                if (dEReadBack > tolerance)
                {
                    newLab[1] -= diff;
                }
                else
                {
                    newLab[1] += diff;
                }
                newLab[0] = tangent*(newLab[1] - myLab[1]) + myLab[0];
                dEReadBack = Calc_dE(usedE2000, myLab, newLab);
                if (diff == 0)
                {
                    throw new ApplicationException("Error while calculating Labs at distance dE, unable to reach point, either the number of points per kwadrant must be changed or the L-level");
                }
            }
            return newLab;
        }

        /// <summary>
        /// Bisects b alone between the target b and startValue, with a kept at the target's a and L
        /// at Llevel. The stopping band is tighter than for the slope searches: 0.0001 instead of
        /// 0.001.
        /// </summary>
        private static double[] FindPointByVarying_b(double[] myLab, double startValue, double tolerance, bool usedE2000, double Llevel)
        {
            const double startFloatTolerance = 0.0001;
            double dEReadBack = 0;
            double start = (myLab[2] + startValue)/2;
            double diff = start - myLab[2];
            var newLab = new double[] {Llevel, myLab[1], myLab[2]};
            newLab[2] = start;
            dEReadBack = Calc_dE(usedE2000, myLab, newLab);
            while (Math.Abs(dEReadBack - tolerance) > startFloatTolerance)
            {
                diff /= 2;
                if (dEReadBack > tolerance)
                {
                    newLab[2] -= diff;
                }
                else
                {
                    newLab[2] += diff;
                }
                dEReadBack = Calc_dE(usedE2000, myLab, newLab);
                if (diff == 0)
                {
                    throw new ApplicationException("Error while calculating Labs at distance dE, unable to reach point, either the number of points per kwadrant must be changed or the L-level");
                }
            }
            return newLab;
        }

        /// <summary>
        /// Bisects L alone between the target L and startValue, with a and b held at the given
        /// levels, using the same 0.0001 band as FindPointByVarying_b.
        /// </summary>
        private static double[] FindPointByVarying_L(double[] myLab, double startValue, double tolerance, bool usedE2000, double aLevel, double bLevel)
        {
            const double startFloatTolerance = 0.0001;
            double dEReadBack;
            double start = (myLab[0] + startValue)/2;
            double diff = start - myLab[0];
            var newLab = new[] {myLab[0], aLevel, bLevel};
            newLab[0] = start;
            dEReadBack = Calc_dE(usedE2000, myLab, newLab);
            while (Math.Abs(dEReadBack - tolerance) > startFloatTolerance)
            {
                diff /= 2;
                if (dEReadBack > tolerance)
                {
                    newLab[0] -= diff;
                }
                else
                {
                    newLab[0] += diff;
                }
                dEReadBack = Calc_dE(usedE2000, myLab, newLab);
                if (diff == 0)
                {
                    throw new ApplicationException("Error while calculating Labs at distance dE, unable to reach point, either the number of points per kwadrant must be changed or the a-level or b-level");
                }
            }
            return newLab;
        }

        /// <summary>
        /// CIEDE2000 is computed directly from Lab. CMC needs both colors in LCh first and uses 1d
        /// as its final argument.
        /// </summary>
        private static double Calc_dE(bool usedE2000, double[] standard, double[] imitation)
        {
            if (usedE2000)
            {
                double dE = 0.0;
                _cc.GetdE2000FromLab(standard, imitation, ref dE);
                return dE;
            }
            else
            {
                var standardLCh = new double[3];
                var imitationLCh = new double[3];
                _cc.GetLChFromLab(standard, ref standardLCh);
                _cc.GetLChFromLab(imitation, ref imitationLCh);
                double result = 0;
                _cc.GetdEcmc(standardLCh, imitationLCh, ref result, 1d);
                return result;
            }
        }
    }
}
