/*
 * Declares a paste entry with ID, name, an amount in both shots and millilitres, a penalty and two
 * per-litre prices; correction bounds and distance are read-only, and Copy returns another
 * IPasteInfo.
 */
namespace JaltaVan.VALTETIA.Interfaces
{
    public interface IPasteInfo
    {
        IPasteInfo Copy();
        int ID { get; set; }
        string Name { get; set; }
        double Amount_Shots { get; set; }
        double Amount_ml { get; set; }
        double CorrectionLowerBound_ml { get; }
        double CorrectionUpperBound_ml { get; }
        double CorrectionDistance_ml { get; }
        double PastePenalty { get; set; }

        double PricePerLiter { get; set; }  
        double QualityPricePerLiter { get; set; }   
    }
}
