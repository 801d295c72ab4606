using System;
using System.IO;

namespace JaltaVan.VALTETIA.Acropolis.Parameters
{
    /// <summary>
    ///   This class is used to store the database parameters so they can be passed to the calculation procedure.
    /// </summary>
    public class DatabaseParameters : AcropolisParametersBase
    {
        #region storage
          /// <summary>
          /// The setters of DatabaseType, PricesDatabase and ProductBankDatabaseType have no check,
          /// so any string, null included, is stored as given.
          /// </summary>
          private string _databaseType = "Mix2Win";
          private string _pricesDatabase = string.Empty;
          private string _productBankDatabase = string.Empty;
          /// <summary>
          /// Neither geometry field has an initializer, so both start at the enum's zero value
          /// until set.
          /// </summary>
          private AcropolisParameterEnumerations.Geometries
            _productBankDatabaseReflectionGeometry;
          private string _productBankDatabaseType = "ColorValviza_V4";
          private string _recipeDatabase = string.Empty;
          private AcropolisParameterEnumerations.Geometries
            _recipeDatabaseReflectionGeometry;
          /// <summary>
          /// These -1 defaults are placed by the initializers and so bypass the checks in the
          /// BrandId and ProductId setters. An Update from a fresh instance passes -1 to those
          /// checks.
          /// </summary>
          private int _brandId = -1;
          private int _productId = -1;
          private bool _disableConstraints;
          /// <summary>
          /// Fallback prices are 30.0 for paste and 50.0 for basepaint. After construction they
          /// change only through CheckGtZero in their setters.
          /// </summary>
          private double _defaultPasteCost = 30.0;
          private double _defaultBasepaintCost = 50.0;
         #endregion

          #region constructors
            /// <summary>
            ///   Initializes a new instance of the <see cref="DatabaseParameters" /> class.
            /// </summary>
            /// <seealso cref="AcropolisParametersBase" />
            public DatabaseParameters()
                : base(false)
            {
            }

              /// <summary>
              ///   Initializes a new instance of the <see cref="DatabaseParameters" /> class.
              /// </summary>
            internal DatabaseParameters(bool isInternal)
                : base(isInternal)
            {
            }
            #endregion

            #region instance properties
              /// <summary>
              ///   This parameter deterimines what type of database will be used to read
              ///   colorant amounts, products and paints.
              ///   Param Database Type is also in prior versions described with DBRead
              /// </summary>
              /// <value>The database type (Mix4Win or Mix2Win).</value>
              public string DatabaseType
              {
                get { return _databaseType; }
                set { _databaseType = value; }
              }

              /// <summary>
              ///   Param GetPriceFromDT. the database from which to get the product prices
              ///   GetPriceFromDB /// Is used ony is non-zero and paint cost is not specified
              /// </summary>
              /// <value>The prices database.</value>
              public string PricesDatabase
              {
                get { return _pricesDatabase; }
                set { _pricesDatabase = value; }
              }

              /// <summary>
              ///   Param GetColorFromDB. Sets the product bank database.
              /// </summary>
              /// <value>The product bank database.</value>
              /// <exception cref="FileNotFoundException">If the file to be set is not found</exception>
              public string ProductBankDatabase
              {
                get { return _productBankDatabase; }
                set
                {
                  // The value is stored only when the base check returns true. This property goes
                  // through CheckFileExistsOrEmptyPath, while RecipeDatabase goes through
                  // CheckFileExists. The two paths are therefore checked by different helpers, so
                  // do not share code between them without comparing both.
                  if (CheckFileExistsOrEmptyPath("ProductBankDatabase", _productBankDatabase, value))
                  {
                    _productBankDatabase = value;
                  }
                }
              }

              /// <summary>
              ///   Gets and sets the measurement geometry for the product bank.
              /// </summary>
              public AcropolisParameterEnumerations.Geometries ProductBankDatabaseReflectionGeometry
              {
                get { return _productBankDatabaseReflectionGeometry; }
                set
                {
                  // The check receives the current and the new geometry. The field changes only
                  // when the check returns true.
                  if (CheckEnumeration("ProductBankDatabaseReflectionGeometry", _productBankDatabaseReflectionGeometry, value))
                  {
                      _productBankDatabaseReflectionGeometry = value;
                  }
                }
              }

              /// <summary>
              ///   Param GetColorFromDBT. Database type to access product bank
              ///   Must be one of the following: AddWay, Custom, CCDG50, ColorValviza, ColorValviza_V3, ColorValviza_V4, AddWay_TM2, ColorValviza_Client.
              ///   The differences between the types are the internal query for the data value set. Use ColorValviza_V3 for data saved with
              ///   the ColorValviza 2010 tools.
              /// </summary>
              /// <value>The type of the product bank database.</value>
              public string ProductBankDatabaseType
              {
                get { return _productBankDatabaseType; }
                set { _productBankDatabaseType = value; }
              }

              /// <summary>
              ///   Param DatabasePath. the path to the database file to load or to save recipes.
              /// </summary>
              /// <value>The recipe database.</value>
              /// <exception cref="FileNotFoundException">If the file to be set is not found</exception>
              public string RecipeDatabase
              {
                get { return _recipeDatabase; }
                set
                {
                  // Stored only when CheckFileExists returns true; otherwise the previous path
                  // stays. This differs from the helper used by ProductBankDatabase.
                  if (CheckFileExists("RecipeDatabase", _recipeDatabase, value))
                  {
                    _recipeDatabase = value;
                  }
                }
              }

