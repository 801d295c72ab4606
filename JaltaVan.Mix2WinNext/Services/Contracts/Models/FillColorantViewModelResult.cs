/*
 * Mutable result that pairs an add flag with an integer volume, both set in the constructor.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Models
{
    public class FillColorantViewModelResult
    {
        public FillColorantViewModelResult(bool add, int volume)
        {
            Add = add;
            Volume = volume;
        }

        public bool Add { get; set; }

        public int Volume { get; set; }
    }
}
