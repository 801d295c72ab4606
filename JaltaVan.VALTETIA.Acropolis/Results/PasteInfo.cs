namespace JaltaVan.VALTETIA.Acropolis.Results
{
    /// <summary>
    /// Amounts are stored only in shots. Every millilitre value is derived at 0.616125 ml per shot.
    /// </summary>
    internal class PasteInfo : JaltaVan.VALTETIA.Interfaces.IPasteInfo
    {
        #region fields

        /// <summary>
        /// The paste bandwidth correction polynomial.
        /// </summary>
        internal static double Bandwidth_c1 = 1.0;

        /// <summary>
        /// The paste bandwidth correction polynomial.
        /// </summary>
        internal static double Bandwidth_c2 = 0.2;
        /// <summary>
        /// The bandwidth coefficients above are static, so changing them shifts the correction
        /// bounds of every paste at once.
        /// </summary>
        private int _ID;
        private string _name;
        private double _amount_Shots;
        private double _pastePenalty;
        private double _pricePerLiter;
        private double _QualityPricePerLiter;

        #endregion fields
        /// <summary>
        /// Initializes a new instance of the <see cref="PasteInfo"/> class.
        /// </summary>
        public PasteInfo(int id, double shots, double pricePerLiter, double QPricePerLiter)
        {
            _ID = id;
            // This constructor sets the name to "XXX" and leaves the paste penalty at its default
            // of 0.
            _name = "XXX";
            _amount_Shots = shots;
            _pricePerLiter = pricePerLiter;
            _QualityPricePerLiter = QPricePerLiter;
        }

        public PasteInfo(int id, string name, double shots, double pricePerLiter, double QPricePerLiter, double pastePenalty)
        {
            this._ID = id;
            this._name = name;
            this._amount_Shots = shots;
            this._pricePerLiter = pricePerLiter;
            this._pastePenalty = pastePenalty;
            this._QualityPricePerLiter = QPricePerLiter;
        }

        /// <summary>
        /// Creates a copy of the Paste.
        /// </summary>
        /// <returns>The Paste copy.</returns>
        public JaltaVan.VALTETIA.Interfaces.IPasteInfo Copy()
        {
            // All six stored values are carried over, so the copy also keeps the penalty.
            return new PasteInfo(this.ID, this.Name, this.Amount_Shots, this.PricePerLiter, this.QualityPricePerLiter, this.PastePenalty);
        }
        #region IPasteInfo Members

        /// <summary>
        /// Paste ID.
        /// </summary>
        /// <value>
        /// The ID.
        /// </value>
        public int ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        /// <summary>
        /// Paste name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// The amount of shots of paste.
        /// </summary>
        /// <value>
        /// The amount of shots.
        /// </value>
        public double Amount_Shots
        {
            get { return _amount_Shots; }
            set { _amount_Shots = value; }
        }

        /// <summary>
        /// The amount of millilitres of paste.
        /// </summary>
        /// <value>
        /// The amount of milliliters.
        /// </value>
        public double Amount_ml
        {
            // Example: 10 shots read as 6.16125 ml. Setting 6.16125 ml stores 10 shots.
            get { return _amount_Shots * 0.616125; }
            set { _amount_Shots = value / 0.616125; }
        }

        /// <summary>
        /// The lower bound of correction limits of paste.
        /// </summary>
        /// <value>
        /// The correction lower bound.
        /// </value>
        public double CorrectionLowerBound_ml
        {
            get
            {
                double bound = _amount_Shots * 0.616125;
                // Example with 2 shots: 1.23225 ml minus a distance of 0.862575 ml gives 0.369675
                // ml. Below 1.25 shots the result would be negative and is clamped to 0.
                bound -= CorrectionDistance();
                if (bound < 0.0)
                {
                    bound = 0.0;
                }

                return bound;
            }
        }

        /// <summary>
        /// The upper bound of correction limits of paste.
        /// </summary>
        /// <value>
        /// The correction upper bound.
        /// </value>
        public double CorrectionUpperBound_ml
        {
            get
            {
                double bound = _amount_Shots * 0.616125;
                // Example with 2 shots: 1.23225 + 0.862575 = 2.094825 ml. This can only fall below
                // zero when the shot amount is negative.
                bound += CorrectionDistance();
                if (bound < 0.0)
                {
                    bound = 0.0;
                }

                return bound;
            }
        }

        /// <summary>
        /// The bandwidth of paste.
        /// </summary>
        /// <value>
        /// The correction distance.
        /// </value>
        public double CorrectionDistance_ml
        {
            get
            {
                return this.CorrectionDistance();
            }
        }

        /// <summary>
        /// Estimation of paste bandwidth.
        /// </summary>
        /// <returns>The correction distance.</returns>
        private double CorrectionDistance()
        {
             // The distance is (c2 × shots + c1) shots, converted to ml. With c1 = 1 and c2 = 0.2:
             // 0 shots give 0.616125 ml, and 2 shots give 1.4 × 0.616125 = 0.862575 ml.
             return ((PasteInfo.Bandwidth_c2 * this.Amount_Shots) + PasteInfo.Bandwidth_c1) * 0.616125;
        }

        /// <summary>
        /// Gets or sets the paste penalty.
        /// </summary>
        /// <value>
        /// The paste penalty.
        /// </value>
        public double PastePenalty
        {
            get { return _pastePenalty; }
            set { _pastePenalty = value; }
        }

        /// <summary>
        /// Gets or sets the price per liter.
        /// </summary>
        /// <value>
        /// The price per liter.
        /// </value>
        public double PricePerLiter
        {
            get
            {
                return _pricePerLiter;
            }

            set
            {
                _pricePerLiter = value;
            }
        }

        /// <summary>
        /// Gets or sets the quality price per liter.
        /// </summary>
        /// <value>
        /// The quality price per liter.
        /// </value>
        public double QualityPricePerLiter
        {
            get
            {
                return _QualityPricePerLiter;
            }

            set
            {
                _QualityPricePerLiter = value;
            }
        }
        #endregion
    }
}
