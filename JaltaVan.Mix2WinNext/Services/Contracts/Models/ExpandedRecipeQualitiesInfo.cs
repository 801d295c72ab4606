/*
 * Holds Lab and LCh values for illuminants D65, TL84 and A with the 10 degree observer. They are
 * filled either from computed recipe qualities plus separately supplied LCh values, or entirely
 * from a measured sample.
 */
using JaltaVan.VALTETIA.Acropolis.Results;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Models
{
    /// <summary>
    /// Returns all recipe details that are useful when rendering these values, includes L, a, b and LCh values
    /// </summary>
    public class ExpandedRecipeQualitiesInfo
    {
        /// <summary>
        /// Lab comes from qualities while LCh comes from the parameters, so the caller must keep
        /// the two in step. A null qualities throws NullReferenceException.
        /// </summary>
        public ExpandedRecipeQualitiesInfo(RecipeQualitiesInfo qualities, LChInfo lchD6510, LChInfo lchTL8410, LChInfo lchA10)
        {
            LabD6510 = qualities.LabD65_10;
            LabTL8410 = qualities.LabTL84_10;
            LabA10 = qualities.LabA_10;
            LChD6510 = lchD6510;
            LChTL8410 = lchTL8410;
            LChA10 = lchA10;
        }

        /// <summary>
        /// Every value here is taken from the one sample, so Lab and LCh share a single source.
        /// </summary>
        public ExpandedRecipeQualitiesInfo(MeasuredSample measuredColor)
        {
            LabD6510 = measuredColor.LabD65_10;
            LabTL8410 = measuredColor.LabTL84_10;
            LabA10 = measuredColor.LabA_10;
            LChD6510 = measuredColor.LChD65_10;
            LChTL8410 = measuredColor.LChTL84_10;
            LChA10 = measuredColor.LChA_10;
        }

        public LChInfo LChD6510 { get; }
        public LChInfo LChTL8410 { get; }
        public LChInfo LChA10 { get; }
        public LabInfo LabD6510 { get; }
        public LabInfo LabTL8410 { get; }
        public LabInfo LabA10 { get; }
    }
}
