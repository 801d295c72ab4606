namespace JaltaVan.Mix2WinNext.Common
{
  using System;
  using System.Threading;
  using System.Threading.Tasks;

  /// <summary>
  /// Task extension methods.
  /// </summary>
  public static class TaskExtensions
  {
    /// <summary>
    /// Continues the task on the caller's scheduler (its synchronization context when it has one).
    /// </summary>
    public static Task<TResult> ContinueWithOnScheduler<T, TResult>(this Task<T> task, Func<Task<T>, TResult> continuation)
    {
      // On a thread with a synchronization context (e.g. the UI thread) the continuation is posted
      // back to it; otherwise TaskScheduler.Current runs it.
      var scheduler = SynchronizationContext.Current != null ? TaskScheduler.FromCurrentSynchronizationContext() : TaskScheduler.Current;
      return task.ContinueWith(continuation, scheduler);
    }
  }
}
