namespace JaltaVan.Mix2WinNext.Services.Contracts.Udcp
{
    using System;
    using EventArgs;

    public interface IUdcpCommandService : IDisposable
    {
        /// <summary>
        /// Disposable, so whoever owns an instance must dispose it.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Indicates if the DispenserDriver is busy.
        /// </summary>
        bool Busy { get; }

        /// <summary>
        /// Indicates the last result received from the DispenserDriver.
        /// </summary>
        IUdcpResult LastUdcpResultReceived { get; }

        /// <summary>
        /// Indicates the last message received from the DispenserDriver.
        /// </summary>
        IUdcpMessage LastUdcpMessageReceived { get; }
        
        /// <summary>
        /// Notification when the DispenserDriver status has been changed.
        /// </summary>
        event EventHandler<UdcpBusyChangedEventArgs> BusyChanged;

        /// <summary>
        /// Notification that a message has been received from the DispenserDriver.
        /// </summary>
        event EventHandler<UdcpMessageReceivedEventArgs> UdcpMessageReceived;

        /// <summary>
        /// Notification that a result has been received from the DispenserDriver.
        /// </summary>
        event EventHandler<UdcpResultReceivedEventArgs> UdcpResultReceived;

        /// <summary>
        /// Duplicate command prevention
        /// </summary>
        void SignalBusy();

        /// <summary>
        /// Send a (UDCP) command to a DispenserDriver.
        /// </summary>
        /// <param name="command">The (UDCP) command to be sent</param>
        void SendCommand(string command);

        /// <summary>
        /// Sends a (UDCP) reply-message to a DispenserDriver.
        /// </summary>
        /// <param name="reply">The (UDCP) reply-message.</param>
        void SendReply(IUdcpReply reply);

        /// <summary>
        /// Takes no arguments, unlike SendCommand and SendReply.
        /// </summary>
        void SignalAbort();

        /// <summary>
        /// Takes no folder, so the implementation decides which command files are removed.
        /// </summary>
        void CleanUpCommandFiles();
    }
}
