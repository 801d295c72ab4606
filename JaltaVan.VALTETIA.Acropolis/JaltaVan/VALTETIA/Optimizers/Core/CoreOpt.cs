#region

using System;
using JaltaVan.VALTETIA.Acropolis.Engine.Mathematics;


#endregion

namespace JaltaVan.VALTETIA.Optimizers.Core
{
    /// <summary>
    ///     Minimizes or maximizes a scalar function of parameters with bounds.
    /// </summary>
    public class CoreOpt
    {
        #region Constants (13)

        private const double MACHINEPRECISION = 2e-16;
        /// <summary>
        /// Scales bound-limited steps so they stop just short of the bound.
        /// </summary>
        private const double ROUNDDOWN = 1 - 2e-15;
        /// <summary>
        /// The number of consecutive small-change iterations allowed before Start stops.
        /// </summary>
        private const double NOPROGRESSITERATIONS = 10;
        private const bool SUCCESS = true;
        private const bool FAILURE = false;
        private const double ALPHA = 0.001; //corresponds alpha in original Optisim code
        /// <summary>
        /// The BFGS update needs a curvature cosine above sqrt(1e-7), about 3.2e-4.
        /// </summary>
        private const double TOLERANCE = 1e-7;
        /// <summary>
        /// A new backtracking step is at least 0.1 of the last one; this is also the shrink factor
        /// after an ArithmeticException.
        /// </summary>
        private const double AUTOSDTHRESHOLD = 0.1;
        #endregion

        #region Fields (72)

        private readonly bool SSQN = false;
        private ICoreValueCalculator _valueCalculator;
        private ICorePartialDerivativesCalculator _partialDerivativeCalculator;
        private double[] _parameterScales; //ParmScale
        private double _parameterScale;

        private double[] _parCurr;
        private double[] _parPrev;
        private double[] _gradCurr;

        private double[] _lower; //low_bound
        private double[] _upper; //hi_bound
        private double[] _lowerEps;
        private double[] _upperEps;
        private bool[] _equality;

        private bool[] _activeConstraints;
        private CoreOptSettings _settings = new CoreOptSettings();

        private CoreOptLogger _logger = new CoreOptLogger();

        private double _currValue;
        private double _prevValue;

        private double[,] _HCurr;
        private double[,] _z;
        /// <summary>
        /// A pool where entry i is an i x i matrix; reduced problems with DoF+1 below 60 reuse it.
        /// </summary>
        private double[][,] _Hessians = new double[60][,];

        private int _degreesOfFreedom;
        private int _nrParameters;

        private CoreOptReturnCodes _returnCode;

        /// <summary>
        /// Set whenever the active set changes; ReducedGradient rebuilds Z only then.
        /// </summary>
        private bool _z_Dirty = true;

        private int _iteration;
        private int _hessianUpdates;

        private double _order1DerivInterval;
        private double _order2DerivInterval;
        private double _order4DerivInterval;

        #endregion

        #region Constructors (1)

        /// <summary>
        ///     Initializes a new instance of the <see cref="CoreOpt" /> class.
        /// </summary>
        public CoreOpt()
        {
            Reset();
        }

        #endregion

        #region Properties (12)

        /// <summary>
        ///     Gets or sets the settings.
        /// </summary>
        public CoreOptSettings Settings
        {
            get { return _settings; }
            // Replacing the settings does not recompute the derivative intervals until the next
            // Start.
            set { _settings = value; }
        }

        /// <summary>
        ///     Gets or sets the minimum function change.
        /// </summary>
        public double MinimumFunctionChange
        {
            // The relative threshold for the per-iteration change in Start.
            get { return _settings.MinimumFunctionChange; }
            set { _settings.MinimumFunctionChange = value; }
        }

        /// <summary>
        ///     Gets or sets the loggger.
        /// </summary>
        /// <value>CoreOptLogger.</value>
        public CoreOptLogger Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        /// <summary>
        ///     Gets or sets the value calculator.
        /// </summary>
        /// <value>
        ///     The value calculator.
        /// </value>
        public ICoreValueCalculator ValueCalculator
        {
            get { return _valueCalculator; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("Calculator", "The ValueCalculator cannot be null");
                }
                _valueCalculator = value;
            }
        }

        /// <summary>
        ///     Gets or sets the partial derivative calculator.
        /// </summary>
        /// <value>
        ///     The partial derivative calculator.
        /// </value>
        public ICorePartialDerivativesCalculator PartialDerivativeCalculator
        {
            get { return _partialDerivativeCalculator; }
            // Null selects finite differences.
            set { _partialDerivativeCalculator = value; }
        }

        /// <summary>
        ///     Gets the nr parameters.
        /// </summary>
        /// <value>
        ///     The nr parameters.
        /// </value>
        public int NrParameters
        {
            get { return _nrParameters; }
        }

        /// <summary>
        /// Gets the current iteration
        /// </summary>
        /// <value>
        /// CurrentIteration
        /// </value>
        public int CurrentIteration
        {
            // Counts inner iterations over all passes of the active-set loop.
            get { return _iteration; }
        }

        /// <summary>
        ///     Get the ReturnCode.
        /// </summary>
        public CoreOptReturnCodes ReturnCode
        {
            get { return _returnCode; }
        }

