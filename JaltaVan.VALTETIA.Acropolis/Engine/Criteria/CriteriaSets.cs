/*
 * Holds four independent criteria sets, each created empty in the constructor so none starts null;
 * any of them can later be replaced through its setter.
 */
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Engine.Criteria
{
    public class CriteriaSets
    {
        public CriteriaSets()
        {
            OptCriteria = new CriteriaSet();
            PreOptCriteria = new CriteriaSet();
            PickAndCalculate = new CriteriaSet();
            PickAndTryColo = new CriteriaSet();
        }

        /// <summary>
        /// A setter may store null, which undoes the constructor's non-null default.
        /// </summary>
        public ICriteriaSet OptCriteria { get; set; }
        public ICriteriaSet PreOptCriteria { get; set; }
        public ICriteriaSet PickAndCalculate { get; set; }
        public ICriteriaSet PickAndTryColo{ get; set; }
    }
}
