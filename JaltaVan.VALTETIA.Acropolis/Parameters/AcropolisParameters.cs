using JaltaVan.VALTETIA.Acropolis.Engine;
using JaltaVan.VALTETIA.Acropolis.Logging;
using JaltaVan.VALTETIA.Interfaces;

namespace JaltaVan.VALTETIA.Acropolis.Parameters
{
    /// <summary>
    /// Provides the representation of the user defined parameters - during depth parameters inspection errors are considered critical and are shown in logs,
    /// ignoring the invalid parameter values.
    /// </summary>
    /// <seealso cref="JaltaVan.VALTETIA.Interfaces.IAcropolisParameters" />
    /// <seealso cref="AcropolisParameters" />
    public class AcropolisParameters : IAcropolisParameters
    {
        /// <summary>
        /// Occurs when [criteria set changed].
        /// </summary>
        internal event CriteriaSetParameterChangedDelegate CriteriaSetChanged;

        /// <summary>
        /// Initializes a new instance of the <see cref="AcropolisParameters" /> class.
        /// </summary>
        internal AcropolisParameters()
        {
            // The constructor creates all five groups, each with the same true argument. Because
            // their setters are private, code outside the class cannot replace them, so callers
            // can rely on every group being present. CurrentAction is not set here and stays null
            // until assigned. CriteriaSetChanged starts with no handlers, so raising it needs a
            // null check.
            General = new GeneralParameters(true);
            Optimizer = new OptimizerParameters(true);
            Calculations = new CalculationParameters(true);
            Database = new DatabaseParameters(true);
            Scales = new ScalesParameters(true);
        }

        #region Parameters

        /// <summary>
        /// Gets or sets a value which indicates the current action to be used in every log-line.
        /// </summary>
        internal string CurrentAction { get; set; }

        /// <summary>
        /// Gets the general set of parameters.
        /// </summary>
        /// <value>
        /// The general parameters.
        /// </value>
        public GeneralParameters General { get; private set; }

        /// <summary>
        /// Gets the optimizer parameters.
        /// </summary>
        /// <value>
        /// The optimizer parameters.
        /// </value>
        public OptimizerParameters Optimizer { get; private set; }

        /// <summary>
        /// Gets the calculation parameters.
        /// </summary>
        /// <value>
        /// The calculation parameters.
        /// </value>
        public CalculationParameters Calculations { get; private set; }

        /// <summary>
        /// Gets the database parameters.
        /// </summary>
        /// <value>
        /// The database parameters.
        /// </value>
        public DatabaseParameters Database { get; private set; }

        /// <summary>
        /// Gets the scale parameters.
        /// </summary>
        /// <value>
        /// The scale parameters.
        /// </value>
        public ScalesParameters Scales { get; private set; }

        #endregion
    }
}
