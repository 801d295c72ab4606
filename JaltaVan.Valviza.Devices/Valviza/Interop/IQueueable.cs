/*
 * Marks an item that reports whether it can be dequeued.
 */
namespace Valviza.Interop
{
    public interface IQueueable
    {
        bool CanDequeue { get; }
    }
}
