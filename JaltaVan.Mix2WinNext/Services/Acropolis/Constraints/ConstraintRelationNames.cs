namespace JaltaVan.Mix2WinNext.Services.Acropolis.Constraints
{
    /// <summary>
    /// Relation operators
    /// </summary>
    public enum ConstraintRelationNames
    {
        /// <summary>
        /// No operator specified
        /// </summary>
        None = 0,

        /// <summary>
        /// Less than operator
        /// </summary>
        LessThan = 1,

        /// <summary>
        /// Less than or equal to operator
        /// </summary>
        LessThanOrEqualTo = 2,

        /// <summary>
        /// Equal to operator
        /// </summary>
        EqualTo = 3,

        /// <summary>
        /// Greater than or equal to operator
        /// </summary>
        MoreThanOrEqualTo = 4,

        /// <summary>
        /// More than operator
        /// </summary>
        MoreThan = 5,

        /// <summary>
        /// Not Equal To operator
        /// </summary>
        NotEqualTo = 6
    }
}
