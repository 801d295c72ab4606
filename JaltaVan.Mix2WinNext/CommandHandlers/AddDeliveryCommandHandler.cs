/*
 * Adds the delivery object carried by the command to the order-delivery set as it is, with no
 * checks or ID assignment, and returns the save task for the caller to await.
 */
using System.Threading.Tasks;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.DataAccessLayer.UserDb;
using JaltaVan.Mix2WinNext.Factories.Contracts;

namespace JaltaVan.Mix2WinNext.CommandHandlers
{
	public class AddDeliveryCommandHandler : AsyncCommandHandler<UserDbContext, AddOrderDeliveryCommand>
	{
		public AddDeliveryCommandHandler(IContextFactory<UserDbContext> userDbContextFactory)
			: base(userDbContextFactory)
		{
		}

		protected override Task HandleInternalAsync(UserDbContext context, AddOrderDeliveryCommand command)
		{
			context.OrderDeliveryCustomers.Add(command.OrderDelivery);

			return context.SaveChangesAsync();
		}
	}
}
