
/*
 * Declares a set of ICriteria that can be added to, cleared, looked up by name, counted, and
 * narrowed to enabled entries ordered by weight.
 */
namespace JaltaVan.VALTETIA.Interfaces
{
    public interface ICriteriaSet
    {
        System.Collections.Generic.IEnumerable<ICriteria> EnabledCriteriaSortedByWeight { get; }
        ICriteria[] Criteria { get; }
        int EnabledCount { get; }
        void Add(ICriteria criterion);
        void Clear();
        int Count { get; }
        bool Exists(string name);
    }
}
