using System.Collections.Generic;
using System.Linq;
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Engine.Criteria
{
    /// <summary>
    /// A named set of criteria that together define the disquality of a recipe.
    /// </summary>
    public class CriteriaSet : ICriteriaSet
    {
        private readonly List<ICriteria> _criteria = new List<ICriteria>();

        /// <summary>
        /// The enabled criteria, the heaviest weight first.
        /// </summary>
        public IEnumerable<ICriteria> EnabledCriteriaSortedByWeight
        {
            // Evaluated lazily on each enumeration, so it reflects the current Enabled and Weight
            // values. The descending sort is stable, so equal weights keep insertion order.
            get { return _criteria.Where(c => c.Enabled).OrderByDescending(c => c.Weight); }
        }

        /// <summary>
        /// All criteria of the set.
        /// </summary>
        public ICriteria[] Criteria
        {
            // A new array on each call. Changing it leaves the set alone, but the criteria in it
            // are the same objects.
            get { return _criteria.ToArray(); }
        }

        /// <summary>
        /// Number of enabled criteria.
        /// </summary>
        public int EnabledCount
        {
            get { return _criteria.Count(c => c.Enabled); }
        }

        /// <summary>
        /// Number of criteria.
        /// </summary>
        public int Count
        {
            get { return _criteria.Count; }
        }

        /// <summary>
        /// Adds a criterion to the set.
        /// </summary>
        /// <param name="criterion">The criterion</param>
        public void Add(ICriteria criterion)
        {
            // Null entries and duplicate names are accepted. A null entry makes the Enabled
            // filters above throw NullReferenceException.
            _criteria.Add(criterion);
        }

        /// <summary>
        /// Removes all criteria.
        /// </summary>
        public void Clear()
        {
            _criteria.Clear();
        }

        /// <summary>
        /// Checks whether a criterion with the given name is in the set.
        /// </summary>
        /// <param name="name">Name of the criterion</param>
        /// <returns>True if the set holds a criterion with that name</returns>
        public bool Exists(string name)
        {
            // Exact, case-sensitive comparison. With duplicates it only tells that at least one
            // exists.
            return _criteria.Any(c => c.Name == name);
        }
    }
}
