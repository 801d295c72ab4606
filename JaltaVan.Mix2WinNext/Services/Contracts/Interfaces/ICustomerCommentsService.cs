/*
 * Fetches the comment attached to a color collection color, looked up by its integer id.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Entities.User;

    public interface ICustomerCommentsService
    {
        Task<ColorCollectionColorComment> GetColorCollectionColorCommentAsync(int colorCollectionColorId);
    }
}
