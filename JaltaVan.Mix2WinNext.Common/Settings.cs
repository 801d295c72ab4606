/*
 * Holds the text of many option keys, plus one record limit, as public static readonly fields of a
 * static class, so that other code can name an option by field instead of repeating its text. Most
 * fields are grouped by a prefix such as COLOROPTION, GENERAL, SPECTRO, ACROPOLIS, PRICE,
 * DISPENSER, PRINTER, LAYOUT, MUSIC or SCHEDULE, with a few mixed-case names in between. No method
 * here reads or writes them, and the type initializer sets each value once, on first access to the
 * class. Because the fields are readonly rather than const, callers in other assemblies read the
 * current literal at run time, but the fields cannot be used as switch case labels or attribute
 * arguments.
 */
namespace JaltaVan.Mix2WinNext.Common
{
  /// <summary>
  /// Definion of all the recognized configuration optins 
  /// </summary>
  public static class Settings
  {
    #region Constants

    /// <summary>
    /// The field name and the key text are separate things: the name is upper case, while the
    /// literal keeps its own spaces and case. Renaming a field leaves the key unchanged, but
    /// editing a literal changes the key that every user of that field receives.
    /// </summary>
    public static readonly string COLOROPTIONMAXNUMBERCOLORANTS = "Max number colorants";
    /// <summary>
    /// The three search-order keys share the SearchOrder_ stem and differ only in the word after
    /// the underscore, which keeps them distinct.
    /// </summary>
    public static readonly string COLOROPTIONCOLLECTIONSEARCHORDER = "SearchOrder_Collection";
    public static readonly string COLOROPTIONCOLORSEARCHORDER = "SearchOrder_Color";
    public static readonly string COLOROPTIONPRODUCTSEARCHORDER = "SearchOrder_Product";

    public static readonly string COLOROPTIONALLOWOTHERCANSIZE = "Allow Other Can Size";
    public static readonly string COLOROPTIONDEFAULTSEARCHTEXT = "Color Search Filter Character";
    public static readonly string COLOROPTIONHIDESIDEBARBUTTONS = "Hide SearchOrder CSBs";
    /// <summary>
    /// This literal is one run-together word that does not repeat the field name's words, so
    /// finding this key means searching for the literal itself.
    /// </summary>
    public static readonly string COLOROPTIONHIDECOLLECTIONSIDEBARBUTTON = "SkipBrandCollection";

    /// <summary>
    /// The four SalesFC literals use a compact form with no spaces, and each differs from every
    /// other literal in the class.
    /// </summary>
    public static readonly string COLOROPTIONSALESFCENABLED = "SalesFCEnabled";
    public static readonly string COLOROPTIONSALESFCMAXRECORDS = "SalesFCMaxRecords";
    public static readonly string COLOROPTIONSALESFCMONTHHISTORY = "SalesFCMonthHist";
    public static readonly string COLOROPTIONSALESFCMONTHREFRESH = "SalesFCMonthRefresh";

    /// <summary>
    /// The three display keys differ only in their trailing digit, 1, 2 or 3, so each column has
    /// its own field and its own text.
    /// </summary>
    public static readonly string COLOROPTIONCOLUMNNO1 = "Color Display 1";
    public static readonly string COLOROPTIONCOLUMNNO2 = "Color Display 2";
    public static readonly string COLOROPTIONCOLUMNNO3 = "Color Display 3";

    public static readonly string COLOROPTIONSHOWVOLUME = "Show Volume";
    public static readonly string COLOROPTIONSHOWCOLORNUMBER2 = "Show ColorNumber2";
    public static readonly string COLOROPTIONSHOWCOLORCOLLECTION = "Color Table Show Collections";
    public static readonly string COLOROPTIONSHOWLABORATORY = "Show Recipe Creator";
    public static readonly string COLOROPTIONSHOWDATE = "Show Recipe Date";
    public static readonly string COLOROPTIONUSEALTERNATIVENAME = "Use Alternative Product Name";
    /// <summary>
    /// From here on, some field names are mixed case but still hold plain key text; the case of a
    /// field name says nothing about the key, which is only the literal.
    /// </summary>
    public static readonly string ColorOptionsSpectroFlowScanFirst = "Scan first in Spectro flow";
    public static readonly string ColorOptionsShowBasepaintColumn = "Show Basepaint Column";

