/*
 * Sets the current application version by building a parameterless SetApplicationVersionCommand
 * and passing it to the injected handler. The handler does all of the work, so each call to
 * SetCurrentApplicationVersion only builds a new command and delegates it.
 */
using JaltaVan.Mix2WinNext.Commands.Contracts;
using JaltaVan.Mix2WinNext.Commands.Contracts.Commands;
using JaltaVan.Mix2WinNext.Services.Contracts.Interfaces;

namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    public class ApplicationVersionService : IApplicationVersionService
    {
        private readonly ICommandHandler<SetApplicationVersionCommand> _setCurrentVersionCommandHandler;

        public ApplicationVersionService(ICommandHandler<SetApplicationVersionCommand> setCurrentVersionCommandHandler)
        {
            _setCurrentVersionCommandHandler = setCurrentVersionCommandHandler;
        }

        public void SetCurrentApplicationVersion()
        {
            SetApplicationVersionCommand command = new SetApplicationVersionCommand();
            _setCurrentVersionCommandHandler.Handle(command);
        }
    }
}
