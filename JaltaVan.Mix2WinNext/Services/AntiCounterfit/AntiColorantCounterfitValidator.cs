/*
 * Checks that an anti-counterfeit code belongs to a given colorant and has not been used before.
 * Blank, badly sized or already recorded codes are rejected. Otherwise ConvertToEan13 reads the
 * code as a base-35 number printed as digits, and ToArray splits those digits. The parity of the
 * final digit pair picks a row set, and each remaining digit is replaced by its place in its row.
 * Three of the results form a colorant id, which may be remapped and must equal the expected id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Services.Contracts.Canisters;
using JaltaVan.Mix2WinNext.Services.Contracts.AntiCounterfit;
using System.Runtime.CompilerServices;

namespace JaltaVan.Mix2WinNext.Services.AntiCounterfit
{
    public class AntiColorantCounterfitValidator : IAntiColorantCounterfitValidator
    {
        /// <summary>
        /// Looks up records of codes already used; any returned record makes the code invalid.
        /// </summary>
        private readonly IQueryHandler<GetUsedAntiCounterfitCodeQuery, IList<UsedAntiCounterfitCode>>
          _getUsedAntiCounterfitCodeQueryHandler;
        /// <summary>
        /// Maps a one-based row position to a digit: positions 1 to 9 give themselves and position
        /// 10 gives 0.
        /// </summary>
        private readonly int[] _positions = new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 0 };
        /// <summary>
        /// Rows used when the two final digits form an even number. Row i is searched for digit i
        /// of the decoded string.
        /// </summary>
        private readonly List<string> _even = new List<string>()
    {
      "0782563194",
      "0468529371",
      "6873104259",
      "4182793650",
      "1350297648",
      "5267903148",
      "0748529631",
      "7903162458",
      "6207381459",
      "1023549867",
      "7025198364"
    };
        /// <summary>
        /// Rows used for an odd final pair, read the same way as the even rows.
        /// </summary>
        private readonly List<string> _odd = new List<string>()
    {
      "7438610259",
      "6257380914",
      "9342705618",
      "5861473029",
      "0986327541",
      "1293765048",
      "5617039284",
      "9364087125",
      "1842750693",
      "3421697850",
      "7128349605"
    };
        /// <summary>
        /// Decoded ids found as keys are replaced by their value before comparison. Other ids are
        /// compared unchanged.
        /// </summary>
        private readonly IDictionary<int, int> _mappedColorants = new Dictionary<int, int>()
    {
      {
        901,
        621
      },
      {
        902,
        622
      },
      {
        904,
        631
      },
      {
        905,
        624
      },
      {
        906,
        625
      },
      {
        907,
        626
      },
      {
        908,
        627
      },
      {
        909,
        628
      },
      {
        910,
        629
      },
      {
        911,
        630
      },
      {
        912,
        826
      }
    };

        public AntiColorantCounterfitValidator(IQueryHandler<GetUsedAntiCounterfitCodeQuery, IList<UsedAntiCounterfitCode>> getUsedAntiCounterfitCodeQueryHandler)
        {
            _getUsedAntiCounterfitCodeQueryHandler = getUsedAntiCounterfitCodeQueryHandler;
        }

        public bool IsValidAntiCounterfitCode(int colorantId, string antiCounterfitCode)
        {
            if (string.IsNullOrWhiteSpace(antiCounterfitCode))
            {
                return false;
            }

            // Only codes of 5 to 10 characters are decoded, which keeps the input within the 13
            // slots of ConvertToEan13.
            if (antiCounterfitCode.Length > 10 || antiCounterfitCode.Length < 5)
            {
                return false;
            }

            // The reuse check runs before decoding, so a recorded code fails even if it would
            // decode to the right colorant.
            var isUsed = _getUsedAntiCounterfitCodeQueryHandler.Handle(new GetUsedAntiCounterfitCodeQuery(antiCounterfitCode)).Any();

            if (isUsed)
            {
                return false;
            }
            // Decodes to a digit string of at least 13 characters and splits it into one int per
            // character.
            var digits = ToArray(ConvertToEan13(antiCounterfitCode));
            var lastDigits = digits.Skip(digits.Length - 2).ToList();
            // Only the last digit decides the parity. For example, final digits 4 and 7 give 47,
            // which is odd, so _odd is used.
            var list = Convert.ToInt32(string.Format("{0}{1}", lastDigits.First(), lastDigits.Last())) % 2 == 0 ? _even : _odd;
            var numbers = new List<long>();
            // Every digit except the final two is looked up in the row with the same index, giving
            // eleven lookups for a 13-digit string.
            for (var index = 0; index < digits.Take(digits.Length - 2).Count(); ++index)
            {
                var number = digits[index];
                // FindIndex gives the zero-based place of the digit in its row, so num runs from 1
                // to 10 and _positions turns 10 into 0. A digit found at place 3 yields 4.
                var num = Array.FindIndex(ToArray(list[index]), a => a == number) + 1;
                var num2 = _positions[num - 1];
                numbers.Add(num2);
            }
            // The sixth, seventh and eighth mapped digits form the colorant id. For example, 0, 4
            // and 7 give "047", which parses as 47.
            var value = numbers.Skip(5).Take(3);

            var stringBuilder = new StringBuilder();
            foreach (var item in value)
                stringBuilder.Append(item);

            var number2 = stringBuilder.ToString();

            // The string is empty only when fewer than six digits were mapped.
            if (string.IsNullOrWhiteSpace(number2))
            {
                return false;
            }

            var colorId = Convert.ToInt32(number2);

            if (_mappedColorants.ContainsKey(colorId))
            {
                colorId = _mappedColorants[colorId];
            }

            return colorantId == colorId;
        }

        public bool AllowedToFill(IRefillCanisterContainer refillCanisterContainer) => IsValidAntiCounterfitCode(refillCanisterContainer.CombinedCanister.CanisterColorant.ColorantId, refillCanisterContainer.AntiCounterfitCode);

        /// <summary>
        /// Reads the code from its last character to its first and turns each character into a
        /// value below 36. The values are then treated as base-35 digits, with the first reversed
        /// character least significant.
        /// </summary>
        private static string ConvertToEan13(string antiCounterfitCode)
        {
            short[] numArray = new short[13];
            string str1 = StringUtils.Reverse(antiCounterfitCode);
            for (int index = 0; index < str1.Length; ++index)
            {
                // Only digits and uppercase letters match a case. Any other character, including
                // lowercase, leaves its slot at 0.
                switch (str1[index])
                {
                    case '0':
                        numArray[index] = 26;
                        continue;
                    case '1':
                        numArray[index] = 17;
                        continue;
                    case '2':
                        numArray[index] = 31;
                        continue;
                    case '3':
                        numArray[index] = 8;
                        continue;
                    case '4':
                        numArray[index] = 10;
                        continue;
                    case '5':
                        numArray[index] = 25;
                        continue;
                    case '6':
                        numArray[index] = 12;
                        continue;
                    case '7':
                        numArray[index] = 6;
                        continue;
                    case '8':
                        numArray[index] = 14;
                        continue;
                    case '9':
                        numArray[index] = 16;
                        continue;
                    case 'A':
                        numArray[index] = 3;
                        continue;
                    case 'B':
                        numArray[index] = 18;
                        continue;
                    case 'C':
                        numArray[index] = 11;
                        continue;
                    case 'D':
                        numArray[index] = 34;
                        continue;
                    case 'E':
                        numArray[index] = 28;
                        continue;
                    case 'F':
                        numArray[index] = 1;
                        continue;
                    case 'G':
                        numArray[index] = 22;
                        continue;
                    case 'H':
                        numArray[index] = 9;
                        continue;
                    case 'I':
                        numArray[index] = 30;
                        continue;
                    case 'J':
                        numArray[index] = 32;
                        continue;
                    case 'K':
                        numArray[index] = 0;
                        continue;
                    case 'L':
                        numArray[index] = 19;
                        continue;
                    case 'M':
                        numArray[index] = 2;
                        continue;
                    case 'N':
                        numArray[index] = 24;
                        continue;
                    case 'O':
                        numArray[index] = 21;
                        continue;
                    case 'P':
                        // P is the only case that breaks out of the switch, so it reaches the
                        // assignment below and gets 35. All other cases continue to the next
                        // character first.
                        break;
                    case 'Q':
                        numArray[index] = 4;
                        continue;
                    case 'R':
                        numArray[index] = 13;
                        continue;
                    case 'S':
                        numArray[index] = 27;
                        continue;
                    case 'T':
                        numArray[index] = 33;
                        continue;
                    case 'U':
                        numArray[index] = 29;
                        continue;
                    case 'V':
                        numArray[index] = 23;
                        continue;
                    case 'W':
                        numArray[index] = 20;
                        continue;
                    case 'X':
                        numArray[index] = 7;
                        continue;
                    case 'Y':
                        numArray[index] = 5;
                        continue;
                    case 'Z':
                        numArray[index] = 15;
                        continue;
                    default:
                        continue;
                }
                numArray[index] = 35;
            }
            double num1 = 0.0;
            // Sums each value times 35 to the power of its index, computed as exp(index * ln 35),
            // over the first twelve slots. For example, slot values 2 and 1 give 2 + 1 * 35 = 37.
            for (int index = 0; index < 12; ++index)
                num1 += (double)numArray[index] * Math.Exp((double)index * Math.Log(35.0));
            // Formats the sum as a whole number padded with leading zeros to at least 13 digits,
            // so short codes still yield 13 digits.
            return num1.ToString("0000000000000");
        }

        /// <summary>
        /// Turns each character into its code minus 48, so '7' becomes 7. The stack reverses the
        /// order and Reverse restores it, keeping the input order.
        /// </summary>
        private static int[] ToArray(string antiCounterfitCode)
        {
            var stack = new Stack<int>();

            foreach (var c in antiCounterfitCode)
            {
                var i = c - 48;
                stack.Push(i);
            }

            return stack.Reverse().ToArray();
        }
    }
}