    /// <summary>
    /// The GENERAL prefix starts the largest group, which runs down to the GDPR keys and is mixed
    /// with a few mixed-case names that have no prefix.
    /// </summary>
    public static readonly string GENERALSTORECODE = "Store code";
    public static readonly string GENERALMANUALRECIPEDISPLAY = "Manual Recipe Display";
    /// <summary>
    /// The MRD keys come in size and symbol pairs for the letters L, M and S: six literals that
    /// differ only in that letter and in the last word.
    /// </summary>
    public static readonly string GENERALMRDLSIZE = "MRD-L-Size";
    public static readonly string GENERALMRDLSYMBOL = "MRD-L-Symbol";
    public static readonly string GENERALMRDMSIZE = "MRD-M-Size";
    public static readonly string GENERALMRDMSYMBOL = "MRD-M-Symbol";
    public static readonly string GENERALMRDSSIZE = "MRD-S-Size";
    public static readonly string GENERALMRDSSYMBOL = "MRD-S-Symbol";
    public static readonly string GENERALMRDSHOWZERO = "MRD-ShowZero";
    public static readonly string GENERALDISABLECONSTRAINTSUSERLEVEL = "Disable Constraints Level";
    public static readonly string GENERALALLOWTHIRDPARTYDISPENSEJOBS = "Allow Third-party Dispense Jobs";
    public static readonly string GENERALSCANBASEPAINT = "Barcode Scan Basepaint";
    public static readonly string GENERALSHOWLRV = "Show LRV";
    public static readonly string GENERALSHOWPIGMENTCLASSIFICATION = "Show Pigment Classification";
    public static readonly string GENERALALLOWCHANGEBASE = "Allow Change Base";
    public static readonly string GENERALALLOWCOLORADJUST = "Allow Color Adjust";
    public static readonly string GENERALALLOWCOLORCORRECT = "Allow Color Correct";
    public static readonly string GENERALALLOWCUSTOMIZERECIPE = "Show Customize Recipe";
    public static readonly string GENERALALLOWBATCHCORRECTION = "Allow Batch Correction";
    public static readonly string GENERALALLOWMAMUALTINTING = "Allow Manual Tinting";
    public static readonly string GENERALALLOWMISTINT = "Allow Mistint Correct";
    public static readonly string GENERALALLOWCOLORSCHEMING = "Allow color scheming";
    public static readonly string GENERALALLOWCOLORCOMPARISON = "Allow color comparison";

    public static readonly string GENERALOWNCOLORSSTARTCUSTOMER = "OwnColors Start Customer";
    public static readonly string GENERALSHOWOWNCOLORS = "Show OwnColors";
    public static readonly string GENERALSHOWSAVECOLOR = "Show SaveColor";
    public static readonly string GENERALSHOWHESINFO = "Show HES info";
    public static readonly string GENERALSHOWPRICEWITHBASEPIC = "Show Price with Can Picture";
    public static readonly string GENERALDEFAULTDISPENSEVIEW = "Default Dispense Screen View";
    public static readonly string GENERALDEFAULTDISPENSERVIEW = "Default DispenseFlow Screen";
    public static readonly string GENERALSHUTDOWNONEXIT = "Shutdown on Exit";

    public static readonly string GENERALPRICEFORMAT = "Price Format";

    public static readonly string GENERALPROMPTDELIVERYCOMMENT = "Prompt for Delivery-Comment";
    public static readonly string GENERALPROMPTFORORDERREFERENCE = "Prompt for Order Reference";
    public static readonly string GENERALENABLEQUEUE = "Enable Queue";
    public static readonly string GENERALENABLELSO = "Allow Consumer UI";
    public static readonly string GENERALERPEXPORTPATH = "Path to ERP system";
    /// <summary>
    /// GENERALUSERLEVELRESTORE holds the same text as GENERALLEVELRESTORE further down, so any
    /// lookup that compares key text by value treats the two fields as one key.
    /// </summary>
    public static readonly string GENERALUSERLEVELRESTORE = "UserLevel Restore";

