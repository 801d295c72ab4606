using System;

namespace JaltaVan.Valviza.ColorCalculations
{
    /// <summary>
    /// Class containing calculations to convert CIELAB values into ACC chroma values.
    /// </summary>
    internal static class ACCBasics
    {
        /// <summary>
        /// The 24 letters index the hue hundreds 0..23, so each hue from 0 to 2399 maps to one
        /// letter. 'O' is not among them, which keeps the grey marker "O" apart from every hue.
        /// </summary>
        private static readonly string _ACCHUECHARS = "ABCDEFGHJKLMNPQRSTUVWXYZ";

        /// <summary>
        /// Convert CIELAB values into ACC chroma values.
        /// </summary>
        /// <param name="Lab">Array[3] containing Lab values.</param>
        internal static int[] GetACCNumFromLab(double[] Lab)
        {
            // Index 2 comes from L* alone. L* 75.7 gives 700; below 5.7 it clamps to 0, and from
            // 105.6 up it clamps to 999.
            double c = 10 * (Lab[0] - 5.7);
            // When a* and b* are both 0, h stays 0 and ends as hue 0.
            double h = 0;
            double l = 0;

            // check for valid values
            if (double.IsNaN(Lab[0])
                || double.IsInfinity(Lab[0])
                || double.IsNaN(Lab[1])
                || double.IsInfinity(Lab[1])
                || double.IsNaN(Lab[2])
                || double.IsInfinity(Lab[2]))
            {
                // Every index is -1, so the formatter rejects the result and returns an empty
                // string.
                return new int[] { -1, -1, -1 };
            }

            // determine Hue
            // deal with special situations (a* = 0 AND positive or negative b*)
            if ((Lab[1] == 0) && (Lab[2] > 0))
            {
                h = 600;
            }

            if ((Lab[1] == 0) && (Lab[2] < 0))
            {
                h = 1800;
            }

            // all other situations: normal calculation of Arctangent
            if (Lab[1] != 0)
            {
                // Atan2 returns radians in (-π, π], so h spans (-1200, 1200] with π at 1200; a
                // full turn is 2400 units.
                h = Math.Atan2(Lab[2], Lab[1]) * 1200.0 / Math.PI;
            }

            // compensate for negative h values ( 0 ~ -1200)
            if (Lab[2] <= 0)
            {
                // Adding 2400 for b* <= 0 and then taking the remainder keeps h in [0, 2400). For
                // example, a* = 0 with b* < 0 gives 1800 + 2400 = 4200, then 1800; a negative a*
                // with b* = 0 gives 1200.
                h = h + 2400.0;
            }

            //set h-values in the range between 0 ~ 2399
            h = h % 2400.0;

            //calculate L
            l = 72.5 * Math.Sqrt(Lab[1] * Lab[1] + Lab[2] * Lab[2])
                / ((0.000001 * c) * (ACC_C1((int)h) * h + ACC_C2((int)h)) + ACC_D1((int)h) * h + ACC_D2((int)h));

            // check for valid values
            int[] ACCnum = new int[3];
            // Index 1 is the chroma sqrt(a²+b²) times 72.5, divided by a denominator picked by the
            // truncated hue band and scaled by c. Lab {75.7, 0, 20} gives h 600, c 700 and
            // denominator 0.0007 × 9400.2 + 2.6 ≈ 9.18, so 1450 / 9.18 ≈ 157.
            ACCnum[2] = Math.Min(999, Math.Max(0, Convert.ToInt32(Math.Floor(c))));
            ACCnum[1] = Math.Min(999, Math.Max(0, Convert.ToInt32(Math.Floor(l))));
            // Hue needs no clamp; after the remainder it already lies in 0..2399.
            ACCnum[0] = Convert.ToInt32(Math.Floor(h));

            return ACCnum;
        }

