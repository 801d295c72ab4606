namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    public interface IUdcpCommandBlock
    {
        /// <summary>
        /// Adds one key; ToString then emits every added key with its parameters.
        /// </summary>
        void AddCommandKey(IUdcpCommandKey commandKey);

        /// <summary>
        /// Returns the content of the CommandBlock in the way the Udcp driver expects it.
        /// This means: "CMDKEY" "param1" "param2" .. "paramN" for every CommandKey in the list.
        /// </summary>
        /// <returns>The content of the CommandBlock as it is expected by the Udcp driver.</returns>
        string ToString();
    }
}
