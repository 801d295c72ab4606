namespace JaltaVan.Mix2WinNext.Setup.UI.Processing
{
    /// <summary>
    /// A handler of a command line command, in a chain of responsibility.
    /// </summary>
    public interface IHandler
    {
        /// <summary>
        /// Sets the next handler in the chain.
        /// </summary>
        void SetSuccessor(IHandler successor);

        bool Handle(string command, string parameter);
    }
}
