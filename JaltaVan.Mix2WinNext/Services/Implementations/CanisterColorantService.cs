/*
 * Reads and updates the mapping between dispenser canisters and colorants, always scoped to the
 * current dispenser id, which is fetched from the dispenser query handler and cached. Lookups
 * build a FindCanisterColorantsQuery with that id plus optional colorant or canister filters, and
 * updates wrap the entities and id in command objects. Two derived views build on the full list:
 * which requested colorants have no canister, and every canister colorant labelled available or
 * unavailable against a caller-filtered query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Entities.Dispense;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Queries.Contracts;
using JaltaVan.Mix2WinNext.Services.Contracts.Acropolis;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class CanisterColorantService : ICanisterColorantService
    {
        private readonly IQueryHandler<CfgDispenser> _getDispenserQueryHandler;
        private readonly IQueryHandler<FindCanisterColorantsQuery, IList<CfgCanisterColorant>> _findCanisterColorantsQueryHandler;
        private readonly ICommandHandler<UpdateCanisterColorantMappingCommand> _updateCanisterColorantMappingCommandHandler;
        private readonly ICommandHandler<UpdateCanisterColorantCommand> _updateCanisterColorantCommandHandler;

        /// <summary>
        /// Zero means not yet loaded, so a dispenser whose real id is 0 is looked up again on every
        /// access.
        /// </summary>
        private int _dispenserId;
        private int DispenserId
        {
            get
            {
                if (_dispenserId == 0)
                {
                    _dispenserId = _getDispenserQueryHandler.Handle().DispenserId;
                }
                return _dispenserId;
            }
        }

        public CanisterColorantService(
            IQueryHandler<CfgDispenser> getDispenserQueryHandler,
            IQueryHandler<FindCanisterColorantsQuery, IList<CfgCanisterColorant>> findCanisterColorantsQueryHandler,
            ICommandHandler<UpdateCanisterColorantMappingCommand> updateCanisterColorantMappingCommandHandler, 
            ICommandHandler<UpdateCanisterColorantCommand> updateCanisterColorantCommandHandler)
        {
            _getDispenserQueryHandler = getDispenserQueryHandler;
            _findCanisterColorantsQueryHandler = findCanisterColorantsQueryHandler;
            _updateCanisterColorantMappingCommandHandler = updateCanisterColorantMappingCommandHandler;
            _updateCanisterColorantCommandHandler = updateCanisterColorantCommandHandler;
        }

        public IList<CfgCanisterColorant> GetCanisterColorants()
        {
            var query = new FindCanisterColorantsQuery(DispenserId);
            return _findCanisterColorantsQueryHandler.Handle(query);
        }

        public IList<CfgCanisterColorant> GetCanisterColorantsByColorantId(int colorantId)
        {
            var query = new FindCanisterColorantsQuery(DispenserId)
            {
                ColorantId = colorantId
            };

            return _findCanisterColorantsQueryHandler.Handle(query);
        }

        public CfgCanisterColorant GetCanisterColorantByCanisterId(int canisterId)
        {
            var query = new FindCanisterColorantsQuery(DispenserId)
            {
                CanisterId = canisterId
            };

            // SingleOrDefault returns null for an unmapped canister and throws if the handler
            // returns several rows for one canister id.
            return _findCanisterColorantsQueryHandler.Handle(query).SingleOrDefault();
        }

        public void UpdateCanisterColorant(CfgCanisterColorant canisterColorant)
        {
            var command = new UpdateCanisterColorantCommand(canisterColorant, DispenserId);
            _updateCanisterColorantCommandHandler.Handle(command);
        }

        public void AddOrUpdateCanisterColorantMapping(IList<CfgCanisterColorant> canisterColorants)
        {
            // The null check runs before the command is built, so a null list fails without
            // triggering the dispenser lookup.
            if (canisterColorants == null)
            {
                throw new ArgumentNullException(nameof(canisterColorants));
            }

            var command = new UpdateCanisterColorantMappingCommand(canisterColorants, DispenserId);
            _updateCanisterColorantMappingCommandHandler.Handle(command);
        }

        public IList<DispenseColorant> GetMissingColorants(IEnumerable<DispenseColorant> colorants)
        {
            var availableColorants = GetCanisterColorants();

            // Skips colorants flagged DoNotDispense and keeps those whose ColorantId matches no
            // canister. With canisters holding colorants 1 and 2 and a request for 1, 3 and a
            // do-not-dispense 4, only 3 is returned. An empty canister list makes every
            // dispensable colorant missing.
            return colorants
                .Where(dec => !dec.DoNotDispense)
                .Where(dec => availableColorants.All(c => dec.ColorantId != c.ColorantId))
                .ToList();
        }

        public IList<ColorantUsage> FindCanisterColorants(FindCanisterColorantsQuery findCanisterColorantsQuery)
        {
            var allColorants = GetCanisterColorants();
            // The caller's filters decide which colorants count as available, while allColorants
            // supplies the full unfiltered set that is reported.
            var availableColorants = GetCanisterColorants(findCanisterColorantsQuery);
            var colorantsResult = allColorants.Select(ac => new ColorantUsage
            {
                Name = ac.CfgColorant.ColorantName,
                Rgb = ac.CfgColorant.Rgb,
                State = availableColorants.Any(avc => avc.ColorantId.Equals(ac.ColorantId)) ? ColorantState.Available : ColorantState.Unavailable
            }).ToList();

            // IndexOf gives 0 for Unavailable and -1 for any other state. The stable ascending
            // sort therefore lists available colorants first, then unavailable ones, each group in
            // its original order.
            var unpreferredStates = new List<ColorantState> { ColorantState.Unavailable };

            return colorantsResult.OrderBy(au => unpreferredStates.IndexOf(au.State)).ToList();
        }

        private IList<CfgCanisterColorant> GetCanisterColorants(FindCanisterColorantsQuery canisterColorantsQuery)
        {
            // Overwrites DispenserId on the query object the caller passed in, so that object
            // keeps this dispenser id afterwards.
            canisterColorantsQuery.DispenserId = DispenserId;

            return _findCanisterColorantsQueryHandler.Handle(canisterColorantsQuery);
        }
    }
}
