/*
 * Ensures a customer has an entry for a color-collection color in a given product and base paint.
 * A row is added and saved only when no row with all four IDs exists. Calling it twice with the
 * same IDs leaves a single row, and the second call writes nothing.
 */
using System.Data.Entity;
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Entities.User;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
	public class AddCustomerColorCollectionColorCommandHandler : AsyncCommandHandler<UserDbContext, AddCustomerColorCollectionColorCommand>
	{
		public AddCustomerColorCollectionColorCommandHandler(IContextFactory<UserDbContext> contextFactory)
			: base(contextFactory)
		{ }

		protected override async Task HandleInternalAsync(UserDbContext context, AddCustomerColorCollectionColorCommand command)
		{
			// All four IDs must match; a row that differs in any one of them, such as another base
			// paint, counts as absent and leads to a new row.
			CustomerColorCollectionColor customerColorCollectionColor = await context.CustomerColorCollectionColors
										  .FirstOrDefaultAsync(cc => cc.CustomerId == command.CustomerId
																	 && cc.ColorCollectionColorId == command.ColorCollectionColorId
																	 && cc.ProductId == command.ProductId
																	 && cc.ProductBasepaintId == command.ProductBasePaintId)
										  .ConfigureAwait(false);

			if (customerColorCollectionColor == null)
			{
				customerColorCollectionColor = new CustomerColorCollectionColor
				{
					CustomerId = command.CustomerId,
					ColorCollectionColorId = command.ColorCollectionColorId,
					ProductId = command.ProductId,
					ProductBasepaintId = command.ProductBasePaintId
				};

				context.CustomerColorCollectionColors.Add(customerColorCollectionColor);

				// Because the save happens only inside this branch, an existing match causes no
				// database write at all.
				await context.SaveChangesAsync().ConfigureAwait(false);
			}
		}
	}
}
