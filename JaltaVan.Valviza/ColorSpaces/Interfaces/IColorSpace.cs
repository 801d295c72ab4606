namespace JaltaVan.Valviza.ColorSpaces.Interfaces
{
    /// <summary>
    /// Marks a value of one colour space (the input of a <see cref="Color"/>).
    /// </summary>
    public interface IColorSpace
    {
    }
}
