/*
 * Queue contract for items that expose a dequeue flag, with two enqueue priorities and a 64-bit
 * count.
 */
using System.Collections.Generic;

namespace Valviza.Interop
{
    public enum Priority
    {
        Normal,
        High
    }

    public interface IQueueService<T> where T : IQueueable
    {
        void Enqueue(T item);
        void Enqueue(T item, Priority priority);
        T Dequeue();
        IList<T> Queue();
        bool Remove(T item);
        void Clear();
        long Count { get; }
    }
}