    public static readonly string GENERALSHOPNAME = "Shop Name";
    public static readonly string GENERALSHOPTYPE = "Shop Type";
    public static readonly string GENERALSHOPREGION = "Shop Region";
    public static readonly string GENERALCONTACTPHONECOLOR = "Contact Phone Color";
    public static readonly string GENERALCONTACTPHONESHOP = "Contact Phone Shop";
    public static readonly string GENERALCONTACTPHONETECH = "Contact Phone Tech";

    /// <summary>
    /// These two literals are short run-together forms rather than the words of the field names,
    /// and their different endings keep the two keys apart.
    /// </summary>
    public static readonly string GENERALNOCUSTOMERSELECTIONINBRANDFLOW = "NoCustSelInBrand";
    public static readonly string GENERALNOCUSTOMERSELECTIONINOWNCOLORSFLOW = "NoCustSelInOC";

    public static readonly string GENERALJOBCOMPLETIONMESSAGES = "JobCompletion Messages";

    /// <summary>
    /// Two of the three expiry keys end in the same words, Period for no updates, and differ only
    /// in their opening words; the third is just Expiry Period.
    /// </summary>
    public static readonly string GENERALEXPIRYPERIOD = "Actual Expiry Period for no updates";
    public static readonly string GENERALEXPIRYWARNINGPERIOD = "Expiry Warning Period for no updates";
    public static readonly string GENERALEXPIRYENABLED = "Expiry Period";
    public static readonly string GENERALLASTLICENSEREGISTRATION = "Last License Registration";

    /// <summary>
    /// Two language keys sit side by side, one written with spaces and one run together, so they
    /// are two separate keys.
    /// </summary>
    public static readonly string GENERALOPTIONLOGINENABLED = "Enable Login";
    public static readonly string GENERALOPTIONMIXMANLANGUAGE = "Mixman Language";
    public static readonly string GENERALOPTIONLANGUAGE = "DefaultLanguageCode";
    public static readonly string GENERALOPTIONSHOWWIZARD = "Show Color Wizard";
    public static readonly string GENERALDISPENSELOCKTIMER = "Dispense Lock Timer";
    public static readonly string GENERALCYCLECANREMARKS = "Cycle Remarks and Can";
    public static readonly string GENERALCYCLECANREMARKSINTERVAL = "Cycle Remarks and Can Interval";
    public static readonly string GENERALFILLINGLOSS = "Filling Loss";
    public static readonly string GENERALPUSHREMARKS = "Push Remarks";
    public static readonly string GENERALSHOWSPECTROCARDNO = "Show Card Number in Spectro flow";
    public static readonly string GENERALSAVECOLORRETURN = "Show SaveColor Return";
    public static readonly string GENERALSHOWUPDATEMESSAGE = "Show Update Messages";
    public static readonly string GENERALALLOWMULTIPLEINSTANCES = "Allow Multiple Instances";
    public static readonly string GENERALALLOWNEWDATABASES = "Allow New Databases";

    public static readonly string GENERALMAXCOLORRECORDS = "Max Color Records";

    public static readonly string GENERALUNDERCOATBEHAVIOUR = "Undercoat Behavior";

    public static readonly string GENERALBOTTLESIZE = "Bottle Size";

