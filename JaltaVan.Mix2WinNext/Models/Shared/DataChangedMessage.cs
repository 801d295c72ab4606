/*
 * Wraps one changed reference-type value as a message; the value can be set only by the
 * constructor and read afterwards.
 */
namespace JaltaVan.Mix2WinNext.Models.Shared
{
    public class DataChangedMessage<TData>
        where TData : class
    {
        public DataChangedMessage(TData value)
        {
            Value = value;
        }

        public TData Value { get; }
    }
}
