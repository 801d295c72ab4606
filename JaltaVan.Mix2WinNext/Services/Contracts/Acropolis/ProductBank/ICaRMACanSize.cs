/*
 * Describes a can size unit with factors to and from liters and kilograms, an optional density,
 * and helpers that convert amounts to liters, shots or another can size. Copy returns the same
 * interface.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.ProductBank
{
    public interface ICaRMACanSize
    {
        UnitType UnitType { get; }

        int ID { get; }

        string DisplayName { get; }

        string MixManSuffix { get; }

        string ContentQualifier { get; }

        double ToLiterFactor { get; }

        double FromLiterFactor { get; }

        double ToKgFactor { get; }

        double FromKgFactor { get; }

        /// <summary>
        /// DensityKgPerL is the only settable member and may be null.
        /// </summary>
        double? DensityKgPerL { get; set; }

        double GetAmountInLiter(double CansizeSpecificAmount);

        double GetLiterAmountInCansize(double LiterAmount);

        double GetAmountInShots(double CansizeSpecificAmount);

        double ConvertAmount(double amount, ICaRMACanSize toCanSize);

        bool IsEqualByDisplayName(string testDisplayName);

        ICaRMACanSize Copy();
    }
}