    /// <summary>
    /// The UserLevel keys share one leading word and a space; the price-maintenance literal uses a
    /// shortened word, so it has to be matched exactly as written here.
    /// </summary>
    public static readonly string GENERALLEVELCHANGECOLORANTMAPPING = "UserLevel ChangeColorantMapping";
    public static readonly string GENERALLEVELDELETECOLORANTMAPPING = "UserLevel DeleteColorantMapping";
    public static readonly string GENERALLEVELPRICEMAINTAINANCE = "UserLevel PriceMaint";
    public static readonly string GENERALLEVELPRICENAMING = "UserLevel PriceNaming";
    public static readonly string GENERALLEVELPRICEPICS = "UserLevel PricePics";
    /// <summary>
    /// This holds the same text as GENERALUSERLEVELRESTORE above; editing only one of the two
    /// literals would split them into two different keys.
    /// </summary>
    public static readonly string GENERALLEVELRESTORE = "UserLevel Restore";
    public static readonly string GENERALLEVELSERVICEWINDOW = "UserLevel ServiceWindow";

    /// <summary>
    /// The bracketed format pattern is part of the key itself, so the brackets, slashes and spaces
    /// are all characters of the key.
    /// </summary>
    public static readonly string GENERALRECIPECUTOFFDATE = "Recipe cut-off date (dd/mm/yyyy)";
    public static readonly string GENERALDISPENSEJOBEXPORT = "Dispense Job Export";
    public static readonly string GENERALDISPENSEJOBEXPORTPATH = "Dispense Job Export path";
    public static readonly string GENERALCLEANBEFOREDISPENSE = "Clean before dispense";

    public static readonly string GENERALDEFAULTRECIPEDISPLAYTYPE = "Default Recipe Display Type";
    public static readonly string GENERALSHOWRECIPE = "Show Recipe";

    public static readonly string GENERALSCREENSAVERENABLED = "Screensaver enabled";
    /// <summary>
    /// The timeout key's text names its unit, seconds. This class holds no timeout value, only the
    /// key's text, and the GDPR years key below also carries its unit in the text.
    /// </summary>
    public static readonly string GENERALSCREENSAVERTIMEOUT = "Screensaver timeout seconds";

    public static readonly string GENERALGDPRCONSENTREQUIRED = "GDPR consent required";
    public static readonly string GENERALGDPRCUSTOMEREXPIRATIONPERIODYEARS = "GDPR customer expiration period years";
    public static readonly string GeneralAllowSpeedTinting = "Allow Speed Tinting";
    public static readonly string GeneralEnableChromascanFunctionality = "Enable Chromascan Functionality";

    /// <summary>
    /// LeftOversAllowed, ColorNumberPrefix and HistoryRecordLimit have no group prefix but are
    /// still key texts; HistoryRecordLimit is a string key, unlike the int MaxRecords below.
    /// </summary>
    public static readonly string LeftOversAllowed = "Allow left overs";

    public static readonly string ColorNumberPrefix = "Color number prefix";
    public static readonly string HistoryRecordLimit = "History Record Limit";

    /// <summary>
    /// The SPECTRO keys follow; the three dE keys have texts that differ only after the hyphen.
    /// </summary>
    public static readonly string SPECTROOPTIONDEEXCELLENCE = "dE-Excellent";
    public static readonly string SPECTROOPTIONDEGOOD = "dE-Good";
    public static readonly string SPECTROOPTIONDEMODERATE = "dE-Moderate";
    public static readonly string SPECTROOPTIONSPECTROMODEL = "Spectro Model";
    public static readonly string SPECTROOPTIONSERIALPORT = "Serial Port Number";
    public static readonly string SPECTROOPTIONSERIALNUMBER = "Spectro Serial Number";

    /// <summary>
    /// Unlike the keys around it, this literal is all lower case, so any case-sensitive match must
    /// use exactly that form.
    /// </summary>
    public static readonly string SPECTROOPTIONDEFAULTMETHOD = "default measurement type";
    public static readonly string SPECTROCOLLECTIONNAME = "Default collection name";
    public static readonly string SPECTROCOLORNAME = "Default color name";
    public static readonly string SPECTROMAXCALCULATEDRECIPES = "Max Calculated Recipes";
    public static readonly string SPECTROMAXCOLLECTIONCOLORS = "Max Collection Colors";