        /// <summary>
        /// Convert the integer ACC values to a string.
        /// Example: { 1809, 815, 700 } -> "U0.81.70"
        /// </summary>
        /// <param name="ACCNum">Integer-array consisting of hue, lightness and coloured values.</param>
        /// <returns>External ACC-string with separators.</returns>
        internal static string GetFormattedExternalACCFromACCNum(int[] ACCNum)
        {
            // stop if the values have not been calculated properly individually.
            if ((ACCNum[0] < 0) || (ACCNum[0] > 2400)
                || (ACCNum[1] < 0) || (ACCNum[1] > 999)
                || (ACCNum[2] < 0) || (ACCNum[2] > 999))
            {
                return string.Empty;
            }

            // new variation based on hue ABCDEFGHJKLMNPQRSTUVWXYZ
            // hue
            string[] ACCvalue = GetExternalACCStringFromACCNum(ACCNum);

            //inject grey characters instead of h pair characters
            int l = ACCNum[1];
            // Low index-1 values replace hue characters. Below 3 the pair becomes "ON", below 30
            // the hue letter is kept with "N", and from 30 up the letter and digit stay.
            // ValidateExternalACC expects the same bands.
            if (l < 3)
            {
                ACCvalue[0] = "O";
                ACCvalue[1] = "NN".Substring(0, 1);
            }
            else if (l < 30)
            {
                ACCvalue[1] = "NN".Substring(0, 1);
            }
            else if (l < 100)
            {
                ACCvalue[1] = (ACCvalue[1].Substring(0, 1) + "N").Substring(0, 1);
            }

            // limit values to 000-999
            for (int i = 1; i <= 2; i++)
            {
                if (ACCNum[i] < 0) ACCNum[i] = 0;
                if (ACCNum[i] > 999) ACCNum[i] = 999;
            }

            // build the output string
            string output = $"{ACCvalue[0]}{ACCvalue[1]}.{ACCvalue[2]}.{ACCvalue[3]}";
            return output;
        }

        /// <summary>
        /// Get the ACC values in the new format as:
        /// { Hue character,
        /// first number of Hue value,
        /// 2-digit numeric Lightness value,
        /// 2-digit numeric Saturation value.
        /// </summary>
        /// <param name="ACCnum">Array[3] containing the calculated ACC values.</param>
        internal static string[] GetExternalACCStringFromACCNum(int[] ACCnum)
        {
            var accValueOutput = new string[4];
            // Integer division drops the last digit of each value. For {1809, 815, 700}: 1809 /
            // 100 = 18 picks 'U', 1809 % 100 / 10 = 0, 815 / 10 = 81 and 700 / 10 = 70, giving
            // "U0.81.70".
            accValueOutput[0] = _ACCHUECHARS.Substring(Convert.ToInt32(ACCnum[0] / 100), 1);
            accValueOutput[1] = (ACCnum[0] % 100 / 10).ToString("0");
            accValueOutput[2] = (ACCnum[1] / 10).ToString("00");
            accValueOutput[3] = (ACCnum[2] / 10).ToString("00");
            return accValueOutput;
        }

