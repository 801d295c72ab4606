/*
 * Describes a shot size unit with factors to and from shots and kilograms, an optional density,
 * and helpers that turn amounts into shots, liters, kilograms or another shot size. Copy returns
 * the same interface.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Acropolis.ProductBank
{
    public interface ICaRMAShotSize
    {
        UnitType UnitType { get; }

        int ID { get; }

        string DisplayName { get; }

        string MixManName { get; }

        string ContentQualifier { get; }

        double ToShotsFactor { get; }

        double FromShotsFactor { get; }

        double ToKgFactor { get; }

        double FromKgFactor { get; }

        /// <summary>
        /// DensityKgPerL is the only settable member and may be null.
        /// </summary>
        double? DensityKgPerL { get; set; }

        double GetAmountInShots(double ShotSpecificAmount);

        double GetShotAmountInShotsize(double ShotAmount);

        double GetShotAmountFromLiters(double ShotAmountInLiters);

        double GetShotAmountFromKg(double ShotAmountInKg);

        double GetAmountInLiters(double ShotSpecificAmount);

        double GetAmountInKg(double ShotSpecificAmount);

        double ConvertAmount(double amount, ICaRMAShotSize toShotSize);

        bool IsEqualByDisplayName(string testDisplayName);

        ICaRMAShotSize Copy();
    }
}