    /// <summary>
    /// The three gloss keys are two-word texts that differ only in their first word.
    /// </summary>
    public static readonly string SPECTROLOWGLOSS = "Low Gloss";
    public static readonly string SPECTROMEDIUMGLOSS = "Medium Gloss";
    public static readonly string SPECTROHIGHGLOSS = "High Gloss";

    /// <summary>
    /// The ACROPOLIS literals are all lower case. Five of the eight start with fc_, while methods
    /// and loglevel are bare words; the last fc_ key writes pasteprice and flatten with no
    /// underscore between them, unlike the three pasteprice keys before it.
    /// </summary>
    public static readonly string ACROPOLISOPTIONMETHODS = "methods";
    public static readonly string ACROPOLISOPTIONMAXDISQUALITY = "fc_maxdisquality";
    public static readonly string ACROPOLISOPTIONMAXCOLORANTS = "fc_maxrecipecolorants";
    public static readonly string ACROPOLISOPTIONPRICEBOTTOMLIMIT = "fc_pasteprice_bottomlimit";
    public static readonly string ACROPOLISOPTIONPRICEUPPERLIMIT = "fc_pasteprice_upperlimit";
    public static readonly string ACROPOLISOPTIONPRICESCALEEURO = "fc_pasteprice_scaletoeuro";
    public static readonly string ACROPOLISOPTIONPRICEFLATTEN = "fc_pastepriceflatten";
    public static readonly string ACROPOLISLOGLEVEL = "loglevel";

    /// <summary>
    /// In the PRICE group, as everywhere here, each field holds only a key's text, never a margin,
    /// cost or rate.
    /// </summary>
    public static readonly string PRICEOPTIONBASEPAINTMARGIN = "Base Paint Margin";
    public static readonly string PRICEOPTIONCOLORANTMARGIN = "Colorant Margin";
    public static readonly string PRICEOPTIONHANDLINGCOST = "Handling Cost";
    public static readonly string PRICEOPTIONVAT = "VAT";
    public static readonly string PRICEOPTIONPRICEGROUP = "Price Group";
    public static readonly string PRICEOPTIONSHOWTOTALPRICE = "Show Total Price";
    public static readonly string PRICEOPTIONUSEPRODUCTMARGINS = "Use Product Margins";
    public static readonly string PRICEOPTIONUSEBRANDPRICEGROUPS = "Use Brand PriceGroups";
    public static readonly string PRICEOPTIONSHOWCOLORANTPRICES = "Show Colorant Prices";
    public static readonly string PRICEOPTIONPURCHASEFREIGHT = "Purchase Freight";
    public static readonly string PRICEOPTIONFINANCIALCHARGES = "Financial Charges";
    public static readonly string PRICEOPTIONDISCOUNT = "Discount";
    public static readonly string PRICEOPTIONBONUS = "Bonus";
    public static readonly string PRICEOPTIONMAXFINALDISCOUNT = "Maximum Final Discount";
    /// <summary>
    /// These two PRICEGROUPTYPE words differ only by the trailing Total, so a prefix test for
    /// "Calculated" would match both of them.
    /// </summary>
    public static readonly string PRICEGROUPTYPECALCULATED = "Calculated";
    public static readonly string PRICEGROUPTYPECALCULATEDTOTAL = "CalculatedTotal";
    public static readonly string PRICEOPTIONCURRENCYSYMBOL = "Currency symbol";
    /// <summary>
    /// This literal splits Price Level into two capitalised words, which the field name does not;
    /// only the literal counts as the key.
    /// </summary>
    public static readonly string ShowProductPricelevel = "Show Product Price Level";

