/*
 * Links a dispenser to the tinting systems and canister colorants of a tinting-system combination.
 * The dispenser is loaded with both collections. Each tinting system listed for the combination is
 * added to it. Each colorant row of the combination becomes a canister colorant when the command
 * supplies a canister with the same number, taking that canister's contents, size and minimal
 * level. If no dispenser matches the ID, nothing is changed or saved.
 */
namespace JaltaVan.Mix2WinNext.CommandHandlers
{
	using System.Data.Entity;
	using System.Linq;
	using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
	using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
	using JaltaVan.Mix2WinNext.Entities.Main;
	using JaltaVan.Mix2WinNext.Factories.Contracts;

	public class AddCanisterColorantsAndTintingSystemsToDispenserCommandHandler : CommandHandler<MainDbContext, AddCanisterColorantsAndTintingSystemsToDispenserCommand>
	{
		public AddCanisterColorantsAndTintingSystemsToDispenserCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory)
			: base(mainDbContextFactory)
		{
		}

		protected override void HandleInternal(AddCanisterColorantsAndTintingSystemsToDispenserCommand command, MainDbContext context)
		{
			// Both collections are included so the additions below go into loaded collections;
			// SingleOrDefault throws if more than one dispenser has this ID.
			var dispenser = context.CfgDispensers.Include(d => d.CfgCanisterColorants).Include(d => d.CfgTintingSystems).SingleOrDefault(d => d.DispenserId == command.DispenserID);
			if (dispenser != null)
			{
				// ToList materialises the combination rows before the loop issues further queries
				// on the same context.
				foreach (var tintingSystemTsCombi in context.TintingSystemTsCombi.Where(tsc => tsc.TsCombiId == command.TintingSystemCombi.TSCombiId).ToList())
				{
					var tintingSystem = context.CfgTintingSystems.FirstOrDefault(ts => ts.TintingSystemId == tintingSystemTsCombi.TintingSystemId);
					if (tintingSystem != null)
					{
						dispenser.CfgTintingSystems.Add(tintingSystem);
					}
				}

				foreach (var tsCombiCanisterColorant in context.TsCombiCanisterColorant.Where(o => o.TSCombiId == command.TintingSystemCombi.TSCombiId).ToList())
				{
					// A colorant row whose canister number matches no canister in the command is
					// skipped, so only canisters present on both sides are added.
					var virtualCanister = command.UdcpCanisters.FirstOrDefault(uc => uc.CanisterNumber == tsCombiCanisterColorant.CanisterId);
					if (virtualCanister != null)
					{
						context.CfgCanisterColorants.Add(
							new CfgCanisterColorant
							{
								DispenserId = dispenser.DispenserId,
								CanisterId = tsCombiCanisterColorant.CanisterId,
								ColorantId = tsCombiCanisterColorant.ColorantId,
								ColorantVolume = virtualCanister?.Contents ?? 0,
								MaxCanisterVolume = virtualCanister?.Size ?? 0,
								MinCanisterVolume = virtualCanister?.MinimalLevel ?? 0
							});
					}
				}

				// One save commits the tinting-system links and the new canister colorants
				// together.
				context.SaveChanges();
			}
		}
	}
}
