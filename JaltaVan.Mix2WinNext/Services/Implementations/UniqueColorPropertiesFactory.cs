/*
 * Creates unique color properties from a guid and password pair fetched through a query, but only
 * when the color number prefix setting is set; otherwise it returns empty properties. Checking
 * whether given properties are unique ones is delegated to the guid password factory.
 */
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Interfaces;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class UniqueColorPropertiesFactory : IUniqueColorPropertiesFactory
    {
        private readonly IQueryHandlerInvoker _queryHandlerInvoker;
        private readonly IGuidPasswordFactory _guidPasswordFactory;
        private readonly ISettingsService _settingsService;

        public UniqueColorPropertiesFactory(
            IQueryHandlerInvoker queryHandlerInvoker,
            IGuidPasswordFactory guidPasswordFactory,
            ISettingsService settingsService)
        {
            _queryHandlerInvoker = queryHandlerInvoker;
            _guidPasswordFactory = guidPasswordFactory;
            _settingsService = settingsService;
        }

        public async Task<IUniqueColorProperties> CreateAsync()
        {
            // A blank prefix setting skips the query entirely and returns properties with an empty
            // color number and an empty comment.
            if (string.IsNullOrWhiteSpace(_settingsService.GetGeneralSettingString(Settings.ColorNumberPrefix)))
            {
                return new UniqueColorProperties();
            }

            var query = new GetGuidPasswordQuery();
            // The query result goes straight into UniqueColorProperties, whose constructor checks
            // it against null with ThrowArgumentNullIfNull.
            var guidPasswordAsync = await _queryHandlerInvoker.InvokeAsync(query).ConfigureAwait(false);

            return new UniqueColorProperties(guidPasswordAsync);
        }

        public bool ContainsUniqueColorProperties(IUniqueColorProperties uniqueColorProperties)
        {
            return _guidPasswordFactory.ContainsUniqueColorProperties(uniqueColorProperties);
        }
    }
}
