using JaltaVan.Valviza.Standards;

namespace JaltaVan.Mix2WinNext.Services.OwnColors
{
    public static class ReflectionsExtensions
    {
        /// <summary>
        /// Gets whether the reflections hold measured data.
        /// </summary>
        public static bool AreValid(this Reflections reflections)
        {
            // False on any null along the chain or an empty array.
            return reflections?.ReflectionsData?.Reflections?.Length > 0;
        }
    }
}
