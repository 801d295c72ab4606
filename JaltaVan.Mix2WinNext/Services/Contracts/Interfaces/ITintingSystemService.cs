/*
 * Looks up the shot size for one tinting system by its id.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using Entities.Main;

    public interface ITintingSystemService
    {
        Shotsize GetShotSizeForTintingSystem(int tintingsystemdId);
    }
}
