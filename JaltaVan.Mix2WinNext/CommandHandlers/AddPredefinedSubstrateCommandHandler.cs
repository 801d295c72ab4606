/*
 * Inserts or updates a predefined substrate together with its reflectance row in the main
 * database, with every change written by one SaveChanges call. A substrate found by id gets its
 * name replaced and its reflectance either created or overwritten; an unknown substrate is added
 * along with a new reflectance.
 */
using System.Data.Entity;
using System.Linq;

using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.MainDb;
using JaltaVan.Mix2WinNext.Entities.Main;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
    public class AddPredefinedSubstrateCommandHandler : CommandHandler<MainDbContext, AddPredefinedSubstrateCommand>
    {
        public AddPredefinedSubstrateCommandHandler(IContextFactory<MainDbContext> mainDbContextFactory) : base(mainDbContextFactory)
        {
        }

        protected override void HandleInternal(AddPredefinedSubstrateCommand command, MainDbContext context)
        {
            // The next free reflectance id is the current maximum plus one, or 1 when the table is
            // empty; for example, ids 1 to 41 give 42.
            int newReflectanceId = 1;
            if (context.Reflectances.Any())
            {
                newReflectanceId = context.Reflectances.Max(r => r.ReflectanceId) + 1;
            }

            var substrate = context.Substrates.FirstOrDefault(s => s.SubstrateId == command.Substrate.SubstrateId);
            if (substrate != null)
            {
                // A substrate without a reflectance gets the new id, and the command's reflectance
                // is inserted under it.
                if (!substrate.ReflectanceId.HasValue)
                {
                    command.Reflectance.ReflectanceId = newReflectanceId;
                    context.Reflectances.Add(command.Reflectance);
                    substrate.ReflectanceId = newReflectanceId;
                }
                else
                {
                    // When a reflectance is already linked, the tracked row is overwritten field
                    // by field instead of inserting the command's object, which only takes over
                    // the existing id.
                    command.Reflectance.ReflectanceId = substrate.ReflectanceId.Value;
                    var fReflectance = context.Reflectances.First(r => r.ReflectanceId == substrate.ReflectanceId);

                    fReflectance.CieL = command.Reflectance.CieL;
                    fReflectance.Ciea = command.Reflectance.Ciea;
                    fReflectance.Cieb = command.Reflectance.Cieb;
                    fReflectance.Rgb = command.Reflectance.Rgb;
                    fReflectance.Data = command.Reflectance.Data;
                }

                substrate.Name = command.Substrate.Name;
            }
            else
            {
                command.Reflectance.ReflectanceId = newReflectanceId;
                context.Reflectances.Add(command.Reflectance);
                command.Substrate.ReflectanceId = newReflectanceId;

                context.Substrates.Add(command.Substrate);
            }

            context.SaveChanges();
        }
    }
}
