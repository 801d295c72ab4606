/*
 * Pairs a colorant's name and RGB string with its ColorantState.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Acropolis
{
    public class ColorantUsage
    {
        public string Name { get; set; }

        public string Rgb { get; set; }

        public ColorantState State { get; set; }
    }
}
