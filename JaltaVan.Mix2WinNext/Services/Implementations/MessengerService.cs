/*
 * Keeps a list of registrations (recipient, message type and handler) and runs the matching
 * handlers when a message is sent. Synchronous handlers are wrapped as completed tasks, so every
 * send path goes through SendAsync. SendAsync awaits the matching handlers one at a time, in
 * registration order.
 */
namespace JaltaVan.Mix2WinNext.Services.Implementations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using JaltaVan.Mix2WinNext.Common.Interfaces;

    /// <summary>
    /// Delivers messages to the recipients registered for their type.
    /// </summary>
    public class MessengerService : IMessengerService
    {
        private readonly List<Registration> _registrations = new List<Registration>();

        public void Register<TMessage>(object recipient, Action<TMessage> action)
        {
            // The handler is wrapped to return a completed task, so synchronous and asynchronous
            // handlers share one call path.
            this.Add(recipient, typeof(TMessage), m => { action((TMessage)m); return Task.CompletedTask; });
        }

        public void RegisterAsync<TMessage>(object recipient, Func<TMessage, Task> action)
        {
            this.Add(recipient, typeof(TMessage), m => action((TMessage)m));
        }

        public void Unregister(object recipient)
        {
            lock (this._registrations)
            {
                // Removal is by reference, so every registration of that recipient goes, for every
                // message type.
                this._registrations.RemoveAll(r => ReferenceEquals(r.Recipient, recipient));
            }
        }

        public void Send<TMessage>(TMessage message)
        {
            // Blocks the caller until every handler has finished. An exception from a handler is
            // rethrown here.
            this.SendAsync(message).GetAwaiter().GetResult();
        }

        public async Task SendAsync<TMessage>(TMessage message)
        {
            Registration[] registrations;
            lock (this._registrations)
            {
                // Only registrations for exactly TMessage match, not its base types or interfaces.
                // The array copy lets handlers register or unregister while the loop below runs.
                registrations = this._registrations.Where(r => r.MessageType == typeof(TMessage)).ToArray();
            }

            foreach (var registration in registrations)
            {
                // Handlers run one after another, so a handler that throws stops the ones after
                // it.
                await registration.Action(message).ConfigureAwait(false);
            }
        }

        public void BeginSend<TMessage>(TMessage message)
        {
            // The returned task is dropped, so the caller never sees a handler's exception.
            Task.Run(() => this.SendAsync(message));
        }

        private void Add(object recipient, Type messageType, Func<object, Task> action)
        {
            lock (this._registrations)
            {
                this._registrations.Add(new Registration { Recipient = recipient, MessageType = messageType, Action = action });
            }
        }

        private class Registration
        {
            public object Recipient { get; set; }

            public Type MessageType { get; set; }

            public Func<object, Task> Action { get; set; }
        }
    }
}
