/*
 * Only the dispenser id is set by the constructor. The other filters (canister, colorant id and
 * name, brand database and product) start as null, and every property, the dispenser id included,
 * has a public setter.
 */
namespace JaltaVan.Mix2WinNext.Queries.Contracts
{
    using System.Collections.Generic;
    using JaltaVan.Mix2WinNext.Entities.Main;

    /// <summary>
    /// Query to find the canister colorants of a dispenser.
    /// </summary>
    public class FindCanisterColorantsQuery : IQuery<IList<CfgCanisterColorant>>
    {
        public FindCanisterColorantsQuery(int dispenserId)
        {
            this.DispenserId = dispenserId;
        }

        public int DispenserId { get; set; }

        public int? CanisterId { get; set; }

        public int? ColorantId { get; set; }

        public string ColorantName { get; set; }

        public string BrandDatabaseName { get; set; }

        public int? ProductId { get; set; }
    }
}
