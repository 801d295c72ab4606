/*
 * Declares a read-only message made of a numeric ID and description.
 */
namespace JaltaVan.VALTETIA.Interfaces
{
    public interface IMessageInfo
    {
        int ID { get; }
        string Description { get; }
    }
}
