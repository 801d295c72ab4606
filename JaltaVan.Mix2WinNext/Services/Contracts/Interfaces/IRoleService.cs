/*
 * Supplies the list of user roles as main entities.
 */
namespace JaltaVan.Mix2WinNext.Services.Contracts.Interfaces
{
    using System.Collections.Generic;
    using Entities.Main;

    public interface IRoleService
    {
        IList<Role> GetRoles();
    }
}