    /// <summary>
    /// DISPENSER keys: the first is run together while most others use spaces, so the style varies
    /// within this group.
    /// </summary>
    public static readonly string DISPENSEROPTIONDOSEBYCOLORANTNAME = "DoseByColorantName";
    public static readonly string DISPENSEROPTIONMACHINELAYOUTPICTURE = "Machine Layout Picture";
    public static readonly string DISPENSEROPTIONMINDOSEAMOUNT = "Minimum Dose Amount";
    public static readonly string DISPENSEROPTIONMCALLOWCANCEL = "Allow Cancel MC";
    /// <summary>
    /// Six keys begin with the same two words, Morning Clean, each followed by one word for its
    /// part.
    /// </summary>
    public static readonly string DISPENSEROPTIONMCDOSEAMOUNT = "Morning Clean Dose Amount";
    public static readonly string DISPENSEROPTIONMCENABLED = "Morning Clean Enabled";
    public static readonly string DISPENSEROPTIONMCINTERVAL = "Morning Clean Interval";
    public static readonly string DISPENSEROPTIONMCRETRIES = "Morning Clean Retries";
    public static readonly string DISPENSEROPTIONMCSLOW = "Morning Clean Slow";
    public static readonly string DISPENSEROPTIONMCTYPE = "Morning Clean Type";
    public static readonly string DISPENSEROPTIONNEXTCANMSG = "NextCanMessage";
    /// <summary>
    /// DISPENSERSHOTFORMAT and the two shelf keys leave out the OPTION part of the group's usual
    /// prefix, so a search for DISPENSEROPTION misses them.
    /// </summary>
    public static readonly string DISPENSERSHOTFORMAT = "Shot Format";
    public static readonly string DISPENSEROPTIONSHOTROUNDINGFRACTION = "Shot Rounding Fraction";
    public static readonly string DISPENSEROPTIONENABLEANTICOLORANTCOUNTERFIT ="Enable Colorant anti-counterfit";
    public static readonly string DISPENSERSHELFPREPOSITION = "Shelf preposition";
    public static readonly string DISPENSERSHELFPOSTPOSITION = "Shelf postposition";
    /// <summary>
    /// ProColorantIdentifier ends the dispenser group under a mixed-case name, and its hyphen is
    /// part of the key.
    /// </summary>
    public static readonly string ProColorantIdentifier = "Pro-colorant identifier";
    
    /// <summary>
    /// PRINTER keys follow; these use spaces, while the label-design keys below are each one
    /// run-together word.
    /// </summary>
    public static readonly string PRINTERALWAYSPRINTLABEL = "Always print label";
    public static readonly string PRINTERPRINTRECEIPTWITHLABEL = "Print Receipt with label";
    public static readonly string PRINTERAMOUNTOFLABELS = "Amount of Labels";

    public static readonly string PRINTERPRINTAFTERJOB = "Print After Job";

    /// <summary>
    /// All nine label-design literals start with LabelDesign, but their endings do not always
    /// repeat the field name: the create-color key ends in CreateFlow and the own-colors key ends
    /// without Flow.
    /// </summary>
    public static readonly string PRINTERLABELDESIGNBRANDFLOW = "LabelDesignBrandFlow";
    public static readonly string PRINTERLABELDESIGNSPECTROFLOW = "LabelDesignSpectroFlow";
    public static readonly string PRINTERLABELDESIGNHISTORYFLOW = "LabelDesignHistoryFlow";
    public static readonly string PRINTERLABELDESIGNCREATECOLORFLOW = "LabelDesignCreateFlow";
    public static readonly string PRINTERLABELDESIGNOWNCOLORSFLOW = "LabelDesignOwnColors";
    public static readonly string PRINTERLABELDESIGNCUSTOMIZEDCOLORFLOW = "LabelDesignCustomizedColor";
    public static readonly string PRINTERLABELDESIGNMANUALTINTING = "LabelDesignManualTinting";
    public static readonly string PRINTERLABELDESIGNUNDERCOAT = "LabelDesignUndercoat";
    public static readonly string PRINTERLABELDESIGNDISPENSEREQUESTS = "LabelDesignDispenseRequests";
    
    /// <summary>
    /// Here the literals are not the words of the field names; the receipt-printer field holds
    /// ReportPrinter, so readers must follow the literal rather than the name.
    /// </summary>
    public static readonly string PRINTERRECEIPTLAYOUT = "ReceiptLayout";
    public static readonly string PRINTERACTUALLABELPRINTER = "LabelPrinter";
    public static readonly string PRINTERACTUALRECEIPTPRINTER = "ReportPrinter";
    public static readonly string PRINTERTHAIBARCODES = "Thai Barcodes";
    public static readonly string PRINTERFLEXIBLEBARCODEDESIGN = "Flexible barcode design";

