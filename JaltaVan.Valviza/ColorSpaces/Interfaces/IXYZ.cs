/*
 * X, Y, Z tristimulus values plus a read-only LRV.
 */
namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    public interface IXYZ : IColorSpace
    {
        double LRV { get; }
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
    }
}
