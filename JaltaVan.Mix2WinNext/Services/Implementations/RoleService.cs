/*
 * Returns roles by calling the injected handler synchronously; unlike the other services here it
 * depends on a handler typed directly to `IList<Role>` rather than on a shared invoker.
 */
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class RoleService : IRoleService
    {
        private readonly IQueryHandler<IList<Role>> _findRolesQueryHandler;

        public RoleService(IQueryHandler<IList<Role>> findRolesQueryHandler)
        {
            _findRolesQueryHandler = findRolesQueryHandler;
        }

        public IList<Role> GetRoles()
        {
            return _findRolesQueryHandler.Handle();
        }
    }
}
