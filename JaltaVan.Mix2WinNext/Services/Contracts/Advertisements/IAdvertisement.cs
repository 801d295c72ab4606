/*
 * An advertisement file, flagged as image or video, with a Done call.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Advertisements
{
    public interface IAdvertisement
    {
        string File { get; set; }

        bool IsImage { get; set; }

        bool IsVideo { get; set; }

        void Done();
    }
}