    /// <summary>
    /// LAYOUT keys: two button keys, then six shortcut keys that share the word Enable at the start
    /// and the word shortcut at the end, differing only in the words between.
    /// </summary>
    public static readonly string LAYOUTDISPENSEBUTTON = "Dispense button";
    public static readonly string LAYOUTRESETBUTTON = "Reset button";

    public static readonly string LAYOUTENABLEQUEUESHORTCUT = "Enable Queue shortcut";
    public static readonly string LAYOUTENABLECREATECOLORSHORTCUT = "Enable create color shortcut";
    public static readonly string LAYOUTENABLEMANUALTINTINGSHORTCUT = "Enable manual tinting shortcut";
    public static readonly string LAYOUTENABLECOLORANTSHORTCUT = "Enable colorant shortcut";
    public static readonly string LAYOUTENABLEMACHINESHORTCUT = "Enable machine shortcut";
    public static readonly string LAYOUTENABLEINFOSHORTCUT = "Enable info shortcut";

    /// <summary>
    /// MUSIC keys follow; the first and last four literals use spaces, and the rest are
    /// run-together words.
    /// </summary>
    public static readonly string MUSICUSEMIX2WINONLINEV2 = "Use Mix2Win Online 2.0";
    public static readonly string MUSICBACKUPMAIN = "BackupMain";
    public static readonly string MUSICBACKUPUSER = "BackupUser";
    public static readonly string MUSICCHECKSECURITYPOLICY = "CheckSecurityPolicy";
    public static readonly string MUSICFTASERVERURL = "FTAServerURL";
    public static readonly string MUSICMIX2WINNEXTID = "Mix2WinNextID";
    public static readonly string MUSICMSASERVERURL = "MSAServerURL";
    public static readonly string MUSICMSATRGTIME = "MSATrgTime";
    public static readonly string MUSICMWNEXTINSTALLPATH = "MWNextInstallPath";
    /// <summary>
    /// These password and user-name fields hold only the names of keys, not any credential; the
    /// class stores no values for them.
    /// </summary>
    public static readonly string MUSICPROXYPASSWORD = "ProxyPassword";
    public static readonly string MUSICPROXYREQUIRED = "ProxyRequired";
    public static readonly string MUSICPROXYSERVERURL = "ProxyServerURL";
    public static readonly string MUSICPROXYUSERNAME = "ProxyUserName";
    public static readonly string MUSICSENDCUSTOMERDATA = "SendCustomerData";
    public static readonly string MUSICUSEREMAILID = "UserEmailID";
    public static readonly string MUSICUSERPASSWORD = "UserPassword";
    public static readonly string MUSICMIX2WINONLINEURL = "Mix2Win Online URL";
    public static readonly string MUSICMIXMANIIIAPIURL = "MixManIII API URL";
    public static readonly string MUSICENABLEONLINECOLORSEARCH = "Allow online color search";
    public static readonly string MUSICENABLEONLINECOLORINSHOPCALCULATION = "Allow online color In Shop Calculation";

    #endregion

    #region Properties

    /// <summary>
    /// MaxRecords is the only number in the class and the only field that is not a string. Being
    /// static readonly, it is fixed once the type is initialised, and callers in other assemblies
    /// read it at run time rather than having 1000 copied in at compile time.
    /// </summary>
    public static readonly int MaxRecords = 1000;
    #endregion

    /// <summary>
    /// The SCHEDULE keys sit outside both regions; region markers have no effect on code, so these
    /// fields behave exactly like the ones above.
    /// </summary>
    public static readonly string SCHEDULEBACKUPS = "Backups";
    public static readonly string SCHEDULEDELIVERIES = "Deliveries";
    public static readonly string SCHEDULELOGFILES = "Log files";
    public static readonly string SCHEDULETASKQUEUE = "Task queue";
  }
}
