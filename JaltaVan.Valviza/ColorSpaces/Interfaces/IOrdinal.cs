/*
 * Generic contract exposing a settable array of ordinal values.
 */
namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface IOrdinal<TOrdinalType>
    {
        TOrdinalType[] Ordinals { get; set; }
    }
}
