/*
 * Internal contract computing dE2000 between a sample and limitation ADCS color.
 */
namespace JaltaVan.Valviza.ColorSpaces.Basics.Interfaces
{
    internal interface IADCSBasics
    {
        double GetdE2000FromADCS(ADCS adcsSample, ADCS adcsLimitation);
    }
}