        /// <summary>
        /// Validate the external ACC value to ensure that it can be used in the back-end of VALVIZA.
        /// </summary>
        /// <param name="ACC">8-char external ACC string to validate.</param>
        /// <param name="complete">Is the ACC string complete.</param>
        internal static bool ValidateExternalACC(string ACC, bool complete)
        {
            bool isValid = true;
            // Upper-casing lets lowercase 'o' and 'n' match. Trimming comes before the length
            // test, so surrounding spaces are not counted. ACC must not be null.
            ACC = ACC.ToUpper().Trim();

            // check the ACC string length
            if (complete)
            {
                if (ACC.Length != 8) return false;
            }

            bool isGrey = false;
            bool isLow = false;
            bool isMedium = false;
            bool isHigh = false;

            // do further checking on length of 0 ~ max
            for (int i = 0; i < ACC.Length; i++)
            {
                // The loop stops at the first failure. Flags set at positions 0 and 1 decide what
                // positions 3 and 4 accept, so the order matters. An incomplete string, including
                // an empty one, is valid if every character present fits.
                switch (i)
                {
                    case 0:
                        if (!char.IsLetter(ACC[0])) isValid = false;
                        else if (ACC[0] == 'O') isGrey = true;
                        break;
                    case 1:
                        // A grey 'O' must be followed by 'N' (isHigh). Any other letter may take
                        // 'N' (isMedium) or a digit (isLow).
                        if (!isGrey && ACC[1] != 'N' && !char.IsNumber(ACC[1]) || isGrey && ACC[1] != 'N') isValid = false;
                        else
                        {
                            if (ACC[1] == 'N')
                            {
                                if (isGrey) isHigh = true;
                                else isMedium = true;
                            }
                            else
                            {
                                isLow = true;
                            }
                        }
                        break;
                    case 2:
                    case 5:
                        if (!ACC[i].Equals('.')) isValid = false;
                        break;
                    // Positions 3 and 4 hold index 1 divided by 10. isHigh allows only "00",
                    // isMedium "00" to "02" and isLow "03" to "99", matching the grey bands of the
                    // formatter.
                    case 3:
                        if (!char.IsNumber(ACC[3])) isValid = false;
                        else if (isHigh && ACC[3] != '0' || isMedium && ACC[3] != '0' || isLow && (ACC[3] < '0' || ACC[3] > '9')
                            || !isHigh && !isMedium && !isLow) isValid = false;
                        break;
                    case 4:
                        if (!char.IsNumber(ACC[4])) isValid = false;
                        else if (isHigh && ACC[4] != '0' || isMedium && (ACC[4] < '0' || ACC[4] >= '3')
                            || isLow && (ACC[3] == '0' && (ACC[4] < '3' || ACC[4] > '9') || ACC[3] > '0' && (ACC[4] < '0' || ACC[4] > '9'))
                            || !isHigh && !isMedium && !isLow) isValid = false;
                        break;
                    case 6:
                    case 7:
                        if (!char.IsNumber(ACC[i])) isValid = false;
                        break;
                }

                if (!isValid)
                {
                    break;
                }
            }

            return isValid;
        }

        /// <summary>
        /// Add delimiters ('.') to an external ACC value.
        /// Example: U08170 -> U0.81.70
        /// </summary>
        /// <param name="ACC">External ACC value, without delimiters.</param>
        /// <returns>The same string, with delimiters (if the formatting succeeded).</returns>
        internal static string AddDelimitersToExternalACC(string ACC)
        {
            // Only six characters without any '.' get delimiters; anything else comes back
            // unchanged.
            if (!ACC.Contains("."))
            {
                if (ACC.Length == 6)
                {
                    return string.Format("{0}.{1}.{2}", ACC.Substring(0, 2), ACC.Substring(2, 2), ACC.Substring(4, 2));
                }
            }

            return ACC;
        }

        #region ACC calculations

        /// <summary>
        /// These are constants by hue band, with inclusive upper bounds. Hues above 1685 reuse the
        /// first band's C1 of 5.629 but get their own C2 of -3850.
        /// </summary>
        internal static double ACC_C1(int HCO)
        {
            if (HCO <= 125)
            {
                return 5.629;
            }
            else if (HCO <= 392)
            {
                return -5.5;
            }
            else if (HCO <= 1034)
            {
                return 2.417;
            }
            else if (HCO <= 1685)
            {
                return -7.4;
            }

            return 5.629;
        }

        internal static double ACC_C2(int HCO)
        {
            if (HCO <= 125)
            {
                return 9660;
            }
            else if (HCO <= 392)
            {
                return 11050;
            }
            else if (HCO <= 1034)
            {
                return 7950;
            }
            else if (HCO <= 1685)
            {
                return 18100;
            }

            return -3850;
        }

        /// <summary>
        /// D1 and D2 use their own band limits. Above 2071, D1 equals the first band's value, but
        /// D2 becomes 14.625.
        /// </summary>
        internal static double ACC_D1(int HCO)
        {
            if (HCO <= 216)
            {
                return -0.00385;
            }
            else if (HCO <= 571)
            {
                return -0.0055;
            }
            else if (HCO <= 1553)
            {
                return 0;
            }
            else if (HCO <= 2071)
            {
                return 0.007825;
            }

            return -0.00385;
        }

        internal static double ACC_D2(int HCO)
        {
            if (HCO <= 216)
            {
                return 5.385;
            }
            else if (HCO <= 571)
            {
                return 5.74;
            }
            else if (HCO <= 1553)
            {
                return 2.6;
            }
            else if (HCO <= 2071)
            {
                return -9.55;
            }

            return 14.625;
        }
        #endregion
    }
}
