/*
 * Builds a sequence of dispense colorants from one Delivery, alongside the recipe-based factories.
 */
using System.Collections.Generic;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.User;

namespace JaltaVan.Mix2WinNext.Services.Contracts.Factories
{
    public interface IDeliveryBasedDispenseColorantFactory
    {
        IEnumerable<DispenseColorant> Construct(Delivery delivery);
    }
}
