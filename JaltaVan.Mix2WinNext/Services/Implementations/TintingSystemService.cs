/*
 * Looks up the shot size of a tinting system through a query handler and fails loudly when none is
 * found, so callers never receive a null shot size.
 */
using System;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class TintingSystemService : ITintingSystemService
    {
        private readonly IQueryHandler<FindShotsizeQuery, Shotsize> _findTintingSystemShotsizeQueryHandler;

        public TintingSystemService(IQueryHandler<FindShotsizeQuery, Shotsize> findTintingSystemShotsizeQueryHandler)
        {
            _findTintingSystemShotsizeQueryHandler = findTintingSystemShotsizeQueryHandler;
        }

        public Shotsize GetShotSizeForTintingSystem(int tintingSystemId)
        {
            Shotsize shotsize = _findTintingSystemShotsizeQueryHandler.Handle(new FindShotsizeQuery(tintingSystemId));

            // A missing shot size is an error, not a default, because colorant quantities are
            // computed by multiplying with it.
            if (shotsize == null)
            {
                throw new InvalidOperationException(
                    $"Unable to determine a shotsize for TintingSystem with Id {tintingSystemId}, a TintingSystem is always expected to have a ShotSize."
                );
            }

            return shotsize;
        }
    }
}
