/*
 * Asynchronously builds a unique color properties object, and checks a given object with a yes or
 * no answer.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Common.Interfaces;

    public interface IUniqueColorPropertiesFactory
    {
        Task<IUniqueColorProperties> CreateAsync();
        bool ContainsUniqueColorProperties(IUniqueColorProperties uniqueColorProperties);
    }
}