              /// <summary>
              ///   Gets and sets the measurement geometry for the recipe database.
              /// </summary>
              public AcropolisParameterEnumerations.Geometries RecipeDatabaseReflectionGeometry
              {
                  get { return _recipeDatabaseReflectionGeometry; }
                  set
                  {
                      if (CheckEnumeration("RecipeDatabaseReflectionGeometry", _recipeDatabaseReflectionGeometry, value))
                      {
                          _recipeDatabaseReflectionGeometry = value;
                      }
                  }
              }

              /// <summary>
              ///   Param RestrictionBrand. The id of the brand that products need to be filtered on
              ///   Only works when geloaded is set to 0
              ///   Note: is linked with dDisableConstraints
              /// </summary>
              /// <value>The brand identifier.</value>
              public int BrandId
              {
                get { return _brandId; }
                set
                {
                  if (CheckGeZero("BrandId", _brandId, value)) _brandId = value;
                }
              }

              /// <summary>
              ///   Param RestrictionProduct.  The id of the product that products need to be filtered on
              ///   Only works when geloaded is set to 0
              ///   Note: is linked with dDisableConstraints
              /// </summary>
              /// <value>The product identifier.</value>
              public int ProductId
              {
                get { return _productId; }
                set
                {
                  // ProductId is checked with CheckGtZero and BrandId with CheckGeZero. Keep the
                  // two helpers distinct when editing either setter.
                  if (CheckGtZero("ProductId", _productId, value)) _productId = value;
                }
              }

              /// <summary>
              ///   Param sDisableConstraints. This parameter determines the behaviour of program when the none
              ///   of the database products are within brand and product constraints
              ///   Faults if brand constraints are specified and no product exists for those brand
              ///   constraints
              /// </summary>
              /// <value><c>true</c> if constraints should be disabled, <c>false</c> if not.</value>
              public bool DisableConstraints
              {
                get { return _disableConstraints; }
                // Stored only when CheckBoolean returns true; otherwise the previous flag stays.
                set { if(CheckBoolean("DisableConstraints", _disableConstraints, value)) _disableConstraints = value; }
              }

              /// <summary>
              ///   Param dPasteCost. Cost of paste only works if geloaded is set to 0,
              ///   this will get paste prices. Also see Param Basepaintcost.
              /// </summary>
              /// <value>The default cost of a
              ///   <see cref="JaltaVan.Valviza.Acropolis.ProductBank.Types.PasteInfo">PasteInfo</see>
              ///   object (if it is not set by the databse).</value>
              /// <exception cref="ArgumentOutOfRangeException">If the value is not greater then zero.</exception>
              public double DefaultPasteCost
              {
                get { return _defaultPasteCost; }
                set
                {
                  if (CheckGtZero("DefaultPasteCost", _defaultPasteCost, value)) _defaultPasteCost = value;
                }
              }

              /// <summary>
              ///   Param dBasePaintCost. Cost of basepaint only works if geloaded is set to 0,
              ///   this will get basepaint prices.
              ///   Also see Param Pastecost.
              /// </summary>
              /// <value>The default cost of a
              ///   <see cref="JaltaVan.Valviza.Acropolis.ProductBank.Types.BasepaintInfo">BasepaintInfo</see>
              ///   object (if it is not set by the databse).</value>
              /// <exception cref="ArgumentOutOfRangeException">If the value is not greater then zero.</exception>
              public double DefaultBasepaintCost
              {
                get { return _defaultBasepaintCost; }
                set
                {
                  if (CheckGtZero("DefaultBasepaintCost", _defaultBasepaintCost, value)) _defaultBasepaintCost = value;
                }
              }
              #endregion

              #region class methods
          /// <summary>
          /// Updates this instance from new database parameters.
          /// </summary>
          /// <param name="newDatabaseParameters">The new database parameters.</param>
          public void Update(DatabaseParameters newDatabaseParameters)
          {
              // Every property is copied through its own setter, so the same checks as a direct
              // assignment apply. A null argument throws NullReferenceException here, before
              // anything has changed. If a check returns false, the current value stays and
              // copying goes on. If a check throws, the properties copied above it keep their new
              // values.
              BrandId = newDatabaseParameters.BrandId;
              DatabaseType = newDatabaseParameters.DatabaseType;
              DefaultBasepaintCost = newDatabaseParameters.DefaultBasepaintCost;
              DefaultPasteCost = newDatabaseParameters.DefaultPasteCost;
              DisableConstraints = newDatabaseParameters.DisableConstraints;
              PricesDatabase = newDatabaseParameters.PricesDatabase;
              ProductBankDatabase = newDatabaseParameters.ProductBankDatabase;
              ProductBankDatabaseReflectionGeometry = newDatabaseParameters.ProductBankDatabaseReflectionGeometry;
              ProductBankDatabaseType = newDatabaseParameters.ProductBankDatabaseType;
              ProductId = newDatabaseParameters.ProductId;
              RecipeDatabase = newDatabaseParameters.RecipeDatabase;
              RecipeDatabaseReflectionGeometry = newDatabaseParameters.RecipeDatabaseReflectionGeometry;
          }
            #endregion
    }
}
