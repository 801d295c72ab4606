namespace JaltaVan.Mix2WinNext.Common
{
  using System;
  using System.Windows;

  /// <summary>
  /// Runs actions on the UI (dispatcher) thread; without an application they run on the calling thread.
  /// </summary>
  public static class Execute
  {
    /// <summary>
    /// Runs the action on the UI thread and waits for it.
    /// </summary>
    public static void OnUIThread(Action action)
    {
      var dispatcher = Application.Current?.Dispatcher;
      // On the UI thread the action runs inline. Otherwise Invoke blocks until the action ends,
      // and the action's exceptions reach the caller.
      if (dispatcher == null || dispatcher.CheckAccess())
      {
        action();
      }
      else
      {
        dispatcher.Invoke(action);
      }
    }

    /// <summary>
    /// Queues the action on the UI thread without waiting for it.
    /// </summary>
    public static void BeginOnUIThread(Action action)
    {
      var dispatcher = Application.Current?.Dispatcher;
      // There is no CheckAccess here: even on the UI thread the action is queued and runs later.
      // Without an application it runs at once, synchronously.
      if (dispatcher == null)
      {
        action();
      }
      else
      {
        dispatcher.BeginInvoke(action);
      }
    }
  }
}
