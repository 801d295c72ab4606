namespace JaltaVan.Mix2WinNext.Common.Interfaces
{
  using System;
  using System.Threading.Tasks;

  /// <summary>
  /// Sends messages between loosely coupled parts of the application.
  /// </summary>
  public interface IMessengerService
  {
    /// <summary>
    /// The recipient object is the key that Unregister uses to remove its handlers.
    /// </summary>
    void Register<TMessage>(object recipient, Action<TMessage> action);

    void RegisterAsync<TMessage>(object recipient, Func<TMessage, Task> action);

    void Unregister(object recipient);

    void Send<TMessage>(TMessage message);

    Task SendAsync<TMessage>(TMessage message);

    /// <summary>
    /// Send, SendAsync and BeginSend all deliver to the handlers registered for TMessage.
    /// </summary>
    void BeginSend<TMessage>(TMessage message);
  }
}
