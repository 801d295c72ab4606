namespace JaltaVan.Mix2WinNext.Services.Acropolis.Constraints
{
    /// <summary>
    /// This enum defines the three possible results for one or more recipe filter constraints that may be applied against a recipe, 
    /// indicating whether or not the recipe passed the filter 
    /// </summary>
    public enum ConstraintEvaluationResult
    {
        /// <summary>
        /// Indicates that the recipe passed the filter 
        /// </summary>
        Compliant,

        /// <summary>
        /// Indicates that the recipe did not pass the filter 
        /// </summary>
        NotCompliant,

        /// <summary>
        /// Indicates that the filter constraint is not applicable, and so the filter constraint did not influence the match quality 
        /// </summary>
        NotApplicable
    }
}