        /// <summary>
        ///     Gets the residual variance.
        /// </summary>
        /// <value>
        ///     The residual variance.
        /// </value>
        public double ResidualVariance
        {
            get
            {
                // Re-evaluates the function at the current parameters and overwrites _currValue.
                GetValue();
                return _currValue;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Event handler to be raised after each optimization step
        /// </summary>
        public event IterationDoneEventHandler IterationDoneEvent;

        #endregion

        #region Methods (41)

        // Internal Methods (2) 

        /// <summary>
        ///     Starts optimization.
        /// </summary>
        public void Start()
        {
            try
            {
                InitializeData();

                _iteration = 0;
                var noProgressIterations = 0;
                var minimumFound = false;
                var noImprovement = false;
                double[] reducedGradient = null;

                _returnCode = CoreOptReturnCodes.retUndefined;
                ValidateData("starting data");

                if (_logger.Logging)
                {
                    _logger.WriteLineText("<iter>");
                    _logger.AddElement("num", "0");
                    _logger.AddParameters(_parCurr, _lower, _lowerEps, _upper, _upperEps, _activeConstraints);
                    _logger.AddElement("obj", _currValue.ToString("0.00000000E+00"));
                }

                // InitializeData cleared the active set; this puts every entry already at a bound
                // back in before the first gradient.
                ActivateConstraints();
                GetGradient(ConstraintParams.UnconstrainedParms);
                // Forces Z to be rebuilt even when nothing was activated, since Z may still
                // describe the active set of an earlier start.
                _z_Dirty = true;
                // With no DoF the inner loop is skipped and reducedGradient stays null.
                if (_degreesOfFreedom > 0)
                {
                    reducedGradient = ReducedGradient();
                    minimumFound = MinimumFound(reducedGradient);
                    InitializeApproximateInverseHessian();
                }
                var allConstraintsReleased = false;
                while (true)
                {
                    while ((_degreesOfFreedom > 0) && (!minimumFound) && (!noImprovement) &&
                           (_iteration < _settings.MaxIterations))
                    {
                        _iteration++;
                        if (_logger.Logging)
                        {
                            _logger.WriteLineText("</iter>");
                            _logger.WriteLineText("<iter>");
                            _logger.AddElement("num", _iteration.ToString());
                            _logger.AddElement("DoF", _degreesOfFreedom.ToString());
                            _logger.AddParameters(_parCurr, _lower, _lowerEps, _upper, _upperEps,
                                _activeConstraints);
                            _logger.AddMatrix("Hessian", _HCurr, _degreesOfFreedom + 1, _degreesOfFreedom + 1);
                        }

                        double[] searchDirection = null;
                        // The direction is found in reduced coordinates, then mapped by Z back to
                        // all parameters plus the sum slot.
                        var search = SearchDirection(reducedGradient);

                        Matrix.QMatrixDotVector2(_z, search, 0, 1, ref searchDirection);

                        _prevValue = _currValue;
                        _parPrev = new double[_parCurr.Length];
                        _parCurr.CopyTo(_parPrev, 0);

                        var stepsize = LineSearch(searchDirection);
                        // A failed step after BFGS updates gets one retry with H reset to the
                        // scaled identity, which is a steepest-descent step. With no updates H
                        // already is that matrix, so a retry would repeat the same search.
                        if ((stepsize==0) && (_hessianUpdates > 0))
                        {
                            _logger.AddText("Could not reduce the function value; try steepest descent");
                            InitializeApproximateInverseHessian();

                            search = SearchDirection(reducedGradient);

                            // premultiply with parameter Tranformation matrix
                            Matrix.QMatrixDotVector2(_z, search, 0, 1, ref searchDirection);

                            // do another linesearch
                            stepsize = LineSearch(searchDirection);
                        }

                        noImprovement = (stepsize == 0);
                        // This is a relative change; Positive makes it absolute when the value is
                        // 0. Example: 100 to 99.9999 gives 1e-6.
                        if ((Math.Abs(_currValue - _prevValue) / Positive(_currValue)) < _settings.MinimumFunctionChange)
                        {
                            _logger.AddText("Too small change in function value");
                            // Counts consecutive small changes across outer passes and is reset by
                            // any larger change.
                            noProgressIterations++;
                            noImprovement = true;
                        }
                        else
                        {
                            noProgressIterations = 0;
                        }

                        if (_logger.Logging)
                        {
                            _logger.AddElement("stepsize", stepsize.ToString("0.00E+00"));
                            _logger.AddElement("obj", _currValue.ToString("0.00000000E+00"));
                        }

                        // The active set, gradient and H change only after an accepted step.
                        if (stepsize > 0.0)
                        {
                            var releasedConstraint = ActivateConstraints();
                            GetGradient(ConstraintParams.UnconstrainedParms);
                            if (_degreesOfFreedom > 0)
                            {
                                var oldReducedGradient = reducedGradient;
                                reducedGradient = ReducedGradient();
                                minimumFound = MinimumFound(reducedGradient);
                                // A newly activated bound shrinks the reduced space, so the old H
                                // and reduced gradient no longer match in size. H is therefore
                                // reset here instead of updated.
                                if (releasedConstraint)
                                {
                                    InitializeApproximateInverseHessian();
                                }
                                else
                                {
                                    SSQNupdate(stepsize, search, oldReducedGradient, reducedGradient);
                                }
                            }
                        }

                        // Raised after every inner iteration, including those whose step was 0.
                        if (IterationDoneEvent != null)
                        {
                            IterationDoneEvent(this, EventArgs.Empty);
                        }
                    } //of while over meten, zekerheid of er nog DoF zijn voor komt uit ReducedGradient

                    // True means no constraint was released in this pass; it is cleared below if
                    // one is.
                    allConstraintsReleased = true;

                    if (_logger.Logging)
                    {
                        _logger.AddElement("text", "Local problem done:",
                            minimumFound ? " minimum" : string.Empty,
                            noImprovement ? " no improvement" : string.Empty,
                            _degreesOfFreedom <= 0 ? " no DoF" : string.Empty, ".");
                    }

                    // Gradients of the active entries are needed for the Lagrange multipliers.
                    // With finite differences, free entries keep the values from the last step.
                    GetGradient(ConstraintParams.ConstrainedParms);
                    if (ReleaseConstraints())
                    {
                        minimumFound = false;
                        noImprovement = false;

                        allConstraintsReleased = false;
                        // A release re-enables the inner loop and restarts H from the scaled
                        // identity on the larger reduced space.
                        if (_degreesOfFreedom > 0)
                        {
                            _logger.AddText("Constraints dropped: recalc Hessian, Z and reduced gradient.");
                            reducedGradient = ReducedGradient();
                            InitializeApproximateInverseHessian();
                        }
                    }
                    // Another pass runs only if a constraint was released, iterations remain, and
                    // fewer than NOPROGRESSITERATIONS small changes occurred in a row.
                    if (!(_iteration < _settings.MaxIterations && !allConstraintsReleased && noProgressIterations < NOPROGRESSITERATIONS))
                    {
                        break;
                    }
                }

                _logger.WriteLineText("</iter>");

                // The order sets precedence: a found minimum wins over no DoF, no improvement and
                // the iteration limit.
                if (minimumFound)
                    _returnCode = CoreOptReturnCodes.retMinimumFound;
                else if (!(_degreesOfFreedom > 0))
                    _returnCode = CoreOptReturnCodes.retNoDoFLeft;
                else if (noImprovement)
                    _returnCode = CoreOptReturnCodes.retNoImprovement;
                else if (!(_iteration < _settings.MaxIterations))
                    _returnCode = CoreOptReturnCodes.retIterationLimitReached;
                else if (noProgressIterations >= NOPROGRESSITERATIONS)
                    _returnCode = CoreOptReturnCodes.retNoImprovement;
                else
                    _returnCode = CoreOptReturnCodes.retUndefined;
                _logger.AddElement("text", "Normal end of optimization: ", ReturnText());
            }
            catch (Exception ex)
            {
                _logger.AddElement("text", "Error:", ex.Message);
                throw ex;
            }
            finally
            {
                // The logger is stopped on every exit, including exceptions.
                _logger.Stop();
            }
        }

        /// <summary>
        ///     Resets the optimization means: resets all user cofigurable parameters to default values
        /// </summary>
        public void Reset()
        {
            // Only the count is cleared; the arrays and _parameterScale keep their contents until
            // SetNrParameters reallocates them.
            _nrParameters = 0;
            _settings = new CoreOptSettings();
            CalculateDerivativeIntervals();
        }

        /// <summary>
        ///     Sets the nr parameters.
        /// </summary>
        /// <param name="nrParameters">The nr parameters.</param>
        public void SetNrParameters(int nrParameters)
        {
            if (nrParameters < 1) throw (new ArgumentException("NrParameters must be greater than 0."));
            _nrParameters = nrParameters;
            // Every array has n+1 entries: index 0 is the sum of the parameters with its own
            // bounds, and 1..n are the parameters. Public indices are zero-based and shifted by
            // one.
            _parameterScales = new double[_nrParameters + 1];
            _parCurr = new double[_nrParameters + 1];
            _gradCurr = new double[_nrParameters + 1];
            _lower = new double[_nrParameters + 1];
            _upper = new double[_nrParameters + 1];
            _lowerEps = new double[_nrParameters + 1];
            _upperEps = new double[_nrParameters + 1];
            _equality = new bool[_nrParameters + 1];
            _activeConstraints = new bool[_nrParameters + 1];
            for (var i = 0; i <= _nrParameters; i++)
            {
                // +-1e+308 mean unbounded, and other code tests against exactly these values.
                _lower[i] = -1e+308;
                _upper[i] = 1e+308;
                _equality[i] = false;
                // InitializeData overwrites the active flags, and it derives any scale still at 0.
                _activeConstraints[i] = true;
            }
        }

        /// <summary>
        ///     Sets the parameter.
        /// </summary>
        /// <param name="parameterIndex">Index of the parameter.</param>
        /// <param name="parameterValue">The parameter value.</param>
        public void SetParameter(int parameterIndex, double parameterValue)
        {
            if (parameterIndex < 0)
                throw (WrapParameterIndexOutOfRangeException(
                    new IndexOutOfRangeException("ParameterIndex must be greater or equal to 0")));
            try
            {
                _parCurr[parameterIndex + 1] = parameterValue;
            }
            catch (IndexOutOfRangeException ex)
            {
                throw (WrapParameterIndexOutOfRangeException(ex));
            }
        }

        /// <summary>
        ///     Sets the parameter scale.
        /// </summary>
        /// <param name="scaleValue">The scale value.</param>
        public void SetParameterScale(double scaleValue)
        {
            if (scaleValue <= 0)
            {
                throw (new ArgumentOutOfRangeException("scaleValue", scaleValue.ToString(), "Must be > 0"));
            }
            // The overall scale used by the sum tolerance, convergence and slope tests; leaving it
            // at 0 lets InitializeData derive it.
            _parameterScale = scaleValue;
        }

        /// <summary>
        ///     Sets the parameter scale.
        /// </summary>
        /// <param name="parameterIndex">Index of the parameter.</param>
        /// <param name="scaleValue">The scale value.</param>
        public void SetParameterScale(int parameterIndex, double scaleValue)
        {
            if (scaleValue <= 0)
            {
                throw (new ArgumentOutOfRangeException("scaleValue", scaleValue.ToString(), "Must be > 0"));
            }
            try
            {
                // Scales left at 0 are derived in InitializeData.
                _parameterScales[parameterIndex + 1] = scaleValue;
            }
            catch (IndexOutOfRangeException ex)
            {
                throw (WrapParameterIndexOutOfRangeException(ex));
            }
        }

        /// <summary>
        ///     Sets the lower bound.
        /// </summary>
        /// <param name="parameterIndex">Index of the parameter.</param>
        /// <param name="bounderyValue">The bondery value.</param>
        public void SetLowerBound(int parameterIndex, double bounderyValue)
        {
            if (parameterIndex < 0)
                throw (WrapParameterIndexOutOfRangeException(new IndexOutOfRangeException("ParameterIndex must be greater than or equal to 0")));
            try
            {
                _lower[parameterIndex + 1] = bounderyValue;
            }
            catch (IndexOutOfRangeException ex)
            {
                throw (WrapParameterIndexOutOfRangeException(ex));
            }
        }

        /// <summary>
        ///     Sets the upper bound.
        /// </summary>
        /// <param name="parameterIndex">Index of the parameter.</param>
        /// <param name="bounderyValue">The bondery value.</param>
        public void SetUpperBound(int parameterIndex, double bounderyValue)
        {
            if (parameterIndex < 0)
                throw (WrapParameterIndexOutOfRangeException(new IndexOutOfRangeException("ParameterIndex must be greater than or equal to 0")));
            try
            {
                _upper[parameterIndex + 1] = bounderyValue;
            }
            catch (IndexOutOfRangeException ex)
            {
                throw (WrapParameterIndexOutOfRangeException(ex));
            }
        }

        /// <summary>
        ///     Sets the lower sum bound.
        /// </summary>
        /// <param name="bounderySum">The bondery sum.</param>
        public void SetLowerSumBound(double bounderySum)
        {
            try
            {
                // The bound on the sum of all parameters is kept in slot 0.
                _lower[0] = bounderySum;
            }
            catch (IndexOutOfRangeException ex)
            {
                throw (WrapParameterIndexOutOfRangeException(ex));
            }
        }

        /// <summary>
        ///     Sets the upper sum bound.
        /// </summary>
        /// <param name="bounderySum">The bondery sum.</param>
        public void SetUpperSumBound(double bounderySum)
        {
            try
            {
                _upper[0] = bounderySum;
            }
            catch (IndexOutOfRangeException ex)
            {
                throw (WrapParameterIndexOutOfRangeException(ex));
            }
        }

        /// <summary>
        ///     Sets the partial derivative.
        /// </summary>
        /// <param name="parameterIndex">Index of the parameter.</param>
        /// <param name="derivativeValue">The derivative value.</param>
        public void SetPartialDerivative(int parameterIndex, double derivativeValue)
        {
            if (parameterIndex < 0)
                throw (WrapParameterIndexOutOfRangeException(new IndexOutOfRangeException("ParameterIndex must be greater than or equal to 0")));
            try
            {
                _gradCurr[parameterIndex + 1] = derivativeValue;
            }
            catch (IndexOutOfRangeException ex)
            {
                throw (WrapParameterIndexOutOfRangeException(ex));
            }
        }

        /// <summary>
        ///     Sets the partial derivatives.
        /// </summary>
        /// <param name="derivatives">The derivatives values.</param>
        public void SetPartialDerivatives(double[] derivatives)
        {
            try
            {
                for (var i = 0; i < derivatives.Length; i++)
                {
                    _gradCurr[i + 1] = derivatives[i];
                }
            }
            catch (IndexOutOfRangeException ex)
            {
                throw (WrapParameterIndexOutOfRangeException(ex));
            }
        }

        /// <summary>
        ///     Gets the iteration parameter.
        /// </summary>
        /// <param name="parameterIndex">Index of the parameter.</param>
        /// <returns>value of desired Iteration.</returns>
        public double GetIterationParameter(int parameterIndex)
        {
            if (parameterIndex < 0)
                throw (WrapParameterIndexOutOfRangeException(
                    new IndexOutOfRangeException("ParameterIndex must be greater than or equal to  0")));
            try
            {
                return _parCurr[parameterIndex + 1];
            }
            catch (IndexOutOfRangeException ex)
            {
                throw (WrapParameterIndexOutOfRangeException(ex));
            }
        }

        /// <summary>
        ///     Gets all (in <c>InitialParameters</c>) supplied input parameters
        /// </summary>
        /// <returns>All parameters</returns>
        public double[] GetParameters()
        {
            // Returns a new zero-based array without the sum slot; this is what the calculators
            // receive.
            var parameters = new double[_nrParameters];
            for (var i = 0; i < _nrParameters; i++)
            {
                parameters[i] = _parCurr[i + 1];
            }
            return parameters;
        }

        /// <summary>
        /// Debugging purposes only; returns the curent partial derivatives(internal parameter array starting at 1)
        /// </summary>
        /// <returns></returns>
        public double[] GetPartialDerivativesDebugOnly()
        {
            // Runs the full initialization, including a function evaluation, an active-set reset
            // and the automatic scales.
            InitializeData();
            GetGradient(ConstraintParams.AllParms);
            
            // Returns the internal array itself, 1-based with the sum at 0, so later gradient
            // calls change it.
            return _gradCurr;
        }

        /// <summary>
        ///     Returns a <see cref="System.String" /> that represents a return text.
        /// </summary>
        /// <returns>
        ///     A <see cref="System.String" /> that represents the return text.
        /// </returns>
        public string ReturnText()
        {
            return ReturnText(_returnCode);
        }

        /// <summary>
        ///     Returns the return text for return code.
        /// </summary>
        /// <param name="returnCode">The return code.</param>
        /// <returns>A <see cref="System.String" /> that represents the return text for return code.</returns>
        public string ReturnText(CoreOptReturnCodes returnCode)
        {
            switch (returnCode)
            {
                case CoreOptReturnCodes.retInternalError:
                    return "Internal error";
                case CoreOptReturnCodes.retUndefined:
                    return "Nothing";
                case CoreOptReturnCodes.retMinimumFound:
                    return "Minimum found";
                case CoreOptReturnCodes.retNoImprovement:
                    return "No improvement";
                case CoreOptReturnCodes.retIterationLimitReached:
                    return "Iteration limit reached";
                case CoreOptReturnCodes.retNoDoFLeft:
                    return "No degrees of freedom left";
                case CoreOptReturnCodes.retHessianNotPD:
                    return "Hessian not positive definite";
                case CoreOptReturnCodes.retConstraintViolation:
                    return "Constraint violation";
            }

            return "Unknown return code";
        }

        /// <summary>
        ///     Sets the log file path. Setting the logfile path to an empty string disables logging
        /// </summary>
        /// <param name="logFilePath">The log file path.</param>
        public void SetLogFilePath(string logFilePath)
        {
            _logger.LogFilePath = logFilePath;
        }

        // Private Methods (39) 

        private ApplicationException WrapParameterIndexOutOfRangeException(IndexOutOfRangeException ex)
        {
            // Before SetNrParameters the count is 0, so the message points to that instead.
            if (_nrParameters <= 0)
                return new ApplicationException("NrParameters not set.", ex);
            return (new ApplicationException("Invalid parameterIndex.", ex));
        }

        /// <summary>
        ///     Initializes the data.
        /// </summary>
        private void InitializeData()
        {
            // A pool where entry i is an i x i matrix; it is allocated anew on each InitializeData
            // call.
            for (var i = 0; i < _Hessians.Length; i++)
            {
                _Hessians[i] = new double[i, i];
            }

            var sumValueScale = 0.0;

            // for each parameter
            for (var i = 1; i <= _nrParameters; i++)
            {
                // set the parameterscale if not set already
                if (_parameterScales[i] <= 0.0)
                {
                    // The automatic scale is the mean of |value| and any finite bounds, and
                    // Positive turns a zero mean into 1. Example: value 2, lower 0 and upper 10
                    // give (2+0+10)/3 = 4.
                    var value = Math.Abs(_parCurr[i]);
                    var values = 1;
                    if (_lower[i] > -1e+308)
                    {
                        value += Math.Abs(_lower[i]);
                        values++;
                    }
                    if (_upper[i] < 1e+308)
                    {
                        value += Math.Abs(_upper[i]);
                        values++;
                    }
                    _parameterScales[i] = Positive(value / Convert.ToDouble(values));
                }
            }
            // Index 0 carries the sum slot: the total of the scales and the total of the
            // parameters, checked against the sum bounds.
            _parameterScales[0] = Matrix.VectorElementSum2(_parameterScales, 1);
            _parCurr[0] = Matrix.VectorElementSum2(_parCurr, 1);
            
            // set *eps values and check equality constraints
            for (var i = 0; i <= _nrParameters; i++)
            {
                // An entry within ConstraintTolerance*scale of a bound counts as being at that
                // bound. Example: lower 0, tolerance 1e-6 and scale 4 give lowerEps 4e-6. The
                // +-1e+308 defaults stay effectively unbounded.
                _lowerEps[i] = _lower[i] + _settings.ConstraintTolerance * _parameterScales[i];
                _upperEps[i] = _upper[i] - _settings.ConstraintTolerance * _parameterScales[i];
                // Start rebuilds the active set from scratch through ActivateConstraints.
                _activeConstraints[i] = false;
                // A parameter inside both bands is fixed: its gradient is forced to 0 and it is
                // never released.
                _equality[i] = (_parCurr[i] <= _lowerEps[i]) && (_parCurr[i] >= _upperEps[i]);
            }
            
            // sum of squares of the parameters that are not fixed by equality
            for (var i = 1; i <= _nrParameters; i++)
            {
                if (!_equality[i])
                {
                    sumValueScale += _parCurr[i] * _parCurr[i];
                }
            }
            sumValueScale = Math.Sqrt(sumValueScale);
            // Evaluates the starting point, which sets _currValue for Start and for the
            // FunctionScale default.
            GetValue();

            // The derived scale is written into Settings, so later starts with the same settings
            // keep it instead of deriving a new one.
            if (_settings.FunctionScale == 0)
            {
                _settings.FunctionScale = Positive(_currValue);
            }
            
            if (_parameterScale == 0.0)
            {
                // Example: free parameters 3 and 4 with n = 2 give sqrt(9+16)/2 = 2.5. The value
                // stays set for later starts, since Reset does not clear it.
                _parameterScale = Positive(sumValueScale) / Convert.ToDouble(_nrParameters);
            }

            // The active set is empty here, so this is n.
            _degreesOfFreedom = DegreesOfFreedom();

            // Recomputed because FunctionComplexity may have changed in Settings since Reset.
            CalculateDerivativeIntervals();
        }

        /// <summary>
        ///     Gets the gradients.
        /// </summary>
        /// <param name="whichParms">The parms.</param>
        private void GetGradient(ConstraintParams whichParms)
        {
            // An analytic calculator fills every entry regardless of whichParms or equality, and
            // its array must not be longer than n.
            if (_partialDerivativeCalculator != null)
            {
                var gradients = _partialDerivativeCalculator.GetGradient(GetParameters());
                for (var i = 0; i < gradients.Length; i++)
                {
                    _gradCurr[i+1] = gradients[i];
                }
            }
            else
            {
                for (var i = 1; i <= _nrParameters; i++)
                {
                    // Finite differences run only for the requested set. With UnconstrainedParms,
                    // active entries are zeroed so the reduced gradient and slope ignore them;
                    // with ConstrainedParms, free entries keep their last values.
                    if (!_equality[i])
                    {
                        if ((whichParms == ConstraintParams.ConstrainedParms && _activeConstraints[i]) ||
                            (whichParms == ConstraintParams.UnconstrainedParms && !_activeConstraints[i]) ||
                            whichParms == ConstraintParams.AllParms)
                        {
                            GetDerivative(i);
                        }
                        else
                        {
                            if (whichParms == ConstraintParams.UnconstrainedParms)
                                _gradCurr[i] = 0.0;
                        }
                    }
                    else
                    {
                        _gradCurr[i] = 0.0;
                    }
                }
            }
            // Index 0 holds the sum of the partials, following the sum-slot layout.
            _gradCurr[0] = Matrix.VectorElementSum2(_gradCurr, 1);

            _logger.AddVector("Gradient", _gradCurr);
        }

        /// <summary>
        ///     Gets the current value of the supplied calculator
        /// </summary>
        /// <returns></returns>
        private double GetValue()
        {
            // Passes a fresh copy of parameters 1..n; the sum slot is not passed.
            _currValue = _valueCalculator.CalculateValue(GetParameters());
            return _currValue;
        }

        /// <summary>
        ///     Calculates the derivative intervals.
        /// </summary>
        private void CalculateDerivativeIntervals()
        {
            // Higher-order formulas use larger steps. With FunctionComplexity 1 the intervals are
            // about 1.4e-8, 5.8e-6 and 7.2e-4.
            _order1DerivInterval = Math.Pow(_settings.FunctionComplexity * MACHINEPRECISION, 0.5);
            _order2DerivInterval = Math.Pow(_settings.FunctionComplexity * MACHINEPRECISION, 1.0/3.0);
            _order4DerivInterval = Math.Pow(_settings.FunctionComplexity * MACHINEPRECISION, 1.0/5.0);
        }

        /// <summary>
        ///     Calculates the degrees of the freedom.
        /// </summary>
        /// <returns></returns>
        private int DegreesOfFreedom()
        {
            var result = _nrParameters;
            // The sum constraint at index 0 is counted too. Example: n = 3 with the sum and
            // parameter 2 active gives 1.
            for (var i = 0; i <= _nrParameters; i++)
            {
                if (_activeConstraints[i])
                    result--;
            }
            return result;
        }

        /// <summary>
        ///     Returns the absolute value of the supplied parameter, or 1.0 when it is zero
        /// </summary>
        /// <param name="param">The parameter.</param>
        /// <returns></returns>
        private double Positive(double param)
        {
            // Guards divisions, since a zero value scales as 1.
            return (param == 0.0) ? 1.0 : Math.Abs(param);
        }

        /// <summary>
        ///     Gets the numerical derivative with respect to one parameter.The fast,default or precise method will be used
        ///     depending on the setting of
        ///     <code>NumericalDerivativeMethods</code>. In the default method,if the numerical value functions are too flat,the fast
        ///     method will be used.
        /// </summary>
        /// <param name="parIndex">
        ///
        ///  index of the parameter to vary</param>
        private void GetDerivative(int parIndex)
        {
            // save parameter value
            var saveValue = _currValue;
            var saveParam = _parCurr[parIndex];

            // Each method returns false when it cannot step inside the bounds, and the next
            // cheaper method is then tried.
            switch (_settings.NumericalDerivativeMethod)
            {
                case NumericalDerivMethods.Fast:
                    GetDerivative_Fast(parIndex);
                    break;
                case NumericalDerivMethods.Normal:
                    if (!GetDerivative_Normal(parIndex))
                    {
                        GetDerivative_Fast(parIndex);
                    }
                    break;
                case NumericalDerivMethods.Precise:
                    if (!GetDerivative_Precise(parIndex))
                    {
                        if (!GetDerivative_Normal(parIndex))
                        {
                            GetDerivative_Fast(parIndex);
                        }
                    }
                    break;
            }

            // do extra checks for debuggging the optimization process
            if ((saveValue != _currValue) || (_parCurr[parIndex] != saveParam))
            {
                // Every method must restore _currValue and the parameter exactly; any difference
                // throws.
                throw (new ApplicationException("numerical derivative function leaves value of parameter changed"));
            }
        }

        /// <summary>
        ///     Implements the <code>Fast</code> <code>NumericalDerivativeMethods</code>
        ///
        /// Gets the numerical derivative with respect to one parameter, using the fast one-
        /// sided forward difference method given in Dennis & Schnabel and
        /// numerical rules.
        /// </summary>
        /// <param name="parIndex">Index of the par.</param>
        /// <returns>
        ///     <code>true</code>
        /// </returns>
        private bool GetDerivative_Fast(int parIndex)
        {
            var saveFunctionValue = _currValue;
            var saveParameter = _parCurr[parIndex];
            var parametersMoving = false;
            // The step is relative: interval times scale. Example: scale 4 and interval 1.4e-8
            // give about 5.7e-8.
            var forwardStep = ParameterStepsize(_parameterScales[parIndex], _order1DerivInterval);

            // Flips to a backward step near the upper bound. If that also crosses the lower bound,
            // the gradient is 0 and false is returned.
            if ((saveParameter + forwardStep) > _upper[parIndex])
            {
                forwardStep = 0 - forwardStep;
            }
            if ((saveParameter + forwardStep) >= _lower[parIndex])
            {
                _parCurr[parIndex] = saveParameter + forwardStep;
                var deltaFunctionValue = GetValue() - saveFunctionValue;
                // (x+h)-x can round to 0 when h is tiny relative to x; this guard avoids dividing
                // by zero.
                if ((_parCurr[parIndex] - saveParameter) == 0.0)
                {
                    _gradCurr[parIndex] = 0.0;
                    parametersMoving = false;
                }
                else
                {
                    _gradCurr[parIndex] = deltaFunctionValue/(_parCurr[parIndex] - saveParameter);
                    parametersMoving = true;
                }
            }
            else
            {
                _gradCurr[parIndex] = 0.0;
                parametersMoving = false;
            }

            _currValue = saveFunctionValue; //restore originals
            _parCurr[parIndex] = saveParameter;
            return parametersMoving;
        }

        /// <summary>
        ///     Implements the <code>Normal</code> <code>NumericalDerivativeMethods</code>
        ///     Gets the numerical derivative with respect to one parameter, using the 2nd order
        ///     one-sided forward difference method given in Dennis
        ///     & Schnabel and numerical recipes.
        /// </summary>
        /// <param name="whichPar">
        ///
        ///  index of the parameter to vary</param>
        /// <returns>
        ///     <code>true</code>
        /// </returns>
        private bool GetDerivative_Normal(int whichPar)
        {
            var saveFunctionValue = _currValue;
            var saveParameter = _parCurr[whichPar];
            var parametersMoving = false;
            var stepsize = ParameterStepsize(_parameterScales[whichPar], _order2DerivInterval);

            // Uses the central difference (f(x+h)-f(x-h))/2h when both sides fit inside the
            // bounds, and a one-sided second-order formula otherwise.
            if (((saveParameter - stepsize) < _lower[whichPar]) || ((saveParameter + stepsize) > _upper[whichPar]))
            {
                if ((saveParameter + stepsize) > _upper[whichPar])
                {
                    stepsize = 0 - stepsize;
                }
                if ((saveParameter + stepsize) >= _lower[whichPar])
                {
                    // One-sided form: f' = (-3f(x) + 4f(x+h/2) - f(x+h))/h. Here h may be
                    // negative, which gives the backward version.
                    var deltaForwardBackwardValues = 3*saveFunctionValue;
                    _parCurr[whichPar] = saveParameter + 0.5*stepsize;
                    deltaForwardBackwardValues -= 4*GetValue();
                    _parCurr[whichPar] = saveParameter + stepsize;
                    deltaForwardBackwardValues += GetValue();
                    if (stepsize == 0)
                    {
                        _gradCurr[whichPar] = 0.0;
                        parametersMoving = false;
                    }
                    else
                    {
                        _gradCurr[whichPar] = -deltaForwardBackwardValues/stepsize;
                        parametersMoving = true;
                    }
                }
                else
                {
                    _gradCurr[whichPar] = 0.0;
                    parametersMoving = false;
                }
            }
            else
            {
                _parCurr[whichPar] = saveParameter + stepsize;
                var deltaForwardBackwardValues = GetValue();
                _parCurr[whichPar] = saveParameter - stepsize;
                deltaForwardBackwardValues -= GetValue();
                if (stepsize == 0.0)
                {
                    _gradCurr[whichPar] = 0.0;
                    parametersMoving = false;
                }
                else
                {
                    _gradCurr[whichPar] = deltaForwardBackwardValues/(2.0*stepsize);
                    parametersMoving = true;
                }
            }
            
            _currValue = saveFunctionValue;
            _parCurr[whichPar] = saveParameter;
            return parametersMoving;
        }

        /// <summary>
        ///     Implements the <code>Precise</code> <code>NumericalDerivativeMethods</code>
        /// Gets numerical derivative with respect to one parameter, using fourth order
        /// backward/forward difference method given in Dennis and Schnabel
        /// and numerical recipes.
        /// </summary>
        /// <param name="whichPar">
        ///
        ///  index of the parameter to vary</param>
        /// <returns>
        ///     <code>true</code>
        /// </returns>
        private bool GetDerivative_Precise(int whichPar)
        {
            var saveFunctionValue = _currValue;
            var saveParameter = _parCurr[whichPar];
            var parametersMoving = false;
            var stepsize = ParameterStepsize(_parameterScales[whichPar], _order4DerivInterval);

            // Needs both x-h and x+h inside the bounds; otherwise it returns false so that Normal
            // is tried.
            if (((saveParameter - stepsize) >= _lower[whichPar]) && ((saveParameter + stepsize) <= _upper[whichPar]))
            {
                _parCurr[whichPar] = saveParameter + stepsize;
                var deltaForwardBackwardValues = -GetValue();
                _parCurr[whichPar] = saveParameter + 0.5*stepsize;
                deltaForwardBackwardValues += 8*GetValue();
                _parCurr[whichPar] = saveParameter - 0.5*stepsize;
                deltaForwardBackwardValues -= 8*GetValue();
                _parCurr[whichPar] = saveParameter - stepsize;
                deltaForwardBackwardValues += GetValue();

                if (stepsize == 0)
                {
                    _gradCurr[whichPar] = 0.0;
                    parametersMoving = false;
                }
                else
                {
                    // f' = (-f(x+h) + 8f(x+h/2) - 8f(x-h/2) + f(x-h))/(6h), the five-point formula
                    // with spacing h/2.
                    _gradCurr[whichPar] = deltaForwardBackwardValues/(6.0*stepsize);
                    parametersMoving = true;
                }
            }
            else
            {
                _gradCurr[whichPar] = 0.0;
                parametersMoving = false;
            }

            _currValue = saveFunctionValue;
            _parCurr[whichPar] = saveParameter;
            return parametersMoving;
        }

        /// <summary>
        /// Calculate the parameter stepize on the number distance
        /// </summary>
        /// <param name="paramValue">
        /// The param value.</param>
        /// <param name="difference">
        /// The difference.</param>
        /// <returns>
        /// a double representing the parameter stepsize</returns>
        private double ParameterStepsize(double paramValue, double difference)
        {
            // A zero scale makes the step absolute.
            if (paramValue != 0.0)
            {
                return (difference*paramValue);
            }
            return difference;
        }

        /// <summary>
        ///     Validates the supplied data
        /// </summary>
        /// <param name="when"></param>
        private void ValidateData(string when)
        {
            // Set first so that a throw below leaves ReturnCode at retConstraintViolation; it is
            // cleared only when all checks pass.
            _returnCode = CoreOptReturnCodes.retConstraintViolation;

            for (var i = 1; i <= _nrParameters; i++)
            {
                if (_parameterScales[i] <= 0)
                {
                    throw (new ApplicationException("parmScale(" + i + ")=" + _parameterScales[i] + "<=0"));
                }

                // Lower may exceed upper only by ConstraintTolerance*scale, while the parameters
                // themselves must lie inside [lower, upper] with no tolerance.
                if ((_lower[i] - _upper[i]) > (_settings.ConstraintTolerance*_parameterScales[i]))
                {
                    throw (new ApplicationException("upper(" + i + ")-lower(" + i + ")=" + (_lower[i] - _upper[i])));
                }
                if (_parCurr[i] < _lower[i])
                {
                    throw (new ApplicationException("parm(" + i + ")-lower(" + i + ")=" + (_parCurr[i] - _lower[i])));
                }

                if (_parCurr[i] > _upper[i])
                {
                    throw (new ApplicationException("upper(" + i + ")-parm(" + i + ")=" + (_upper[i] - _parCurr[i])));
                }
            }

            var sum = Matrix.VectorElementSum2(_parCurr, 1);

            // The sum bounds take their tolerance from _parameterScale, not from the scale at
            // index 0.
            if (sum < _lower[0] - _settings.ConstraintTolerance*_parameterScale)
            {
                throw (new ApplicationException("parm.sum-lower.sum=" + (sum - _lower[0])));
            }

            if (sum > _upper[0] + _settings.ConstraintTolerance * _parameterScale)
            {
                throw (new ApplicationException("upper.sum-parm.sum=" + (_upper[0] - sum)));
            }

            _returnCode = CoreOptReturnCodes.retUndefined;
        }

        /// <summary>
        ///     Activates constraints.
        /// </summary>
        /// <returns></returns>
        private bool ActivateConstraints()
        {
            var released = false;
            for (var i = 0; i <= _nrParameters; i++)
            {
                // Only adds entries, including the sum at index 0, that lie inside the tolerance
                // band of a bound; it never removes any. A true result means the set grew, and
                // Start then resets H because the reduced space shrank.
                if (!_activeConstraints[i] && ((_parCurr[i] <= _lowerEps[i]) || (_parCurr[i] >= _upperEps[i])))
                {
                    _activeConstraints[i] = true;
                    released = true;
                    _degreesOfFreedom--;
                    _z_Dirty = true;
                    _logger.AddElement("activeset", "+", i.ToString());
                }
            }

            return released;
        }

        /// <summary>
        ///     Gets the Reduced Gradient
        /// </summary>
        /// <returns></returns>
        private double[] ReducedGradient()
        {
            if (_z_Dirty)
                _z = ParameterTransformationMatrix();

            // DoF is re-read from the shape of Z, since Length = (n+1)*(DoF+1). Example: n = 3 and
            // Length 12 give 12/4 - 1 = 2.
            _degreesOfFreedom = (_z.Length / (_nrParameters + 1)) - 1;

            var nElts = _gradCurr.Length;
            var vector = new double[_degreesOfFreedom+1];
            // Computes Z transposed times the gradient over rows 1..n. Row 0, the sum, is skipped,
            // and element 0 of the result stays 0 so the vector remains 1-based.
            for (var k = 1; k <= _degreesOfFreedom; k++)
            {
                var tmp = _z[1, k]*_gradCurr[1];
                var sum = tmp;
                for (var i = 2; i < nElts; i++)
                {
                    var res = _z[i, k]*_gradCurr[i];
                    sum += res;
                }

                vector[k] = sum;
            }

            _logger.AddVector("Reduced gradient", vector);

            return vector;
        }

        /// <summary>
        /// Calculates whether the minimum is found
        /// </summary>
        /// <param name="gradient"></param>
        /// <returns>true if found</returns>
        private bool MinimumFound(double[] gradient)
        {
            // Test convergence : norm of gradient sufficiently small
            var scalingFactor = _settings.FunctionScale/_parameterScale;
            // The threshold scales with FunctionScale/_parameterScale, and every reduced-gradient
            // component must lie within it. Example: Convergence 1e-5, FunctionScale 100 and
            // _parameterScale 2.5 give a limit of 4e-4.
            var boundry = _settings.Convergence*scalingFactor;
            for (var i = 1; i < gradient.Length; i++) 
            {
                if (Math.Abs(gradient[i]) > (boundry)) 
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        ///     Performs a line search
        /// </summary>
        /// <param name="direction"></param>
        /// <returns>The stepsize</returns>
        private double LineSearch(double[] direction)
        {
            const double noIterationFailure = 0.0;
            var lineProgressStepsize = 0.0;

            _logger.WriteText("<LineSearch>");
            try
            {
                _logger.AddVector("Direction", direction);

                var currentvalue = _currValue; // the current value
                var currentparm = new double[_parCurr.Length]; // a vector to remember the current  parameters

                // remember the current parameters as currentparm
                _parCurr.CopyTo(currentparm, 0);

                // the projected decrease in the value, calculated as:
                // d(TRANS) * nabla(f(parameters))
                var slope = Matrix.QVectorDotVector2(_gradCurr, direction, 1);

                _logger.AddElement("slope", slope.ToString("0.000E+00"));
                // slope is g.d over indices 1..n. A non-negative value means the direction is not
                // downhill; this throws and leaves ReturnCode at retHessianNotPD.
                if (slope >= 0.0)
                {
                    _returnCode = CoreOptReturnCodes.retHessianNotPD;
                    throw (new ApplicationException("The Hessian appears not to be positive definite. Possible causes: roundoff errors, or a bug."));
                }

                // Check that progress can be made along direction
                if ((_settings.FunctionScale != 0) &&
                    (-slope < (_settings.MinimumSlope*_parameterScale)/_settings.FunctionScale))
                {
                    // A slope shallower than MinimumSlope*_parameterScale/FunctionScale gives up,
                    // returning 0 and restoring the starting point.
                    _logger.AddText("Slope too shallow, flat function or wrong direction");
                }
                else
                {
                    // determine the minimal and maximal step size along the vector direction
                    // as where minimal step size is the step the has atleast to be taken
                    var minStepsize = GetMinStepsize(direction);

                    //where the maximal step size is the step that can at most be taken to satisfy the bounds of the parameters
                    var maxStepsize = GetMaxStepsize(direction);

                    // minStepsize is the step below which no parameter moves more than
                    // MinimumParameterChange in scaled units. maxStepsize respects
                    // MaximumParameterChange and all bounds.
                    _logger.AddElement("text", "stepsize min/max=", 
                        minStepsize.ToString(" 0.00E+00;0.00E+00; 0.00E+00"), 
                        "/", maxStepsize.ToString(" 0.00E+00;0.00E+00; 0.00E+00"));

                    // setting the step size where when the maximum step size is smaller than the minimum step size
                    // the linesearch is out of use (otherwise no linesearch could be performed)
                    if (minStepsize > maxStepsize)
                    {
                        // This also covers a zero direction, for which GetMinStepsize returns
                        // 1e+308.
                        _logger.AddText("LineSearch has no use (min>max)");
                    }
                    else
                    {
                        // Starts from the full quasi-Newton step of 1, or from the bound-limited
                        // maximum if that is smaller.
                        var stepsize = Math.Min(1.0, maxStepsize);
                        {
                            var valueAtBestStep = _currValue;
                            var iterations = 0;

                            while (true)
                            {
                                iterations++;
                                // new point is current parameter point + stepsize*direction
                                MakeStep(currentparm, direction, stepsize);

                                try
                                {
                                    // calculate the function value at this point
                                    GetValue();
                                    if (_currValue < valueAtBestStep)
                                    {
                                        valueAtBestStep = _currValue;
                                    }
                                    
                                    // point is too close, no improvement at acceptable distance
                                    if (stepsize < minStepsize)
                                    {
                                        // A step under minStepsize ends the search as a failure;
                                        // the point was already evaluated but is discarded.
                                        if (_logger.Logging)
                                        {
                                            _logger.AddElement("text", "No improvement (" , 
                                                currentvalue.ToString(" 0.00E+00;0.00E+00; 0.00E+00"), " -X-> ", 
                                                _currValue.ToString(" 0.00E+00;0.00E+00; 0.00E+00"), ").");
                                            _logger.AddElement("text", "Best reduction=" , 
                                                (_currValue - valueAtBestStep).ToString(" 0.00E+00;0.00E+00; 0.00E+00"));
                                        }

                                        break;
                                    }

                                    // point is leading to a decrease in the function value, accept it
                                    if (_currValue < (currentvalue + ALPHA * stepsize * slope))
                                    {
                                        // Accepted because f fell below f0 + ALPHA*step*slope.
                                        // Example: f0 = 10, slope -2 and step 1 accept any value
                                        // below 9.998.
                                        if (_logger.Logging)
                                        {
                                            _logger.AddElement("text", "Step=" + 
                                                stepsize.ToString(" 0.00E+00;0.00E+00; 0.00E+00") ,
                                                "  f = ",currentvalue.ToString (" 0.00E+00;0.00E+00; 0.00E+00"),
                                                " --> ", _currValue.ToString(" 0.00E+00;0.00E+00; 0.00E+00"), "  (df=",
                                                (_currValue - currentvalue).ToString(" 0.00E+00;0.00E+00; 0.00E+00"), ").");
                                            _logger.WriteText("</LineSearch>");
                                        }
                                        
                                        // Returning here keeps the new point in _parCurr and
                                        // _currValue.
                                        lineProgressStepsize = stepsize;
                                        return lineProgressStepsize;
                                    }
                                    
                                    //point is not acceptable and maximum step size is not hit, try again
                                    // estimatie of the local minimum which the new stepsize will be based on
                                    // an iterative search is first below
                                    var newstepsize = EstimateMinimum(currentvalue, slope, stepsize, _currValue, 0.0,
                                        0.0);

                                    // prevent losing to much step size
                                    newstepsize = Math.Min(newstepsize, 0.5 * stepsize);

                                    // new stepsize is never smaller than AUTOSDTHRESHOLD times the old stepsize
                                    stepsize = Math.Max(newstepsize, AUTOSDTHRESHOLD * stepsize);

                                    // if any exception occurrs try again with a smaller stepsize
                                }
                                catch (ArithmeticException)
                                {
                                    // An ArithmeticException from the calculator shrinks the step
                                    // tenfold instead of aborting. Other exceptions end the search
                                    // and are rethrown.
                                    stepsize *= AUTOSDTHRESHOLD;
                                }

                                // The cap counts trial points, including those that threw.
                                if (iterations >= 50) break;
                            }

                            if (iterations == 50)
                            {
                                if (_logger.Logging)
                                {
                                    _logger.AddElement("Text", "Max. number of iterations (", iterations.ToString(), ") reached .");
                                }
                            }
                        }
                    }
                }

                // failure, no possible progress has be made, so parameters are reset to old parameters and value is back to older value
                _parCurr = currentparm;
                // Every failure path ends here with _parCurr reset to the saved copy. The value
                // must be restored too, because trial evaluations overwrote it. Returning 0 tells
                // Start no step was taken.
                _currValue = currentvalue;
                
                lineProgressStepsize = noIterationFailure;

                _logger.WriteText("</LineSearch>");
                return lineProgressStepsize;
            }
            catch (Exception ex)
            {
                _logger.AddText(ex.Message);
                _logger.WriteText("</LineSearch>");
                throw ex;
            }
        }

        /// <summary>
        /// This method initializes a new Hessian based on the last hessian values
        /// </summary>
        /// <returns>
        /// A multidimensional array with the new hessian inverse
        /// </returns>
        private bool InitializeApproximateInverseHessian()
        {
            const bool progress = true;
            var hasProgressed = false;

            if (_degreesOfFreedom >= 0)
            {
                // Resetting the counter tells Start that another steepest-descent retry would
                // repeat the same step.
                _hessianUpdates = 0;

                // H is (DoF+1) x (DoF+1) with row and column 0 unused. Sizes below 60 take the
                // pooled matrix from _Hessians, so _HCurr and the pool share the same array.
                if (_HCurr == null || _HCurr.Length != ((_degreesOfFreedom + 1) * (_degreesOfFreedom + 1)))
                    _HCurr = (_degreesOfFreedom + 1 < _Hessians.Length)
                        ? _Hessians[_degreesOfFreedom + 1]
                        : new double[_degreesOfFreedom + 1, _degreesOfFreedom + 1];

                for (var i = 1; i <= _degreesOfFreedom; i++)
                {
                    for (var j = 1; j <= _degreesOfFreedom; j++)
                    {
                        if (i == j)
                        {
                            // HessianScale on the diagonal makes the first search direction
                            // -HessianScale times the gradient.
                            _HCurr[i, j] = _settings.HessianScale;
                        }
                        else
                        {
                            _HCurr[i, j] = 0.0;
                        }
                    }
                }
                hasProgressed = progress;
            }
            _logger.AddText("Inverse Hessian re-initialized");
            return hasProgressed;
        }

        /// <summary>
        /// Gets the search direction
        /// </summary>
        /// <param name="gradient">
        /// The gradient</param>
        /// <returns>
        /// the calculated search directions</returns>
        private double[] SearchDirection(double[] gradient)
        {
            double[] searchDirections = null;

            Matrix.QMatrixDotVector2(_HCurr, gradient, 1, 1, ref searchDirections);

            for (var i = 1; i < searchDirections.Length; i++)
            {
                searchDirections[i] = -searchDirections[i];
            }
            // sproduct is g.H.g, which must be positive for the direction to point downhill.
            var sproduct = -Matrix.QVectorDotVector2(gradient, searchDirections, 1);
            var lengthS = Matrix.VectorLengthSquared(searchDirections);

            // check's if the direction is downhill
            if (sproduct <= 0.0)
            {
                // Resets H to HessianScale times the identity and recomputes once, giving steepest
                // descent scaled by HessianScale.
                _logger.AddText("SearchDirection: warning: Hessian not positive definite. Take steepest descent search direction.");
                InitializeApproximateInverseHessian();
                searchDirections = SearchDirection(gradient);
            }
            
            // Something is wrong as no direction is found.
            if (lengthS == 0.0)
            {
                // A zero direction throws ApplicationException, which Start passes on to the
                // caller.
                _logger.AddText("SearchDirection: error: direction=0");
                throw (new ApplicationException("direction=0"));
            }

            _logger.AddVector("Search direction", searchDirections);
            return searchDirections;
        }

        /// <summary>
        ///     Releases the constraint if Lagrange multiplier has the wrong sign.
        /// </summary>
        /// <returns></returns>
        private bool ReleaseConstraints()
        {
            const int nonConstraintIndex = -1;
            var releaseConstraint = false;

            // calculate the Lagrange multipliers
            var gradLagr = LagrangeMultipliers();            
            _logger.AddVector("Lagrange multipliers", gradLagr);

            // determine most negative multiplier for which the parameter is away 
            // from the boundaries
            var multiPos = nonConstraintIndex;
            // Picks the most negative multiplier among active entries that are not fixed by
            // equality, including the sum at index 0. Fixed parameters are never released.
            for (var i = 0; i <= _nrParameters; i++)
            {
                if (_activeConstraints[i] && !_equality[i])
                {
                    if (multiPos < 0 ) { multiPos = i; continue; }
                    if (gradLagr[i] < gradLagr[multiPos]) multiPos = i;
                }
            }
            
            if (multiPos >= 0)
            {
                // At most one constraint is released per call, and only when its multiplier is
                // strictly negative.
                if (gradLagr[multiPos] < 0)
                {
                    _activeConstraints[multiPos] = false;
                    releaseConstraint = true;
                    // DoF and the dirty flag must change together with the active set, because
                    // ReducedGradient rebuilds Z from them.
                    _degreesOfFreedom++;
                    _z_Dirty = true;
                    _logger.AddElement("activeset", "-", multiPos.ToString());
                }
            }

            return releaseConstraint;
        }

        /// <summary>
        ///     Determines the transformation matrix Z from the active constraints.
        /// </summary>
        /// <returns>
        ///     A multidimensional array containing the matrix Z for the parameters.
        /// </returns>
        private double[,] ParameterTransformationMatrix()
        {
            // Z has one row per parameter plus row 0 for the sum, and one column per degree of
            // freedom, with column 0 unused. Each column is a direction that keeps every active
            // bound where it is.
            var z = new double[_nrParameters + 1, _degreesOfFreedom + 1];
            // When the sum constraint is active, colZ starts at 0, so the first free parameter
            // becomes the dependent one. Its row gets -1 in every column, and each other free
            // parameter gets a unit column, so every column leaves the sum unchanged. Example: n =
            // 3 with only the sum active and DoF 2 gives rows 1..3 of (-1,-1), (1,0) and (0,1).
            var colZ = _activeConstraints[0] ? 0 : 1;
            for (var i = 1; i <= _nrParameters; i++)
            {
                if (_activeConstraints[i]) continue;
                if (colZ == 0) for (var j = 1; j <= _degreesOfFreedom; j++) z[i, j] = -1.0;
                else z[i, colZ] = 1.0;
                colZ++;
            }

            // Row 0 is each column's effect on the sum. It is 0 in every column when the sum
            // constraint is active, and 1 otherwise.
            for (var j = 1; j <= _degreesOfFreedom; j++)
            {
                var sumZ = 0.0;
                for (var i = 1; i <= _nrParameters; i++ ) sumZ += z[i, j];
                z[0, j] = sumZ;
            }

            _logger.AddMatrix("Z", z, _nrParameters + 1, _degreesOfFreedom + 1);
            _z_Dirty = false;
            return z;
        }

        /// <summary>
        ///     Gets the min stepsize.
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <returns>The minimal stepsize</returns>
        private double GetMinStepsize(double[] direction)
        {
            double parStep;

            var parMaxStep = 0.0;

            for (var i = 1; i < direction.Length; i++)
            {
                if (_parameterScales[i] != 0.0)
                {
                    parStep = Math.Abs(direction[i])/_parameterScales[i];
                    if (parStep > parMaxStep)
                    {
                        parMaxStep = parStep;
                    }
                }
            }

            // Example: |d| = 0.02 with scale 4 gives 0.005 per unit step, so a
            // MinimumParameterChange of 1e-8 yields a minimum step of 2e-6.
            return (parMaxStep == 0.0) ? 1e+308 : _settings.MinimumParameterChange/parMaxStep;
        }

        /// <summary>
        ///     Gets the maximum stepsize.
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <returns></returns>
        private double GetMaxStepsize(double[] direction)
        {
            // mxsetp = maximum change in parameter;
            var maxStepsize = _settings.MaximumParameterChange;

            // largest value for stepsize = inf; BIGNM;
            var largestValStepsize = 1e+308;

            // calculate largest value of stepsize so that the maximum change in parameter
            // will not be exceeded
            double currentStepsize;
            // maximum change in any component parameter
            for (var i = 1; i <= _nrParameters; i++)
            {
                if (_parameterScales[i] != 0.0) currentStepsize = Math.Abs(direction[i]) / _parameterScales[i];
                else currentStepsize = 1e+308;

                // Caps the step so no parameter moves more than MaximumParameterChange in scaled
                // units. Example: a limit of 1 with |d|/scale of 4 gives 0.25.
                if (largestValStepsize*currentStepsize > maxStepsize)
                {
                    if (currentStepsize == 0.0)
                        largestValStepsize = 1e+308;
                    else
                        largestValStepsize = maxStepsize/currentStepsize;

                    if (_logger.Logging)
                    {
                        _logger.AddElement("text", "Search vector too long, max. steplength reduced to ", largestValStepsize.ToString(" 0.00E+00;0.00E+00; 0.00E+00"));
                    }
                }
            }

            // The step then shrinks to the first bound hit, including the sum bound at index 0;
            // the values +-1e+308 count as no bound.
            var stepUntilBondaries = largestValStepsize;
            for (var i = 0; i <= _nrParameters; i++)
            {
                if (_upper[i] < 1e+308 && direction[i] > 0.0)
                {
                    // Throws only when a parameter lies beyond its bound by more than the
                    // tolerance band, since 2*upper - upperEps = upper +
                    // ConstraintTolerance*scale.
                    if (_parCurr[i] > 2.0*_upper[i] - _upperEps[i])
                        throw(new ApplicationException("parameter(" + i + ") > upper!"));
                    // ROUNDDOWN stops the step a hair short of the bound; MakeStep clamps any
                    // remaining overshoot.
                    stepUntilBondaries = ROUNDDOWN*(_upper[i] - _parCurr[i])/direction[i];
                }
                if (_lower[i] > -1e+308 && direction[i] < 0.0)
                {
                    if (_parCurr[i] < 2.0*_lower[i] - _lowerEps[i])
                        throw (new ApplicationException("parameter(" + i + ") <lower!"));
                    stepUntilBondaries = ROUNDDOWN*(_lower[i] - _parCurr[i])/direction[i];
                }
                if (stepUntilBondaries < largestValStepsize)
                {
                    largestValStepsize = stepUntilBondaries;
                }
            }

            // A parameter slightly past its bound gives a negative distance. Clipping it to 0
            // makes min > max in LineSearch, so no step is tried.
            if (largestValStepsize < 0.0) largestValStepsize = 0.0;

            return largestValStepsize;
        }

        /// <summary>
        /// Make a step in the specified direction and with the stepsize to test the implications
        /// for the parameters
        /// </summary>
        /// <param name="currentparm">All currentparameters</param>
        /// <param name="direction">The new directions</param>
        /// <param name="stepsize">The size of the step</param>
        private void MakeStep(double[] currentparm, double[] direction, double stepsize)
        {
            for (var i = 0; i <= _nrParameters; i++)
            {

                // Steps from the saved start point rather than the last trial, and clamps every
                // entry, the sum slot included, to its bounds.
                _parCurr[i] = currentparm[i] + stepsize*direction[i];

                // make sure the parameters fit within the boundaries (it can be one point or accross the boundary)
                if (_parCurr[i] < _lower[i])
                {
                    _parCurr[i] = _lower[i];
                }

                if (_parCurr[i] > _upper[i])
                {
                    _parCurr[i] = _upper[i];
                }
            }
        }

        /// <summary>
        /// Try to estimate the function minimum using a cubic interpolation from the derivaties 
        /// and function values of its last ans current step
        /// </summary>
        /// <param name="fX0">function value at starting point X0</param>
        /// <param name="dfdx0">derivative of the function at starting point X0</param>
        /// <param name="x1">point X1</param>
        /// <param name="fx1">function value at starting point X1</param>
        /// <param name="x2">point X2 (newest point)</param>
        /// <param name="fx2">function value at starting point X2</param>
        /// <returns>Estimated minimum as a double</returns>
        private double EstimateMinimum(double fX0, double dfdx0, double x1, double fx1, double x2, double fx2)
        {
            double a;
            double b;
            
            //quadratic fit used if
            if (x2 == 0.0 && (x1 != 0.0))
                //calculate the coefficients of f=x0+bx+x^2
            {
                // Fits a quadratic through f0, f'0 and f(x1): f = f0 + f'0*x + a*x^2. Example: f0
                // = 10, f'0 = -2, x1 = 1 and f1 = 9.5 give a = 1.5 and a minimum at 2/3, which
                // LineSearch then caps at 0.5.
                a = (fx1 - fX0 - x1*dfdx0)/(x1*x1);
                b = 0.0;
            }

            //try cubic fit with a minimum between x1 and x2
            else if (x1 > 0.0 && x2 > x1) // calculate the coefficients of f = x0 + bx +cx^2 + dx^3
                // through x1 and x2
            {
                var poly1 = fx1 - fX0 - x1*dfdx0;
                var poly2 = fx2 - fX0 - x2*dfdx0;

                a = ( (-x2*poly1/(x1*x1)) + (x1*poly2/(x2*x2)) ) / (x1 - x2);
                b = ( (poly1/(x1*x1)) - (poly2/(x2*x2)) ) / (x1 - x2);
            }
            else
            {
                // Any other combination of points throws ApplicationException, which LineSearch
                // does not catch.
                throw (new ApplicationException("illegal input"));
            }

            // determine the minimum in either a quadratic or cubic fit
            double xp;
            if (b == 0.0 && a != 0.0)
            {
                // A negative a gives a negative estimate, which the LineSearch clamp lifts to 0.1
                // of the previous step.
                xp = -dfdx0/(2.0*a);
            }
            else
            {
                var determinant = a * a - 3.0 * b * dfdx0;
                // The cubic has no real stationary point here, so half of x1 is used.
                if (determinant < 0.0)
                {
                    xp = 0.5*x1;
                }

                else if (a <= 0.0)
                {
                    // This and the next branch are algebraically equal roots; choosing by the sign
                    // of a avoids subtracting nearly equal numbers.
                    xp = (-a + Math.Sqrt(determinant))/(3.0*b);
                }
                else
                {
                    xp = -dfdx0/(a+Math.Sqrt(determinant));
                }
            }

            return xp;
        }

        /// <summary>
        /// Calculate the Lagrange multipliers at current parameter settings.
        /// </summary>
        /// <returns>Array of Lagrange multipliers.</returns>
        private double[] LagrangeMultipliers()
        {
            var lagrangeMultipliers = new double[_nrParameters + 1];
            var signIUP = new double[_nrParameters + 1];

            double sum;

            // determine the sign of the unkown U \p Lambda in equation 
            // (nabla F = U \p Lambda) and I in constraint d f(active) = I
            for (var i = 0; i <= _nrParameters; i++)
            {
                if (!_activeConstraints[i])
                {
                    signIUP[i] = 0.0;
                    continue;
                }

                // The sign is +1 at a lower bound and -1 at an upper bound, so a negative
                // multiplier means moving the parameter inward would lower the function. An active
                // entry outside both tolerance bands throws, so the active set must only hold
                // entries that sit at a bound.
                if (_parCurr[i] <= _lowerEps[i]) { signIUP[i] = 1.0; }
                else if (_parCurr[i] >= _upperEps[i]) { signIUP[i] = -1.0; }
                else throw(new ApplicationException("ActiveConstraint but not at bound"));
                
            }


            // handle this parameter diffrenrty as its gradient doesn't have to be zero
            if (_activeConstraints[0] && !(_degreesOfFreedom < 0))
            {
                // find the first parameter that is still free for lagrange multiplies
                var j = 1;
                while ((j <= _nrParameters) && (_activeConstraints[j])) j++;

                // determine the acutal lagrange multiplier using equation 7.16 from Dennis and Schnable
                if (j <= _nrParameters  && signIUP[0] != 0.0)  lagrangeMultipliers[0] = _gradCurr[j] / signIUP[0];
                else                    lagrangeMultipliers[0] = 0.0;
            }
            else
            { 
                lagrangeMultipliers[0] = 0.0;
            }

            sum = lagrangeMultipliers[0] * signIUP[0];

            // determine the other multipliers also using equation 7.16 from Dennis and Schnabel
            for (var i = 1; i <= _nrParameters; i++)
            {
                if (_activeConstraints[i] && (signIUP[i] != 0.0))
                {
                    // Each parameter gradient also carries the sum constraint term, which is
                    // removed first. Example: sum at its upper bound (sign -1) with multiplier
                    // 0.3, and a parameter at its lower bound with gradient 0.1, gives (0.1 +
                    // 0.3)/1 = 0.4, so that parameter stays active.
                    lagrangeMultipliers[i] = (_gradCurr[i] - sum) / signIUP[i];
                }
                else
                {
                    lagrangeMultipliers[i] = 0.0;
                }
            }
            return lagrangeMultipliers;
        }

        /// <summary>
        ///     Calculates an improved hessian matrix using the BFGS Formula.
        /// </summary>
        /// <param name="stepsize">The stepsize.</param>
        /// <param name="searchDirection">The search direction.</param>
        /// <param name="previousGradient">The previous gradient.</param>
        /// <param name="currentGradient">The current gradient.</param>
        private void SSQNupdate(double stepsize, double[] searchDirection, double[] previousGradient, double[] currentGradient)
        {
            var nPars = searchDirection.Length;
            var deltaX = new double[nPars];
            var deltaGrad = new double[nPars];
            // Differences are taken in reduced coordinates, with element 0 left at 0. Both
            // gradients must have the same DoF, which Start ensures by resetting H instead
            // whenever a constraint was added.
            for (var i = 1; i < nPars; i++)
            {
                deltaX[i] = stepsize * searchDirection[i];
                deltaGrad[i] = currentGradient[i] - previousGradient[i];
            }

            var phi = 1.0;
            var gam = 1.0;

            if (SSQN && (_hessianUpdates == 0))
            {
                var num = Matrix.QVectorDotVector2(deltaX, deltaGrad, 1);
                double[] vect = null;
                Matrix.QMatrixDotVector2(_HCurr, deltaGrad, 1, 1, ref vect);
                var den = Matrix.QVectorDotVector2(deltaGrad, vect, 1);
                // The self-scaling factor dx.dg / dg.H.dg is clamped to [1e-6, 1e6] below.
                gam = num / den;

                if (gam < 1.0E-6)
                {
                    gam = 1.0E-6;
                }
                else if (gam > 1.0E6)
                {
                    gam = 1.0E6;
                }

                if (_logger.Logging)
                {
                    _logger.AddElement("selfscaling", gam.ToString("0.00E+00"));
                    _logger.AddElement("dxTdg", num.ToString("0.00E+00"));
                    _logger.AddElement("dgTHdg", den.ToString("0.00E+00"));
                }
            }
            SSQNupdateCore(deltaX, deltaGrad, phi, gam);
        }
       
        /// <summary>
        ///     Hessian update
        /// </summary>
        /// <param name="dx">
        ///     =  change in parameter vector.
        /// </param>
        /// <param name="dg">
        ///     =  change in gradient vector.
        /// </param>
        /// <param name="phi">varphi (see SSQN update formula).</param>
        /// <param name="gam">Gamma (see SSQN update formula).</param>
        private void SSQNupdateCore(double[] dx, double[] dg, double phi, double gam)
        {
            var N = dx.Length;

            if (_logger.Logging)
            {
                _logger.WriteText("<SSQNupdate HessianAge=\"" + _hessianUpdates + "\">");
                _logger.AddVector("Parameter difference", dx);
                _logger.AddVector("Gradient difference", dg);
            }

            // calculate dg^T TIMES H
            double [] dgtH = null;
            Matrix.QMatrixDotVector2(_HCurr, dg, 1, 1, ref dgtH);

            // calculate dx^T TIMES dg
            var dxTdg = Matrix.QVectorDotVector2(dx, dg, 1);

            // calculate dg^T TIMES H TIMES dg
            var dgtHdg = Matrix.QVectorDotVector2(dg, dgtH, 1);
            
            // length dx^2
            var dxL2 = Matrix.VectorLengthSquared(dx);
            
            // length dg^2
            var dgL2 = Matrix.VectorLengthSquared(dg);

            // check if the parameter difference and the gradient difference are not too small
            if (dxTdg > (Math.Sqrt(TOLERANCE * dxL2 * dgL2)))
            {
                if (_logger.Logging)
                {
                    _logger.AddText("dxT.dg , dgT.H.dg = " + dxTdg.ToString(" 0.00E+00;0.00E+00; 0.00E+00") + " , " + 
                        dgtHdg.ToString(" 0.00E+00;0.00E+00; 0.00E+00"));
                }

                // Reached only when dx.dg exceeds sqrt(TOLERANCE)*|dx|*|dg|, a cosine above about
                // 3.2e-4. The division is then by a positive number, and the update keeps H
                // positive definite.
                var oneByDxTdg = 1.0/dxTdg;
                double oneByDgtHdg;
                // A zero curvature along H would divide by zero, so 1e+308 is used instead.
                if (dgtHdg != 0.0) oneByDgtHdg = 1.0 / dgtHdg;
                else oneByDgtHdg = 1e+308;

                var v = new double[N];
                // for every T entry
                for (var i = 0; i < N; i++)
                {
                    // v = new vector containing parameter change and gradient change
                    v[i] = (dx[i]*oneByDxTdg) - (dgtH[i]*oneByDgtHdg);
                }
                
                // Counts successful updates; Start retries with steepest descent only when this is
                // above zero.
                _hessianUpdates++;

                // Over the whole hessian matrix
                for (var i = 0; i < N; i++)
                {
                    // Only the upper triangle is computed and then mirrored. H must stay symmetric
                    // because dgtH, computed as H times dg, is used in place of dg transposed
                    // times H.
                    for (var j = i; j < N; j++)
                    {
                        // With phi = 1 and gam = 1 this is the BFGS inverse update. phi = 0 would
                        // give DFP, and gam rescales the old H.
                        _HCurr[i, j] = (_HCurr[i, j] - dgtH[i] * dgtH[j] * oneByDgtHdg + phi * dgtHdg * v[i] * v[j]) * gam + dx[i] * dx[j] * oneByDxTdg;
                        _HCurr[j, i] = _HCurr[i, j];
                    }
                }
            }
            else
            {
                // When AutoSD is set, strongly negative curvature (a cosine below -0.1) resets H
                // to the scaled identity; otherwise H is kept unchanged.
                if (_settings.AutoSD && dxTdg < -0.1 * Math.Sqrt(dxL2 * dgL2))
                {
                    InitializeApproximateInverseHessian();
                }

                if (_logger.Logging)
                {
                    _logger.AddText("dx.dg=" + dxTdg.ToString(" 0.00E+00;0.00E+00; 0.00E+00") + 
                                    " : parameter difference and/or gradient difference too small; Hessian not updated.");
                }
            }
            _logger.WriteText("</SSQNupdate>");
        }

        #endregion

       
    }
}
