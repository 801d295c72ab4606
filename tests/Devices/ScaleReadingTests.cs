/*
 * Checks how ScaleReading turns an MT-SICS reply, already split into its space-separated fields,
 * into a status, an availability flag and a weight in the unit asked for. Stable replies in kg,
 * mg, troy ounces or g are converted to grams. Unstable, overloaded or unknown-unit replies must
 * give -1 and a non-empty error message.
 */
using JaltaVan.Valviza.Devices.Interop;
using JaltaVan.Valviza.Devices.Scales;
using Xunit;

namespace Mix2WinNext.Tests.Devices
{
    public class ScaleReadingTests
    {
        /// <summary>An MT-SICS "P" reply, split into its fields, gives the weight in the unit asked for.</summary>
        [Theory]
        [InlineData("P S 1.2345 kg", ConvertToWeightUnits.g, 1234.5)]
        [InlineData("P S 250 mg", ConvertToWeightUnits.g, 0.25)]
        [InlineData("P S 2 ozt", ConvertToWeightUnits.g, 62.20694)]
        [InlineData("P S 2 ozTroy", ConvertToWeightUnits.g, 62.20694)]
        [InlineData("P S 12.5 g", ConvertToWeightUnits.g, 12.5)]
        public void StableReplyIsConverted(string reply, ConvertToWeightUnits unit, double expected)
        {
            // Splitting on spaces gives fields such as "P", "S", "1.2345", "kg"; the second field
            // carries the stability and the last one the unit.
            var reading = new ScaleReading("SICS", reply.Split(' '));
            Assert.True(reading.ScaleReadingAvailable);
            Assert.Equal(ScaleState.Stable, reading.ScaleStatus);
            // The comparison is made to five decimals. For example, 1.2345 kg gives 1234.5 g, 250
            // mg gives 0.25 g, and 2 troy ounces give 62.20694 g.
            Assert.Equal(expected, reading.ScaleValueByUnit(unit), 5);
        }

        /// <summary>Unstable, overloaded and unknown-unit replies give no usable weight.</summary>
        [Theory]
        [InlineData("P I 2.34 g", ScaleState.Unstable, false)]
        [InlineData("P + 0 g", ScaleState.Overload, false)]
        [InlineData("P S 3 tl", ScaleState.Stable, true)]
        public void UnusableReplies(string reply, ScaleState state, bool available)
        {
            var reading = new ScaleReading("SICS", reply.Split(' '));
            Assert.Equal(state, reading.ScaleStatus);
            // The unknown-unit case is still stable and available, yet it gives -1 and an error
            // message, so availability alone does not mean the value can be used.
            Assert.Equal(available, reading.ScaleReadingAvailable);
            Assert.Equal(-1, reading.ScaleValueByUnit(ConvertToWeightUnits.g));
            Assert.NotEqual(string.Empty, reading.ScaleErrorMessage);
        }
    }
}
