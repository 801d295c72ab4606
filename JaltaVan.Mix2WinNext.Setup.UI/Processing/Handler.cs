/*
 * Base of a chain of handlers. Handle runs HandleInternal on this handler if CanHandle accepts the
 * command; otherwise it forwards to the successor set through SetSuccessor. Past the end of the
 * chain the result is false.
 */
using JaltaVan.Mix2WinNext.Common;
using JaltaVan.Mix2WinNext.Common.Diagnostics;

namespace JaltaVan.Mix2WinNext.Setup.UI.Processing
{
    internal abstract class Handler : IHandler
    {
        protected readonly ILogger Logger;
        private IHandler _successor;

        protected abstract bool HandleInternal(string parameter);
        protected abstract bool CanHandle(string command, string parameter);

        protected Handler(ILogger logger)
        {
            Logger = logger;
        }

        public void SetSuccessor(IHandler successor)
        {
            _successor = successor;
        }

        public bool Handle(string command, string parameter)
        {
            // A null or empty command throws before any handler is asked.
            StringUtils.ThrowArgumentNullIfNullOrArgumentIfEmpty(command, nameof(command));

            if (CanHandle(command, parameter))
            {
                return HandleInternal(parameter);
            }

            return _successor != null && _successor.Handle(command, parameter);
        }
    }
}
