namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Threading.Tasks;
    using Common.Interfaces;

    public interface IUniqueColorPropertiesFactory
    {
        Task<IUniqueColorProperties> CreateAsync();
        bool ContainsUniqueColorProperties(IUniqueColorProperties uniqueColorProperties);
    }
}
