using System;
using System.Collections.Generic;
using System.Linq;

namespace JaltaVan.Mix2WinNext.Common
{
    /// <summary>
    /// Holds all the translation ids.
    /// </summary>
    public static class Translations
    {        
        /// <summary>
        /// The recipe shots translation.
        /// </summary>
        public const long RECIPESHOTS = 200000308;
        
        /// <summary>
        /// The recipe KG translation.
        /// </summary>
        public const long RECIPEKG = 200000309;
        
        /// <summary>
        /// The recipe measure translation.
        /// </summary>
        public const long RECIPEML = 200000397;        

        /// <summary>
        /// The spectro.
        /// </summary>
        public static readonly long SPECTRO = 99000093;

        /// <summary>
        /// Translation key description  "Colormeter needs calibration, please calibrate before use."
        /// </summary>
        public static readonly long SPECTRONEEDSCALIBRATION = 12001050;

        /// <summary>
        /// Translation key description  "<B>Colourguide needs calibration</B>, please calibrate before use."
        /// </summary>
        public static readonly long SPECTROPLEASECALIBRATENOW = 12001051;

        /// <summary>
        /// Translation key description  "History"
        /// </summary>
        public static readonly long SPECTROHISTORY = 200000463;

        /// <summary>
        /// UNABLETOCONNECTTOSPECTRO; Translation key description  "Unable to connect to Spectro."
        /// </summary>
        public static readonly long UNABLETOCONNECTTOSPECTRO = 600001068;

        /// <summary>
        /// Translated "Collection colors"
        /// </summary>
        public static readonly long CollectionColorsColumnName = 200000489;

        /// <summary>
        /// Translated "Recipes found"
        /// </summary>
        public static readonly long RecipesFoundColumnName = 200000490;

        /// <summary>
        /// Translated "Corrected recipes"
        /// </summary>
        public static readonly long RecipesCorrectedColumnName = 200000491;

        /// <summary>
        /// Translated "Recipes calculated"
        /// </summary>
        public static readonly long RecipesCalculatedColumnName = 200000492;

        /// <summary>
        /// Translated "Accuracy"
        /// </summary>
        public static readonly long SpectroResultsAccuracy = 200000493;

        /// <summary>
        /// the save color add button caption
        /// </summary>
        public static readonly long SaveColorAddButtonCaption = 200000494;
        
        /// <summary>
        /// The measure.
        /// </summary>
        public static readonly long MEASURE = 17000072;

        /// <summary>
        /// The calibrate.
        /// </summary>
        public static readonly long CALIBRATE = 12001035;

        /// <summary>
        /// The calibration failed.
        /// </summary>
        public static readonly long CALIBRATIONFAILED = 12001049;

        /// <summary>
        /// The calibration success.
        /// </summary>
        public static readonly long CALIBRATIONSUCCESS = 12001048;

        /// <summary>
        /// The details.
        /// </summary>
        public static readonly long DETAILS = 11001046;

        /// <summary>
        /// The pigment class.
        /// </summary>
        public static readonly long PIGMENTCLASSIFICATION = 17000101;

        /// <summary>
        /// The update ready to install.
        /// </summary>
        public static readonly long UPDATEREADYTOINSTALL = 99000179;

        /// <summary>
        /// The brand update completed.
        /// </summary>
        public static readonly long BRANDUPDATECOMPLETED = 99000135;

        /// <summary>
        /// The brands.
        /// </summary>
        public static readonly long BRANDS = 99000092;

        /// <summary>
        /// The history.
        /// </summary>
        public static readonly long HISTORY = 99000094;

        /// <summary>
        /// The dispenser.
        /// </summary>
        public static readonly long DISPENSER = 99000096;        

        /// <summary>
        /// The advanced.
        /// </summary>
        public static readonly long ADVANCED = 99000097;

        /// <summary>
        /// The quit.
        /// </summary>
        public static readonly long QUIT = 99000098;

        /// <summary>
        /// The enter.
        /// </summary>
        public static readonly long ENTER = 99000110;

        /// <summary>
        /// The back.
        /// </summary>
        public static readonly long BACK = 99000112;

        /// <summary>
        /// The change user level.
        /// </summary>
        public static readonly long CHANGEUSERLEVEL = 16002034;

        /// <summary>
        /// The select dispenser.
        /// </summary>
        public static readonly long SELECTDISPENSER = 99000106;

        /// <summary>
        /// The reset.
        /// </summary>
        public static readonly long RESET = 99000111;

        /// <summary>
        /// The scanned code not found translation ID.
        /// </summary>
        public static readonly long SCANNEDCODENOTFOUND = 11001049;

        /// <summary>
        /// The warn scanned code invalid.
        /// </summary>
        public static readonly long WARNSCANNEDCODEINVALID = 200000395;        

        /// <summary>
        /// The statistics.
        /// </summary>
        public static readonly long STATISTICS = 99000171;        

        /// <summary>
        /// The colorants brand product collection  "Usage for Brand: {0}, Product: {1} and Collection :{2}"
        /// </summary>        
        public static readonly long COLORANTSBRANDPRODUCTCOLLECTION = 19002036;

        /// <summary>
        /// The colorant usage  "Colorant Usage"
        /// </summary>        
        public static readonly long COLORANTUSAGE = 19002037;

        /// <summary>
        /// The top products brand collections  "Top 10 Products - Brands &amp; Collections"
        /// </summary>        
        public static readonly long TOPPRODUCTSBRANDCOLLECTIONS = 19002038;

        /// <summary>
        /// The base paints per can  "Base Paints Per Can"
        /// </summary>        
        public static readonly long BASEPAINTSPERCAN = 19002039;

        /// <summary>
        /// The base paints per product  "Base Paints Per Product"
        /// </summary>        
        public static readonly long BASEPAINTSPERPRODUCT = 19002040;

        /// <summary>
        /// The top colors name  "Top 10 Colors - {0}"
        /// </summary>        
        public static readonly long TOPCOLORSNAME = 19002041;

        /// <summary>
        /// The top colors brand product collection  "Top 10 Colors"
        /// </summary>        
        public static readonly long TOPCOLORSBRANDPRODUCTCOLLECTION = 19002042;

        /// <summary>
        /// The top collections name  "Top 10 Collections - {0}"
        /// </summary>        
        public static readonly long TOPCOLLECTIONSNAME = 19002043;

        /// <summary>
        /// The top collections brand product  "Top 10 Collections"
        /// </summary>        
        public static readonly long TOPCOLLECTIONSBRANDPRODUCT = 19002044;

        /// <summary>
        /// The totals  "Totals"
        /// </summary>        
        public static readonly long TOTALS = 19002006;

        /// <summary>
        /// The no of deliveries  "{0} deliveries"
        /// </summary>        
        public static readonly long NOOFDELIVERIES = 19002022;

        /// <summary>
        /// The total cans  "{0} cans"
        /// </summary>        
        public static readonly long TOTALCANS = 19002024;        

        /// <summary>
        /// The save db  "Backup"
        /// </summary>        
        public static readonly long SAVEDB = 16002035;

        /// <summary>
        /// The restore db  "Restore"
        /// </summary>        
        public static readonly long RESTOREDB = 16002036;

        /// <summary>
        /// The update db  "Update"
        /// </summary>        
        public static readonly long UPDATEDB = 16002038;

        /// <summary>
        /// The convert and import  "Vacuum and import database"
        /// </summary>        
        public static readonly long CONVERTANDIMPORT = 200000326;

        /// <summary>
        /// The user database conversion failed  "Vacuuming database has failed. Original database restored."
        /// </summary>        
        public static readonly long USERDATABASECONVERSIONFAILED = 200000327;

        /// <summary>
        /// The user database imported and converted  "Vacuuming and import database has executed successfully."
        /// </summary>        
        public static readonly long USERDATABASEIMPORTEDANDCONVERTED = 200000328;

        /// <summary>
        /// The set pref  "Set preferred"
        /// </summary>        
        public static readonly long SETPREF = 11001044;

        /// <summary>
        /// The set unpref  "Set order"
        /// </summary>        
        public static readonly long SETUNPREF = 11001045;

        /// <summary>
        /// The select user tables
        /// </summary>        
        public static readonly long SELECTUSERTABLES = 19002106;

        /// <summary>
        /// The import customers  "Import customers"
        /// </summary>        
        public static readonly long IMPORTCUSTOMERS = 19002107;

        /// <summary>
        /// The import colors  "Import colors"
        /// </summary>        
        public static readonly long IMPORTCOLORS = 19002108;

        /// <summary>
        /// The import deliveries  "Import deliveries"
        /// </summary>
        public static readonly long IMPORTDELIVERIES = 19002109;

        /// <summary>
        /// The delete mapping  "Delete mapping"
        /// </summary>        
        public static readonly long DELETEMAPPING = 16006004;

        /// <summary>
        /// The status  "STATUS"
        /// </summary>        
        public static readonly long STATUS = 99000107;

        /// <summary>
        /// The colorants  "Colorants"
        /// </summary>        
        public static readonly long COLORANTS = 99000105;

        /// <summary>
        /// The machine  "MACHINE"
        /// </summary>        
        public static readonly long MACHINE = 99000108;        

        /// <summary>
        /// The exit  "Exit"
        /// </summary>        
        public static readonly long EXIT = 99000104;        

        /// <summary>
        /// The add  "Add"
        /// </summary>        
        public static readonly long ADD = 99000025;

        /// <summary>
        /// The delete  "Delete"
        /// </summary>        
        public static readonly long DELETE = 99000042;

        /// <summary>
        /// The edit  "Edit"
        /// </summary>        
        public static readonly long EDIT = 99000041;

        /// <summary>
        /// The cancel  "Cancel"
        /// </summary>        
        public static readonly long CANCEL = 99000034;

        /// <summary>
        /// The start  "Start"
        /// </summary>        
        public static readonly long START = 200000391;

        /// <summary>
        /// The close  "Close"
        /// </summary>        
        public static readonly long CLOSE = 200000393;

        /// <summary>
        /// The rename  "Rename"
        /// </summary>
        public static readonly long RENAME = 200000459;

        /// <summary>
        /// The move  "Move"
        /// </summary>
        public static readonly long MOVE = 200000460;

        /// <summary>
        /// The question if a color should be deleted  "Do you really want to delete this color?"
        /// </summary>
        public static readonly long DELETECOLORQUESTION = 200000461;

        /// <summary>
        /// The summary  "Summary"
        /// </summary>
        public static readonly long SUMMARY = 17000006;

        /// <summary>
        /// The remarks  "Remarks"
        /// </summary>
        public static readonly long REMARKS = 17000007;

        /// <summary>
        /// The price vol  "Price Volume"
        /// </summary>        
        public static readonly long PRICEVOL = 17000008;

        /// <summary>
        /// The base pic  "Base Pic"
        /// </summary>        
        public static readonly long BASEPIC = 17000010;

        /// <summary>
        /// The print label  "Print label"
        /// </summary>        
        public static readonly long PRINTLABEL = 17000013;

        /// <summary>
        /// The save color  "Save color"
        /// </summary>        
        public static readonly long SAVECOLOR = 17000011;

        /// <summary>
        /// The wizard  "Color Bar Advisor"
        /// </summary>        
        public static readonly long WIZARD = 17000097;

        /// <summary>
        /// The dispense  "Dispense"
        /// </summary>        
        public static readonly long DISPENSE = 17000014;

        /// <summary>
        /// The show hes info  "Show Hue, Extra &amp; Saturation"
        /// </summary>        
        public static readonly long SHOWHESINFO = 200000394;        

        /// <summary>
        /// The base paint name  "Base paint name"
        /// </summary>        
        public static readonly long BASEPAINTNAME = 17000002;

        /// <summary>
        /// The excellent  "Excellent"
        /// </summary>
        public static readonly long Excellent = 12001058;                

        /// <summary>
        /// The good  "Good"
        /// </summary>
        public static readonly long Good = 12001059;               

        /// <summary>
        /// The moderate  "Moderate"
        /// </summary>
        public static readonly long Moderate = 12001060;        

        /// <summary>
        /// The select brand  "Select {0}:"
        /// </summary>        
        public static readonly long SELECTBRAND = 11001001;

        /// <summary>
        /// The select color  "Select a color:"
        /// </summary>        
        public static readonly long SELECTCOLOR = 11001003;

        /// <summary>
        /// The select mix  "Select a collection of colors:"
        /// </summary>        
        public static readonly long SELECTCOLLLECTION = 11001004;

        /// <summary>
        /// The select product  "Select a product:"
        /// </summary>        
        public static readonly long SELECTPRODUCT = 11001005;

        /// <summary>
        /// The are you sure you want to delete customer  "Are you sure that you want to delete this customer?"
        /// </summary>        
        public static readonly long AREYOUSUREYOUWANTTODELETECUSTOMER = 99000044;

        /// <summary>
        /// The morning clean  "Daily maintenance"
        /// </summary>        
        public static readonly long MORNINGCLEAN = 99000191;

        /// <summary>
        /// The execute morning clean  "Execute morning clean now"
        /// </summary>        
        public static readonly long EXECUTEMORNINGCLEAN = 99000166;

        /// <summary>
        /// The executing morning clean please wait  "Executing morning cleanup, please wait..."
        /// </summary>        
        public static readonly long EXECUTINGMORNINGCLEANPLEASEWAIT = 200000392;

        /// <summary>
        /// The finished morning clean  "Redosat, please close and restart the application. If any issues occur please re-run Daily maintenance."
        /// </summary>        
        public static readonly long FINISHEDMORNINGCLEAN = 99000167;

        /// <summary>
        /// The advanced_servicewindow_clean; Mix2Win Advanced, ServiceWindow - Clean; 22006021
        /// </summary>
        public static readonly long CLEAN = 22006021;

        /// <summary>
        /// ADVANCED_SERVICEWINDOW_HARDRESET= Mix2Win Advanced, ServiceWindow - Hardreset = 22006020;
        /// </summary>
        public static readonly long HARDRESET = 22006020;

        /// <summary>
        /// The advanced_servicewindow_purge; Mix2Win Advanced, ServiceWindow - Purge; 22006022
        /// </summary>
        public static readonly long PURGE = 22006022;

        /// <summary>
        /// The advanced_servicewindow_settings; Mix2Win Advanced, ServiceWindow - Settings; 22006023
        /// </summary>
        public static readonly long SERVICEWINDOW = 22006023;

        /// <summary>
        /// The advanced_servicewindow_machine; Mix2Win Advanced, ServiceWindow - Machine; 22006024
        /// </summary>
        public static readonly long DISPENSERINFO = 22006024;

        /// <summary>
        /// The resume formula  "Resume formula"
        /// </summary>        
        public static readonly long RESUMEFORMULA = 200000445;

        /// <summary>
        /// The stir  "Stir"
        /// </summary>        
        public static readonly long STIR = 200000446;

        /// <summary>
        /// The stir_start_stirrer  "Do you want to start a stir before prepare can be performed?"
        /// </summary>        
        public static readonly long STIRCOL = 200000447;

        /// <summary>
        /// The prepare  "Prepare"
        /// </summary>        
        public static readonly long PREPARE = 200000458;

        /// <summary>
        /// The save correction color  "&lt;B&gt;Save corrected color&lt;/B&gt;, and apply corrections to your colour library for future use"
        /// </summary>
        public static readonly long SAVECORRECTIONCOLOR = 200000462;

        /// <summary>
        /// The are you sure you want to exit  "Are you sure that you want to exit?"
        /// </summary>        
        public static readonly long AREYOUSUREYOUWANTTOEXIT = 99000118;

        /// <summary>
        /// The shutdown windows  "Shutdown Windows"
        /// </summary>        
        public static readonly long SHUTDOWNWINDOWS = 99000195;

        /// <summary>
        /// The barcode scan  "Barcode scan"
        /// </summary>        
        public static readonly long BARCODESCAN = 11001002;

        /// <summary>
        /// The scan enter basepaint code  "Scan or enter the base paint bar code to retrieve the corresponding formulas"
        /// </summary>        
        public static readonly long SCANENTERBASEPAINTCODE = 99000077;

        /// <summary>
        /// The ok  "Ok"
        /// </summary>        
        public static readonly long OK = 99000037;

        /// <summary>
        /// The yes  "Yes"
        /// </summary>        
        public static readonly long YES = 22007001;

        /// <summary>
        /// The no  "No"
        /// </summary>        
        public static readonly long NO = 22007002;

        /// <summary>
        /// The retry  "Retry"
        /// </summary>        
        public static readonly long RETRY = 22007006;

        /// <summary>
        /// The abort  "Abort"
        /// </summary>        
        public static readonly long ABORT = 22007005;

        /// <summary>
        /// The continue  "Continue"
        /// </summary>        
        public static readonly long CONTINUE = 200000396;

        /// <summary>
        /// The records updated successfully  "Record(s) updated successfully"
        /// </summary>        
        public static readonly long RECORDSUPDATEDSUCCESSFULLY = 99000017;

        /// <summary>
        /// The select canister  "Select canister"
        /// </summary>        
        public static readonly long SELECTCANISTER = 99000150;

        /// <summary>
        /// Advanced - caninfo quickview - 22005012
        /// </summary>
        public static readonly long QUICKVIEW = 22005012;

        /// <summary>
        /// Advanced - caninfo machinelayout - 22005014
        /// </summary>
        public static readonly long MACHINELAYOUT = 22005014;

        /// <summary>
        /// Advanced - caninfo cancontent - 22005015
        /// </summary>
        public static readonly long CANCONTENT = 22005015;

        /// <summary>
        /// Advanced - caninfo candetails - 22005013
        /// </summary>
        public static readonly long CANDETAILS = 22005013;

        /// <summary>
        /// The advanced_caninfo_manualnkm; Mix2Win Advanced, Caninfo - Manual NKM - 22005011
        /// </summary>
        public static readonly long MANUALTINTING = 22005011;

        /// <summary>
        /// The enter and confirm password  "Enter and confirm password"
        /// </summary>        
        public static readonly long ENTERPASSWORD = 99000181;

        /// <summary>
        /// The refill with volume  "Refill with specified volume"
        /// </summary>        
        public static readonly long REFILLWITHVOLUME = 99000090;

        /// <summary>
        /// The set volumeto  "Set volume to"
        /// </summary>        
        public static readonly long SETVOLUMETO = 99000091;

        /// <summary>
        /// The advanced_caninfo_refill; Mix2Win Advanced, Caninfo - Refill - 22002032
        /// </summary>
        public static readonly long REFILL = 22002032;

        /// <summary>
        /// The refill ask for counter fit codes; Ask for counter fit codes - 200000382
        /// </summary>
        public static readonly long REFILLASKFORCOUNTERFITCODES = 200000382;

        /// <summary>
        /// The package code  "Package code"
        /// </summary>        
        public static readonly long PACKAGECODE = 200000383;

        /// <summary>
        /// The enter colorant authentication code correctly  "Please enter the correct authentication code for {0}. You can find it on the label"
        /// </summary>        
        public static readonly long ENTERCOLORANTAUTHENTICATIONCODECORRECTLY = 200000384;

        /// <summary>
        /// The canister; Mix2Win Advanced, Caninfo - Canister; 22005007/ 99003381
        /// </summary>
        public static readonly long CANISTER = 22005007;

        /// <summary>
        /// The colorant; Mix2Win Advanced, Caninfo - Colorant; 22005022
        /// </summary>
        public static readonly long COLORANT = 22005022;

        /// <summary>
        /// The min; Min; 99000088
        /// </summary>
        public static readonly long MIN = 99000088;

        /// <summary>
        /// The max; Max; 99000087
        /// </summary>
        public static readonly long MAX = 99000087;

        /// <summary>
        /// The advanced_caninfo_volpower_volume; Mix2Win Advanced, Caninfo - Volume; 17000024
        /// </summary>
        public static readonly long VOLUME = 17000024;        

        /// <summary>
        /// The menu  "Menu"
        /// </summary>        
        public static readonly long MENU = 16001001;

        /// <summary>
        /// The basepaint  "Base paint"
        /// </summary>        
        public static readonly long BASEPAINT = 99000005;

        /// <summary>
        /// The list of basepaints  "List of Base paints"
        /// </summary>        
        public static readonly long LISTOFBASEPAINTS = 11001031;

        /// <summary>
        /// The can size  "Can Size"
        /// </summary>        
        public static readonly long CANSIZE = 21001029;

        /// <summary>
        /// The list of can sizes  "List of Can Sizes"
        /// </summary>        
        public static readonly long LISTOFCANSIZES = 21001019;        
        
        /// <summary>
        /// The list of collections  "List of Collections"
        /// </summary>        
        public static readonly long LISTOFCOLLECTIONS = 11001030;
        
        /// <summary>
        /// The list of colors  "List of Colors"
        /// </summary>        
        public static readonly long LISTOFCOLORS = 11001006;

        /// <summary>
        /// The name  "Name"
        /// </summary>        
        public static readonly long NAME = 15002001;

        /// <summary>
        /// The color number1  "Color number"
        /// </summary>        
        public static readonly long COLORNUMBER1 = 11003012;

        /// <summary>
        /// The color number2  "Color No"
        /// </summary>        
        public static readonly long COLORNUMBER2 = 11003013;

        /// <summary>
        /// The color  "Color"
        /// </summary>        
        public static readonly long COLOR = 99000002;

        /// <summary>
        /// The collection  "Collection"
        /// </summary>        
        public static readonly long COLLECTION = 99000003;

        /// <summary>
        /// The product  "Product"
        /// </summary>        
        public static readonly long PRODUCT = 99000004;

        /// <summary>
        /// The list of products  "List of Products"
        /// </summary>        
        public static readonly long LISTOFPRODUCTS = 11001029;

        /// <summary>
        /// The streetadress  "Street Address"
        /// </summary>        
        public static readonly long STREETADRESS = 15002002;

        /// <summary>
        /// The official name  "Official name"
        /// </summary>        
        public static readonly long OFFICIALNAME = 15002003;

        /// <summary>
        /// The city  "City"
        /// </summary>        
        public static readonly long CITY = 15002004;

        /// <summary>
        /// The zipcode  "ZIP Code"
        /// </summary>        
        public static readonly long ZIPCODE = 15002005;

        /// <summary>
        /// The phone  "Phone"
        /// </summary>        
        public static readonly long PHONE = 15002006;

        /// <summary>
        /// The fax  "Fax"
        /// </summary>        
        public static readonly long FAX = 15002007;

        /// <summary>
        /// The email  "E-mail"
        /// </summary>        
        public static readonly long EMAIL = 15002008;

        /// <summary>
        /// The contact  "Contact"
        /// </summary>        
        public static readonly long CONTACT = 15002009;

        /// <summary>
        /// The comment  "Comment"
        /// </summary>        
        public static readonly long COMMENT = 15002010;

        /// <summary>
        /// The comments  "Comments"
        /// </summary>        
        public static readonly long COMMENTS = 11001047;

        /// <summary>
        /// The color comments  "Color comments"
        /// </summary>        
        public static readonly long COLORCOMMENTS = 99000173;

        /// <summary>
        /// The customer  "Customer"
        /// </summary>        
        public static readonly long CUSTOMER = 99000015;

        /// <summary>
        /// The list of customers  "List of Customers"
        /// </summary>        
        public static readonly long LISTOFCUSTOMERS = 21001020;

        /// <summary>
        /// The modify customer
        /// </summary>
        public static readonly long MODIFYCUSTOMER = 200000465;

        /// <summary>
        /// The base volume; Base Volume; 17000026
        /// </summary>
        public static readonly long BASEVOLUME = 17000026;

        /// <summary>
        /// The colorants volume; Colorants; 17000025
        /// </summary>
        public static readonly long COLORANTSVOLUME = 17000025;

        /// <summary>
        /// The total volume; Total Volume; 17000018
        /// </summary>
        public static readonly long TOTALVOLUME = 17000018;        

        /// <summary>
        /// The description  "Description"
        /// </summary>        
        public static readonly long DESCRIPTION = 16005003;

        /// <summary>
        /// The signature  "Signature:"
        /// </summary>        
        public static readonly long SIGNATURE = 17000047;

        /// <summary>
        /// The color code  "Color code"
        /// </summary>        
        public static readonly long COLORCODE = 99000183;

        /// <summary>
        /// The cans  "Cans: "
        /// </summary>        
        public static readonly long CANS = 17000003;

        /// <summary>
        /// The of  " of "
        /// </summary>        
        public static readonly long OF = 17000015;

        /// <summary>
        /// The lab meas  "Measured"
        /// </summary>        
        public static readonly long LABMEAS = 12001064;

        /// <summary>
        /// The lab item  "Item"
        /// </summary>        
        public static readonly long LABITEM = 12001065;

        /// <summary>
        /// The lab original  "Original"
        /// </summary>        
        public static readonly long LABORIGINAL = 200000107;

        /// <summary>
        /// The lab recipe  "Recipe"
        /// </summary>        
        public static readonly long LABRECIPE = 200000108;

        /// <summary>
        /// The d65  "D65 "
        /// </summary>        
        public static readonly long D65 = 12001067;

        /// <summary>
        /// The de  "DE "
        /// </summary>        
        public static readonly long DE = 12001066;

        /// <summary>
        /// The l  "L "
        /// </summary>        
        public static readonly long L = 200000347;

        /// <summary>
        /// The a  "A "
        /// </summary>        
        public static readonly long A = 12001068;

        /// <summary>
        /// The b  "B "
        /// </summary>        
        public static readonly long B = 200000348;

        /// <summary>
        /// The a10 Measurement Illuminant
        /// </summary>
        public static readonly long ILLUMINANTA = 200000464;

        /// <summary>
        /// The tl 84  "TL84 "
        /// </summary>        
        public static readonly long TL84 = 12001069;

        /// <summary>
        /// The select spectro options  "Select Spectrophotometer Options"
        /// </summary>        
        public static readonly long SELECTSPECTROOPTIONS = 12001009;

        /// <summary>
        /// The measurement type  "Measurement type"
        /// </summary>        
        public static readonly long MEASUREMENTTYPE = 12001010;

        /// <summary>
        /// The return collection colors  "Collection colors"
        /// </summary>        
        public static readonly long RETURNCOLLECTIONCOLORS = 12001011;

        /// <summary>
        /// The return calculated recipes
        /// </summary>
        public static readonly long RETURNCALCULATEDRECIPES = 12001012;

        /// <summary>
        /// The both  "Both"
        /// </summary>        
        public static readonly long BOTH = 12001013;

        /// <summary>
        /// The terms and conditions - ALL - 200000467
        /// </summary>
        public static readonly long ALL = 200000467;

        /// <summary>
        /// Message written in measurement log where a free text input string is used instead of string from collection.
        /// </summary>
        public static readonly long ColorMatchFreeText = 200000485;

        /// <summary>
        /// The heading of color match measurements in the history grid on the summary screen.
        /// </summary>
        public static readonly long MatchColor = 200000487;

        /// <summary>
        /// The low  "Low"
        /// </summary>        
        public static readonly long LOW = 12001032;

        /// <summary>
        /// The medium  "Medium"
        /// </summary>        
        public static readonly long MEDIUM = 12001033;

        /// <summary>
        /// The high  "High"
        /// </summary>        
        public static readonly long HIGH = 12001034;

        /// <summary>
        /// The gloss level  "Gloss(MGU)"
        /// </summary>        
        public static readonly long GLOSSLEVEL = 12001018;

        /// <summary>
        /// The alternate color names  "Alternate Color Names"
        /// </summary>        
        public static readonly long ALTERNATECOLORNAMES = 17000028;

        /// <summary>
        /// The spectro is translucent color  "Is transparent color?"
        /// </summary>        
        public static readonly long SPECTROISTRANSLUCENTCOLOR = 200000431;

        /// <summary>
        /// The spectro select background  "Select Background"
        /// </summary>        
        public static readonly long SPECTROSELECTBACKGROUND = 200000432;

        /// <summary>
        /// The spectro background  "Background"
        /// </summary>        
        public static readonly long SPECTROBACKGROUND = 200000433;

        /// <summary>
        /// The spectro layer thickness  "Layerthickness(μm)"
        /// </summary>        
        public static readonly long SPECTROLAYERTHICKNESS = 200000434;

        /// <summary>
        /// The percentage  "Percentage"
        /// </summary>        
        public static readonly long PERCENTAGE = 200000442;

        /// <summary>
        /// The sort by name  "Sort by name"
        /// </summary>        
        public static readonly long SORTBYNAME = 22006025;

        /// <summary>
        /// The sort by position  "Sort by position"
        /// </summary>        
        public static readonly long SORTBYPOSITION = 22006026;

        /// <summary>
        /// The last week  "Last week"
        /// </summary>        
        public static readonly long LASTWEEK = 21001006;

        /// <summary>
        /// The last month  "Last month"
        /// </summary>        
        public static readonly long LASTMONTH = 21001007;

        /// <summary>
        /// The recoverables  "Left overs"
        /// </summary>        
        public static readonly long RECOVERABLES = 21001033;

        /// <summary>
        /// The recover paint  "Use left over"
        /// </summary>        
        public static readonly long RECOVERPAINT = 21001034;

        /// <summary>
        /// The from date  "From"
        /// </summary>        
        public static readonly long FROMDATE = 21001001;

        /// <summary>
        /// The to date  "To"
        /// </summary>        
        public static readonly long TODATE = 21001002;

        /// <summary>
        /// The delivery date  "Delivery date"
        /// </summary>        
        public static readonly long DELIVERYDATE = 21001022;

        /// <summary>
        /// The diff recipe dispensed  "Another color/base/can is dispensed than the color/base/can the left over belongs to. Continuing will mix/dispense another color"
        /// </summary>        
        public static readonly long DIFFRECIPEDISPENSED = 200000234;

        /// <summary>
        /// The recoverable cans  "left over cans"
        /// </summary>        
        public static readonly long RECOVERABLECANS = 200000235;

        /// <summary>
        /// The recoverable id  "left over ID"
        /// </summary>        
        public static readonly long RECOVERABLEID = 200000236;

        /// <summary>
        /// The base translation key
        /// </summary>
        public static readonly long BASE = 20000001;

        /// <summary>
        /// The brand  "Brand"
        /// </summary>        
        public static readonly long BRAND = 99000001;

        /// <summary>
        /// The history search recipes  "Find and repeat customer order"
        /// </summary>        
        public static readonly long HISTORYSEARCHRECIPES = 21001003;

        /// <summary>
        /// The select cans for recovery  "Select cans for leftovers"
        /// </summary>        
        public static readonly long SELECTCANSFORRECOVERY = 21001015;

        /// <summary>
        /// The writerecoveryidoncan; Mix2Win Next, recovery; Write Recovery Id on Can; 21001016
        /// </summary>
        public static readonly long WriteRecoveryIdOnCan = 21001016;

        /// <summary>
        /// The undo deilvery recoverable question  "Do you really want to downgrade '{0}' (delivery {1}) to '{2}'?"
        /// </summary>        
        public static readonly long UNDODELIVERYRECOVERABLEQUESTION = 21001014;

        /// <summary>
        /// The undo recovery  "Do you want to mark the left over as partial used?"
        /// </summary>        
        public static readonly long UNDORECOVERY = 200000233;

        /// <summary>
        /// The take recoverable from shelves  "Take the paint with ID {0} and size {1} from the shelves and click continue to remove it from the recovery inventory"
        /// </summary>        
        public static readonly long TAKERECOVERABLEFROMSHELVES = 21001018;

        /// <summary>
        /// The ask recover same recipe  "Do you want to recover paint with ID '{0}'?"
        /// </summary>        
        public static readonly long ASKRECOVERSAMERECIPE = 21001024;

        /// <summary>
        /// The ask recover same recipe dispense rest  "If you don't recover now the color will queued in the dispense queue. Do you really want to recover '{0}'?"
        /// </summary>        
        public static readonly long ASKRECOVERSAMERECIPEDISPENSEREST = 21001025;

        /// <summary>
        /// The ask recover correct recipe recoverable  "Do you want to recover paint with ID '{0}' ?"
        /// </summary>        
        public static readonly long ASKRECOVERCORRECTRECIPERECOVERABLE = 21001026;

        /// <summary>
        /// The ask recover correct recipe recoverable dispense rest  "Do you want to recover paint with ID '{0}' if yes the rest will be added to the dispense queue."
        /// </summary>        
        public static readonly long ASKRECOVERCORRECTRECIPERECOVERABLEDISPENSEREST = 21001027;

        /// <summary>
        /// The reused items removed from stock  "Left over removed."
        /// </summary>        
        public static readonly long REUSEDITEMSREMOVEDFROMSTOCK = 21001028;

        /// <summary>
        /// The canister details  "Canister details"
        /// </summary>        
        public static readonly long CANISTERDETAILS = 22005002;

        /// <summary>
        /// Translation key description "CanisterId"
        /// </summary>
        public static readonly long CANISTERID = 22005003;

        /// <summary>
        /// The colorant levels  "Colorant Levels"
        /// </summary>        
        public static readonly long COLORANTLEVELS = 22005004;

        /// <summary>
        /// The current volume  "Current volume"
        /// </summary>        
        public static readonly long CURRENTVOLUME = 22005006;

        /// <summary>
        /// The no of bottles  "No. of Bottles"
        /// </summary>        
        public static readonly long NROFBOTTLES = 22005005;

        /// <summary>
        /// The enter colorant volume  "Please enter colorant volume (ml):"
        /// </summary>        
        public static readonly long ENTERCOLORANTVOLUME = 99000086;

        /// <summary>
        /// The select tinting system  "Select tinting system type"; 200000342
        /// </summary>        
        public static readonly long SELECTTINTINGSYSTEM = 200000342;

        /// <summary>
        /// The config  "Capacity"
        /// </summary>        
        public static readonly long CONFIG = 99000099;

        /// <summary>
        /// The create  "Create"
        /// </summary>        
        public static readonly long CREATE = 99000100;

        /// <summary>
        /// The tools  "Tools"
        /// </summary>        
        public static readonly long TOOLS = 99000101;

        /// <summary>
        /// The info  "Information"
        /// </summary>        
        public static readonly long INFO = 99000103;

        /// <summary>
        /// The update  "Update"
        /// </summary>        
        public static readonly long UPDATE = 99000102;

        /// <summary>
        /// The created colors  "Created colors"
        /// </summary>        
        public static readonly long CREATEDCOLORS = 17000099;        

        /// <summary>
        /// The specify color details  "Specify color details"
        /// </summary>        
        public static readonly long SPECIFYCOLORDETAILS = 20000027;

        /// <summary>
        /// The set color details  "Set color details"
        /// </summary>        
        public static readonly long SETCOLORDETAILS = 20000028;

        /// <summary>
        /// The price  "Price"
        /// </summary>        
        public static readonly long PRICE = 12001015;

        /// <summary>
        /// The price group  "Price group"
        /// </summary>
        public static readonly long PRICEGROUP = 17000046;

        /// <summary>
        /// The price level  "Price level"
        /// </summary>
        public static readonly long PriceLevel = 200000486;

        /// <summary>
        /// The handling  "Handling"
        /// </summary>
        public static readonly long HANDLING = 17000022;

        /// <summary>
        /// The vat  "VAT"
        /// </summary>
        public static readonly long VAT = 17000023;

        /// <summary>
        /// The purchase freight  "Purchase/Freight"; 200000112
        /// </summary>
        public static readonly long PURCHASEFREIGHT = 200000112;

        /// <summary>
        /// The financial charges  "Financial charges"; 200000113
        /// </summary>
        public static readonly long FINANCIALCHARGES = 200000113;

        /// <summary>
        /// The total price  "Total price"
        /// </summary>
        public static readonly long TOTALPRICE = 17000017;

        /// <summary>
        /// The recommended price  "Recommended price"
        /// </summary>
        public static readonly long RECOMMENDEDPRICE = 17000048;

        /// <summary>
        /// The maximum price  "Rounded maximum price"
        /// </summary>
        public static readonly long MAXIMUMPRICE = 17000049;

        /// <summary>
        /// The price per colorant  "Price per colorant"
        /// </summary>
        public static readonly long PRICEPERCOLORANT = 17000085;

        /// <summary>
        /// The discount percent; Discount (%); 17000093
        /// </summary>
        public static readonly long DISCOUNTPERCENT = 17000093;

        /// <summary>
        /// The discount; Discount; 17000091
        /// </summary>
        public static readonly long DISCOUNT = 17000091;

        /// <summary>
        /// The margin_incentive; You would earn; 17000086
        /// </summary>
        public static readonly long MARGIN = 17000086;        

        /// <summary>
        /// The color does not exist  "Color does not exist"
        /// </summary>        
        public static readonly long COLORDOESNOTEXIST = 11003001;

        /// <summary>
        /// The no match found  "No Match found"
        /// </summary>        
        public static readonly long NOMATCHFOUND = 11001025;

        /// <summary>
        /// The no recipe found  "No Recipe found"
        /// </summary>        
        public static readonly long NORECIPEFOUND = 99000139;

        /// <summary>
        /// The recipe could not be calculated  "Recipe could not be calculated."
        /// </summary>        
        public static readonly long RECIPECOULDNOTBECALCULATED = 17000088;

        /// <summary>
        /// The language  "Language"
        /// </summary>        
        public static readonly long LANGUAGE = 99000095;

        /// <summary>
        /// The language settings  "Language Settings"
        /// </summary>        
        public static readonly long LANGUAGESETTINGS = 16008001;

        /// <summary>
        /// The security settings  "Security Settings"
        /// </summary>        
        public static readonly long SECURITYSETTINGS = 16018003;

        /// <summary>
        /// The username  "Username"
        /// </summary>        
        public static readonly long USERNAME = 10001003;

        /// <summary>
        /// The role Translation - 16018005
        /// </summary>
        public static readonly long ROLENAME = 16018005;

        /// <summary>
        /// The password  "Password"
        /// </summary>        
        public static readonly long PASSWORD = 99000182;

        /// <summary>
        /// The level  "Level"
        /// </summary>        
        public static readonly long LEVEL = 16018001;

        /// <summary>
        /// The delete current user  "Are you sure that you want to delete this user?"
        /// </summary>        
        public static readonly long DELETECURRENTUSER = 99000027;

        /// <summary>
        /// The updated current user  "User updated successfully"
        /// </summary>        
        public static readonly long UPDATEDCURRENTUSER = 16018007;

        /// <summary>
        /// The deleted current user
        /// </summary>
        public static readonly long DELETEDCURRENTUSER = 16018008;

        /// <summary>
        /// The invalid username pass  "Invalid username and password"
        /// </summary>        
        public static readonly long INVALIDUSERNAMEPASSWORD = 10001006;

        /// <summary>
        /// The login  "Login"
        /// </summary>        
        public static readonly long LOGIN = 10001001;

        /// <summary>
        /// The enter username pass  "Please enter username and password"
        /// </summary>        
        public static readonly long ENTERUSERNAMEPASSWORD = 10001005;

        /// <summary>
        /// The are you sure you want to logout  "Are you sure that you want to logout?"
        /// </summary>        
        public static readonly long AREYOUSUREYOUWANTTOLOGOUT = 99000043;

        /// <summary>
        /// The lo go ut  "Logout"
        /// </summary>        
        public static readonly long LOGOUT = 99000113;

        /// <summary>
        /// The logout or quit  "Logout/ Quit"; 200000100
        /// </summary>        
        public static readonly long LOGOUTORQUIT = 200000100;

        /// <summary>
        /// The cust recipe; Do you want to save the recipe for this color?; 17000012
        /// </summary>
        public static readonly long CUSTRECIPE = 17000012;

        /// <summary>
        /// The adjust; Adjust; 17000053
        /// </summary>
        public static readonly long ADJUST = 17000053;

        /// <summary>
        /// The correct; Correct; 17000060
        /// </summary>
        public static readonly long CORRECT = 17000060;

        /// <summary>
        /// The mistint; Mistint; 17000079
        /// </summary>
        public static readonly long MISTINT = 17000079;

        /// <summary>
        /// The changebase; Change base; 17000098
        /// </summary>
        public static readonly long CHANGEBASE = 17000098;

        /// <summary>
        /// The clear; Clear; 17000070
        /// </summary>
        public static readonly long CLEAR = 17000070;

        /// <summary>
        /// The change; Change; 17000069
        /// </summary>
        public static readonly long CHANGE = 17000069;

        /// <summary>
        /// The selected job has started  "Selected job has started, please refresh your queue"
        /// </summary>        
        public static readonly long SELECTEDJOBHASSTARTED = 22002013;

        /// <summary>
        /// The dosing job completed  "Dispensing job completed"
        /// </summary>        
        public static readonly long DOSINGJOBCOMPLETED = 99000154;

        /// <summary>
        /// The abort files sent to udc pc client  "Operation aborted. Please refill and clean the dispenser. If must, repeat the operation"
        /// </summary>        
        public static readonly long ABORTFILESENTTOUDCPCLIENT = 22002007;

        /// <summary>
        /// The command aborted during execution; Advanced_Commands_abort_command_aborted_during_execution; 103000000005
        /// </summary>
        public static readonly long COMMANDABORTEDDURINGEXECUTION = 103000000005;

        /// <summary>
        /// The dispenser has less canisters abort  "<B>Can not dispense this color.</B><BR/><BR/>No sufficient amount of colorant in the machine. Please refill."
        /// </summary>        
        public static readonly long DISPENSERHASLESSCANISTERSABORT = 99000142;

        /// <summary>
        /// The dispenser has less canisters reselect  "<B>Can not dispense this color.</B><BR/><BR/> No sufficient amount of colorant in selected machine. Please refill or select in another machine."
        /// </summary>        
        public static readonly long DISPENSERHASLESSCANISTERSRESELECT = 99000143;

        /// <summary>
        /// The dispenser minimum dose amount violation; Can not dispense this color; 200000389
        /// </summary>
        public static readonly long DISPENSERMINIMUMDOSEAMOUNTVIOLATION = 200000389;

        /// <summary>
        /// The please refill canister  "<B>Please refill the colorant!</B><BR/><BR/> Click OK to select another machine or click Cancel to wait for the current job to dispense."
        /// </summary>        
        public static readonly long PLEASEREFILLCANISTERS = 99000144;

        /// <summary>
        /// The please refill canisters min level; Please refill, Colorant print date has passed; 200000457
        /// </summary>
        public static readonly long PLEASEREFILLCANISTERSMINLEVEL = 200000457;

        /// <summary>
        /// The entered colorant amount is greater then available  "<B>Not enough colourant!</B><BR/>Click ok to select another machine or click Cancel to wait for the current job to dispense."
        /// </summary>        
        public static readonly long ENTEREDCOLORANTAMOUNTISGREATERTHENAVAILABLE = 17000038;

        /// <summary>
        /// The total colorantamount is to mush  "Total colorant amount is to much, please reduce amount of colorant in main tab"
        /// </summary>        
        public static readonly long TOTALCOLORANTAMOUNTISTOMUCH = 20000026;


        /// <summary>
        /// The recipe  "Mix recipe"
        /// </summary>        
        public static readonly long RECIPE = 17000037;

        /// <summary>
        /// The original recipe  "Original recipe"
        /// </summary>        
        public static readonly long ORIGINALRECIPE = 17000039;

        /// <summary>
        /// The new recipe  "New recipe"
        /// </summary>        
        public static readonly long NEWRECIPE = 17000040;

        /// <summary>
        /// The colorant combo violation  "Not compatible colorants! If continued the result might be unsatisfied. Press cancel to remove the colorant not recommended."
        /// </summary>        
        public static readonly long COLORANTCOMBOVIOLATION = 200000101;

        /// <summary>
        /// The colorant level violation  "Only Mid Tone or lower levels are recommended. If continued the result might be unsatisfied. Press Cancel to remove the colorant not recommended"
        /// </summary>        
        public static readonly long COLORANTLEVELVIOLATION = 200000102;

        /// <summary>
        /// The invalid colorant used  "Incompatible colorant(s) used!"
        /// </summary>        
        public static readonly long INVALIDCOLORANTUSED = 200000103;

        /// <summary>
        /// The too many colorants used  "Too many colorants used!"
        /// </summary>        
        public static readonly long TOOMANYCOLORANTSUSED = 200000104;

        /// <summary>
        /// The total colorant amount is to low  "The total colorant amount is too low."
        /// </summary>        
        public static readonly long TOTALCOLORANTAMOUNTISTOLOW = 200000105;

        /// <summary>
        /// The color changed press enter for new recipe  "New colorants has been added, please press ENTER to create a mix"
        /// </summary>        
        public static readonly long COLORCHANGEDPRESSENTERFORNEWRECIPE = 17000057;

        /// <summary>
        /// The measured color; The measured Color.; 200000106
        /// </summary>
        public static readonly long MEASUREDCOLOR = 200000106;

        /// <summary>
        /// The dispense diff  "Dispensed difference"
        /// </summary>        
        public static readonly long DISPENSEDIFF = 17000075;

        /// <summary>
        /// The delta recipe  "Delta Recipe"
        /// </summary>        
        public static readonly long DELTARECIPE = 17000065;

        /// <summary>
        /// The orginal vsmeasured color  "Original vs Measured Color"
        /// </summary>        
        public static readonly long ORIGINALVSMEASUREDCOLOR = 17000067;

        /// <summary>
        /// The measured vscalculated color  "Measured vs Calculated Color"
        /// </summary>        
        public static readonly long MEASUREDVSCALCULATEDCOLOR = 17000068;

        /// <summary>
        /// The mistint recipe  "Mistint Recipe"
        /// </summary>        
        public static readonly long MISTINTRECIPE = 17000082;

        /// <summary>
        /// The match new color; "The formula for your measured color or collection color"; 17001004
        /// </summary>
        public static readonly long MATCHNEWCOLOR = 17001004;

        /// <summary>
        /// The modify color - The formula for your measured color or collection color.; 17001006
        /// </summary>
        public static readonly long MODIFYCOLOR = 17001006;

        /// <summary>
        /// The correct color; The formula for your measured color or collection color.; 17001007
        /// </summary>
        public static readonly long CORRECTCOLOR = 17001007;

        /// <summary>
        /// The use as spectro to find a color; Use Spectro to find a color; 17001005
        /// </summary>
        public static readonly long USEASPECTROTOFINDACOLOR = 17001005;

        /// <summary>
        /// The change the color is selected; I want to change a selected color.; 17001021
        /// </summary>
        public static readonly long CHANGETHECOLORISELECTED = 17001021;

        /// <summary>
        /// The change the color is mixed; I want to change a color I just made.; 17001022
        /// </summary>
        public static readonly long CHANGETHECOLORIMIXED = 17001022;

        /// <summary>
        /// The color in can does not match color selected; The color currently in my can does not match my color.; 17001017
        /// </summary>
        public static readonly long COLORINCANDOESNOTMATCHCOLORSELECTED = 17001017;

        /// <summary>
        /// The find out if dosed can can be changed; I want to find out if my color can be changed back or forward.; 17001018
        /// </summary>
        public static readonly long FINDOUTIFDOSEDCANCANBECHANGED = 17001018;

        /// <summary>
        /// The i want to change the color in can to match other color; I want to change a color that is already made/in a can.; 17001019
        /// </summary>
        public static readonly long IWANTTOCHANGETHECOLORINCANTOMATCHOTHERCOLOR = 17001019;

        /// <summary>
        /// The use spectro to change color to match measured sample; Use Spectro to change a color to a measured color.; 17001023
        /// </summary>
        public static readonly long USESPECTROTOCHANGECOLORTOMATCHMEASUREDSAMPLE = 17001023;

        /// <summary>
        /// The dispenser can not dose job due to missing colorants; The dispenser did not have enough colorant to dispense the color.; 17000034
        /// </summary>
        public static readonly long DISPENSERCANNOTDOSEJOBDUETOMISSINGCOLORANTS = 17000034;

        /// <summary>
        /// The manual make it lighter darker; Use Manual to Lighter or Darken color; 17001008
        /// </summary>
        public static readonly long MANUALMAKEITLIGHTERDARKER = 17001008;

        /// <summary>
        /// The manual change color hue; Use Manual to Change Color Hue; 17001010
        /// </summary>
        public static readonly long MANUALCHANGECOLORHUE = 17001010;

        /// <summary>
        /// The manual change color hue and light dark; Use Manual to Change Color Hue and Lighter or Darkness; 17001012
        /// </summary>
        public static readonly long MANUALCHANGECOLORHUEANDLIGHTDARK = 17001012;

        /// <summary>
        /// The use another base paint; Change the base paint of the color; 17001014
        /// </summary>
        public static readonly long USEANOTHERBASEPAINT = 17001014;

        /// <summary>
        /// The automatically adjust to match different color; "Modify the color to match a different color, e.g. RAL ® or Pantone ® "; 17001016
        /// </summary>
        public static readonly long AUTOMATICALLYADJUSTTOMATCHDIFFERENTCOLOR = 17001016;

        /// <summary>
        /// The find out if i can use another base paint; Investigate if i can use another base paint; 17001015
        /// </summary>
        public static readonly long FINDOUTIFICANUSEANOTHERBASEPAINT = 17001015;

        /// <summary>
        /// The change colorant amounts directly or by slider; Change the colorant amounts directly or by slider; 17001013
        /// </summary>
        public static readonly long CHANGECOLORANTAMOUNTSDIRECTLYORBYSLIDER = 17001013;

        /// <summary>
        /// The edit colorant amounts directly; Edit the colorants manually; 17001011
        /// </summary>
        public static readonly long EDITCOLORANTAMOUNTSDIRECTLY = 17001011;

        /// <summary>
        /// The use as slider to make color lighther or darker; Use as slider to make color lighter or darker; 17001009
        /// </summary>
        public static readonly long USEASLIDERTOMAKECOLORLIGHTHERORDARKER = 17001009;

        /// <summary>
        /// The original base  "Original Base"
        /// </summary>        
        public static readonly long ORIGINALBASE = 17000089;

        /// <summary>
        /// The new base  "New Base"
        /// </summary>        
        public static readonly long NEWBASE = 17000090;

        /// <summary>
        /// The base paint changed warning  "Recommended base paints:"
        /// </summary>        
        public static readonly long BASEPAINTCHANGEDWARNING = 17000061;

        /// <summary>
        /// The custom  "Custom"
        /// </summary>        
        public static readonly long CUSTOM = 200000109;

        /// <summary>
        /// The my color  "My color"
        /// </summary>        
        public static readonly long MYCOLOR = 17000100;

        /// <summary>
        /// The last measurement  "Last Measurement"
        /// </summary>        
        public static readonly long LASTMEASUREMENT = 17000073;

        /// <summary>
        /// The other; Customer Role; Other; 19002076
        /// </summary>
        public static readonly long OTHER = 19002076;

        /// <summary>
        /// The enter delivery comment  "Enter delivery comment"
        /// </summary>        
        public static readonly long ENTERDELIVERYCOMMENT = 99000054;

        /// <summary>
        /// The enter order reference  "Please enter order reference"
        /// </summary>        
        public static readonly long ENTERORDERREFERENCE = 99000065;

        /// <summary>
        /// The shop assistant; Customer Role; Shop assistant; 19002026
        /// </summary>
        public static readonly long SHOPASSISTANT = 19002026;
        
        /// <summary>
        /// The remote measurements  "Remote measurements"
        /// </summary>        
        public static readonly long REMOTEMEASUREMENTS = 12001037;

        /// <summary>
        /// The clear remote  "Clear remote"
        /// </summary>        
        public static readonly long CLEARREMOTE = 12001038;

        /// <summary>
        /// The remote measurements cleared  "Remote measurements cleared."
        /// </summary>        
        public static readonly long REMOTEMEASUREMENTSCLEARED = 12001055;

        /// <summary>
        /// The remote measurements cleared failed  "Failed to clear remote measurements."
        /// </summary>        
        public static readonly long REMOTEMEASUREMENTSCLEAREDFAILED = 12001056;

        /// <summary>
        /// The installer brand settings  "Brand update settings"
        /// </summary>        
        public static readonly long BRANDSETTINGS = 200000341;

        /// <summary>
        /// The extracting archive  "Extracting archive.."
        /// </summary>        
        public static readonly long EXTRACTINGARCHIVE = 200000110;

        /// <summary>
        /// The importing the database  "Importing the database.."
        /// </summary>        
        public static readonly long IMPORTINGDATABASE = 200000111;

        /// <summary>
        /// The importing database failed; Importing database failed., Importing the database failed..; 19003004
        /// </summary>
        public static readonly long IMPORTINGDATABASEFAILED = 19003004;

        /// <summary>
        /// The add or update brand "Add or update brand"
        /// </summary>
        public static readonly long ADDORUPDATEBRAND = 16002037;

        /// <summary>
        /// The cln import succesfull; Colorant list successfully imported.; 19003001
        /// </summary>
        public static readonly long SUCCESSFULLYIMPORTED = 19003001;

        /// <summary>
        /// The run partial update  "Extracting partial update file"
        /// </summary>        
        public static readonly long RUNPARTIALUPDATE = 200000115;

        /// <summary>
        /// The partial update executing  "Partial update in progress ..."
        /// </summary>        
        public static readonly long PARTIALUPDATEEXECUTING = 200000116;

        /// <summary>
        /// The partial update succesful  "Partial update succeeded"
        /// </summary>        
        public static readonly long PARTIALUPDATESUCCESFUL = 200000117;

        /// <summary>
        /// The partial update failed  "Partial update failed"
        /// </summary>        
        public static readonly long PARTIALUPDATEFAILED = 200000118;

        /// <summary>
        /// The partial update failed but restore attempted  "Restore attempted after failed update"
        /// </summary>        
        public static readonly long PARTIALUPDATEFAILEDBUTRESTOREATTEMPTED = 200000232;

        /// <summary>
        /// The succeeded  "Succeeded."
        /// </summary>        
        public static readonly long SUCCEEDED = 200000243;

        /// <summary>
        /// The brand update type  "Brand update type:"
        /// </summary>        
        public static readonly long BRANDUPDATETYPE = 200000244;

        /// <summary>
        /// The brand update in progress  "Brand update in progress ..."
        /// </summary>        
        public static readonly long BRANDUPDATEINPROGRESS = 200000245;

        /// <summary>
        /// The ask user to update brands  "A brand update is in progress. Do you want to cancel the update or continue with the brand update?"
        /// </summary>        
        public static readonly long ASKUSERTOUPDATEBRANDS = 200000246;

        /// <summary>
        /// The failed  "Failed."
        /// </summary>        
        public static readonly long FAILED = 200000247;

        /// <summary>
        /// The full update  "Run full update"
        /// </summary>        
        public static readonly long FULLUPDATE = 200000248;

        /// <summary>
        /// The partial update  "Run partial update"
        /// </summary>        
        public static readonly long PARTIALUPDATE = 200000249;

        /// <summary>
        /// The brand update started  "Brand Update"
        /// </summary>        
        public static readonly long BRANDUPDATESTARTED = 99000120;

        /// <summary>
        /// The brand order  "Sort brands"
        /// </summary>        
        public static readonly long BRANDORDER = 200000339;

        /// <summary>
        /// The set brand order  "Sort brands"
        /// </summary>        
        public static readonly long SETBRANDORDER = 200000340;

        /// <summary>
        /// The import v18 user data  "Import v1.8 user data"
        /// </summary>        
        public static readonly long IMPORTV18USERDATA = 200000239;

        /// <summary>
        /// The partial update already imported  "Already Imported"
        /// </summary>        
        public static readonly long PARTIALUPDATEALREADYIMPORTED = 200000119;

        /// <summary>
        /// The major version mismatch  "Version Mismatch. Unable to import update."
        /// </summary>        
        public static readonly long MAJORVERSIONMISMATCH = 200000120;

        /// <summary>
        /// The mix2win brand not found  "Mix2Win brand not found to perform update"
        /// </summary>        
        public static readonly long MIX2WINBRANDNOTFOUND = 200000121;

        /// <summary>
        /// The cans done; Cans done; 99000076
        /// </summary>
        public static readonly long CANSDONE = 99000076;

        /// <summary>
        /// The queue; Mix2Win Advanced, Queue; 22002037
        /// </summary>
        public static readonly long QUEUE = 22002037;

        /// <summary>
        /// The jobs; Mix2Win Advanced, Queue - Jobs; 22002036
        /// </summary>
        public static readonly long JOBS = 22002036;

        /// <summary>
        /// The active job; Active job; 22002039
        /// </summary>
        public static readonly long ACTIVEJOB = 22002039;

        /// <summary>
        /// The selected job; Selected job; 22002038
        /// </summary>
        public static readonly long SELECTEDJOB = 22002038;

        /// <summary>
        /// The job added to queue; Job added to queue.; 17000044
        /// </summary>
        public static readonly long JOBADDEDTOQUEUE = 17000044;

        /// <summary>
        /// The release job; Mix2Win Advanced, Queue - Release job; 22002021
        /// </summary>
        public static readonly long RELEASEJOB = 22002021;

        /// <summary>
        /// The delete job; Mix2Win Advanced, Queue - Delete job; 22002023
        /// </summary>
        public static readonly long DELETEJOB = 22002023;

        /// <summary>
        /// The dispense all jobs; Mix2Win Advanced, Queue - Dispense all jobs; 22002042
        /// </summary>
        public static readonly long DISPENSEALLJOBS = 22002042;

        /// <summary>
        /// The add to queue; Mix2Win Advanced, Queue - Add to queue; 22002043
        /// </summary>
        public static readonly long ADDTOQUEUE = 22002043;

        /// <summary>
        /// The retry job after refill; "Job is waiting in the queue for refill."; 99000125
        /// </summary>
        public static readonly long RETRYJOBAFTERREFILL = 99000125;

        /// <summary>
        /// The filter; Mix2Win Advanced, Queue - Filter; 22007013
        /// </summary>
        public static readonly long FILTER = 22007013;

        /// <summary>
        /// The ask if queue to be persisted; Remember queue after new start?; 99000197
        /// </summary>
        public static readonly long ASKTOPERSISTQUEUE = 99000197;

        /// <summary>
        /// The no customer  "No customer was selected; Color will NOT be saved for customers"
        /// </summary>        
        public static readonly long NOCUSTOMER = 99000080;

        /// <summary>
        /// The customer details  "Customer details"
        /// </summary>        
        public static readonly long CUSTOMERDETAILS = 99000172;

        /// <summary>
        /// The enter color collection relation comment  "Enter comment for relation to collection"
        /// </summary>        
        public static readonly long ENTERCOLORCOLLECTIONRELATIONCOMMENT = 15001010;

        /// <summary>
        /// The enter color customer relation comment  "Enter comment for relation to customer"
        /// </summary>        
        public static readonly long ENTERCOLORCUSTOMERRELATIONCOMMENT = 15001011;

        /// <summary>
        /// The color collection relation comment  "Collection details"
        /// </summary>        
        public static readonly long COLORCOLLECTIONRELATIONCOMMENT = 99000174;

        /// <summary>
        /// The color customer relation comment  "Customer details"
        /// </summary>        
        public static readonly long COLORCUSTOMERRELATIONCOMMENT = 99000175;

        /// <summary>
        /// The please enter color name or number; Please enter the color name and number; 200000114
        /// </summary>
        public static readonly long PLEASEENTERCOLORNAMEORNUMBER = 200000114;

        /// <summary>
        /// The label empty; Label Empty; 22007012
        /// </summary>
        public static readonly long LABELEMPTY = 22007012;

        /// <summary>
        /// The not applicable  "Not applicable"
        /// </summary>        
        public static readonly long NOTAPPLICABLE = 99000068;

        /// <summary>
        /// The please enter valid number  "Please enter a valid number"
        /// </summary>        
        public static readonly long PLEASEENTERVALIDNUMBER = 99000028;

        /// <summary>
        /// The please add ingredients; Please add ingredients.; 200000237
        /// </summary>
        public static readonly long PLEASEADDINGREDIENTS = 200000237;

        /// <summary>
        /// The ingredient; Ingredient; 200000238
        /// </summary>
        public static readonly long INGREDIENT = 200000238;

        /// <summary>
        /// The do you want to dispense primer  "Do you want to dispense primer recommended for {0}?"
        /// </summary>        
        public static readonly long DOYOUWANTTODISPENSEPRIMER = 99000140;

        /// <summary>
        /// The recommended primer  "Recommended primer:"
        /// </summary>        
        public static readonly long RECOMMENDEDPRIMER = 99000200;

        /// <summary>
        /// The recommended readymix primer  "<B>Recommended custom made primer</B> to achieve optimum adhesion."
        /// </summary>        
        public static readonly long RECOMMENDEDREADYMIXPRIMER = 200000240;

        /// <summary>
        /// The external dispense requests received  "Received an external dispense request! Please check the queue."
        /// </summary>        
        public static readonly long EXTERNALDISPENSEREQUESTSRECEIVED = 200000241;

        /// <summary>
        /// The jobs added to queue  "Jobs added to queue successfully!"
        /// </summary>        
        public static readonly long JOBSADDEDTOQUEUE = 200000242;

        /// <summary>
        /// The recipe could not be calculated for product
        /// </summary>
        public static readonly long RECIPECOULDNOTBECALCULATEDFORPRODUCT = 200000122;

        /// <summary>
        /// The or choose another brand  "Or choose another brand"
        /// </summary>        
        public static readonly long ORCHOOSEANOTHERBRAND = 200000123;

        /// <summary>
        /// The choose a brand  "Choose a brand…"
        /// </summary>        
        public static readonly long CHOOSEABRAND = 200000124;

        /// <summary>
        /// The most popular colors  "Most popular colors"
        /// </summary>        
        public static readonly long MOSTPOPULARCOLORS = 200000125;

        /// <summary>
        /// The most recent colors  "Most recent colors"
        /// </summary>        
        public static readonly long MOSTRECENTCOLORS = 200000126;

        /// <summary>
        /// The paint not available in this colour  "Unfortunately this paint is not currently available in your chosen colour. However the nearest alternative colour is advised."
        /// </summary>        
        public static readonly long PAINTNOTAVAILABLEINTHISCOLOR = 200000127;

        /// <summary>
        /// The max bottles that can be added  "Maximum bottles that can be added are"
        /// </summary>        
        public static readonly long MAXBOTTLESTHATCANBEADDED = 200000128;

        /// <summary>
        /// The colourant status; USE Refill feature after daily maintenance; 200000129
        /// </summary>
        public static readonly long COLOURANTSTATUS = 200000129;

        /// <summary>
        /// The good  "Good"
        /// </summary>        
        public static readonly long GOOD = 200000130;

        /// <summary>
        /// The need refill; Tint status - Refill Colourants; 200000131
        /// </summary>
        public static readonly long NEEDREFILL = 200000131;

        /// <summary>
        /// The okay  "Okay"
        /// </summary>        
        public static readonly long OKAY = 200000132;

        /// <summary>
        /// The daily maintainance completed  "Morning maintenance completed"
        /// </summary>        
        public static readonly long DAILYMAINTAINANCECOMPLETED = 200000133;

        /// <summary>
        /// The morning clean done  "Morning clean not needed, already done"
        /// </summary>        
        public static readonly long MORNINGCLEANDONE = 200000134;

        /// <summary>
        /// The morning clean needed; Mix2Win - message box - morning clean reminder; 200000135
        /// </summary>
        public static readonly long MORNINGCLEANNEEDED = 200000135;

        /// <summary>
        /// The no language selected  "No language selected"
        /// </summary>        
        public static readonly long NOLANGUAGESELECTED = 200000136;

        /// <summary>
        /// The system config complete  "System configuration complete"
        /// </summary>        
        public static readonly long SYSTEMCONFIGCOMPLETE = 200000137;

        /// <summary>
        /// The no paint dispensed in training mode  "No paint dispensed in training mode."
        /// </summary>        
        public static readonly long NOPAINTDISPENSEDINTRAININGMODE = 200000138;

        /// <summary>
        /// The advanced dispense options  "Advanced dispense"
        /// </summary>        
        public static readonly long ADVANCEDDISPENSEOPTIONS = 200000139;

        /// <summary>
        /// The dispenser not connected  "Automixer not connected"
        /// </summary>        
        public static readonly long DISPENSERNOTCONNECTED = 200000140;

        /// <summary>
        /// The machine status  "Machine status"
        /// </summary>        
        public static readonly long MACHINESTATUS = 200000141;

        /// <summary>
        /// The error  "Error"
        /// </summary>        
        public static readonly long ERROR = 200000142;

        /// <summary>
        /// The warning  "Warning"
        /// </summary>        
        public static readonly long WARNING = 200000143;

        /// <summary>
        /// The colourants need refill  "Colorants need refill"
        /// </summary>        
        public static readonly long COLOURANTSNEEDREFILL = 200000144;

        /// <summary>
        /// The all daily tasks completed  "Do you know you can queue paint? To do this please complete daily maintenance and come back to this screen"
        /// </summary>        
        public static readonly long ALLDAILYTASKSCOMPLETED = 200000145;
        
        /// <summary>
        /// The how many bottles would you like to add  "How many bottles would you like to add?"
        /// </summary>        
        public static readonly long HOWMANYBOTTLESWOULDYOULIKETOADD = 200000146;
        
        /// <summary>
        /// The i would like to add  "I would like to add:"
        /// </summary>        
        public static readonly long IWOULDLIKETOADD = 200000147;

        /// <summary>
        /// The i have added the can; I have added the can; 200000390
        /// </summary>
        public static readonly long IHAVEADDEDTHECAN = 200000390;

        /// <summary>
        /// The cans of  "Cans of:"
        /// </summary>        
        public static readonly long CANSOF = 200000148;

        /// <summary>
        /// The search by color or code; Search by color or code; 200000149
        /// </summary>
        public static readonly long SEARCHBYCOLORORCODE = 200000149;

        /// <summary>
        /// The or  "Or"
        /// </summary>        
        public static readonly long OR = 200000150;

        /// <summary>
        /// The scan a colour; Scan a colour."; 200000151
        /// </summary>
        public static readonly long SCANACOLOUR = 200000151;

        /// <summary>
        /// The find your perfect color with ; Find your perfect colour with; 200000152
        /// </summary>
        public static readonly long FINDYOURPERFECTCOLORWITH = 200000152;

        /// <summary>
        /// The sizes and quantity; Sizes and Quantity; 200000153
        /// </summary>
        public static readonly long SIZESANDQUANTITY = 200000153;

        /// <summary>
        /// The what are your painting  "What are you painting?"
        /// </summary>        
        public static readonly long WHATAREYOURPAINTING = 200000154;

        /// <summary>
        /// The im painting 1  "I’m painting the"
        /// </summary>        
        public static readonly long IMPAINTING1 = 200000155;

        /// <summary>
        /// The how much paint you need  "How much paint do you need?"
        /// </summary>        
        public static readonly long HOWMUCHPAINTYOUNEED = 200000156;

        /// <summary>
        /// The total coverage  "Total paintable area"
        /// </summary>        
        public static readonly long TOTALCOVERAGE = 200000157;

        /// <summary>
        /// The im painting 2  ", I’ll need to buy"
        /// </summary>        
        public static readonly long IMPAINTING2 = 200000158;

        /// <summary>
        /// The in my  "in my"
        /// </summary>        
        public static readonly long INMY = 200000159;

        /// <summary>
        /// The search for a product by name  "Search for a product by name"
        /// </summary>        
        public static readonly long SEARCHFORAPRODUCTBYNAME = 200000160;

        /// <summary>
        /// The this is what we recommend  "This is the product our experts recommend for this project."
        /// </summary>        
        public static readonly long THISISWHATWERECOMMEND = 200000161;

        /// <summary>
        /// The this will be best for your  "This will be best for your"
        /// </summary>        
        public static readonly long THISWILLBEBESTFORYOUR = 200000162;

        /// <summary>
        /// The pick paint by colour paint  "Pick paint by colour"
        /// </summary>        
        public static readonly long PICKPAINTBYCOLOUR = 200000163;

        /// <summary>
        /// The pick paint by room  "Pick paint by room"
        /// </summary>        
        public static readonly long PICKPAINTBYROOM = 200000164;

        /// <summary>
        /// The settings and maintainance  "Settings and Maintenance"
        /// </summary>        
        public static readonly long SETTINGSANDMAINTAINANCE = 200000165;

        /// <summary>
        /// The recall order  "Recall order"
        /// </summary>        
        public static readonly long RECALLORDER = 200000166;

        /// <summary>
        /// The scan your colour; Scan your color; 200000167
        /// </summary>
        public static readonly long SCANYOURCOLOUR = 200000167;

        /// <summary>
        /// The select  "Select"
        /// </summary>        
        public static readonly long SELECT = 200000168;

        /// <summary>
        /// The gloss; Gloss; 200000169
        /// </summary>
        public static readonly long GLOSS = 200000169;

        /// <summary>
        /// The choose how glossy your sample is; Choose how glossy your sample is; 200000170
        /// </summary>
        public static readonly long CHOOSEHOWGLOSSYYOURSAMPLEIS = 200000170;

        /// <summary>
        /// The matt  "Matt"
        /// </summary>        
        public static readonly long MATT = 200000171;

        /// <summary>
        /// The a bit shiny  "A bit shiny"
        /// </summary>        
        public static readonly long ABITSHINY = 200000172;

        /// <summary>
        /// The glossy; Glossy; 200000173
        /// </summary>
        public static readonly long GLOSSY = 200000173;

        /// <summary>
        /// The your perfect shade; Your Perfect Shade; 200000174
        /// </summary>
        public static readonly long YOURPERFECTSHADE = 200000174;

        /// <summary>
        /// The confirm  "Confirm"
        /// </summary>        
        public static readonly long CONFIRM = 200000175;

        /// <summary>
        /// The measure again  "Measure again"
        /// </summary>        
        public static readonly long MEASUREAGAIN = 200000176;

        /// <summary>
        /// The show alternatives; Show alternatives; 200000177
        /// </summary>
        public static readonly long SHOWALTERNATIVES = 200000177;

        /// <summary>
        /// The show complimentary; Show complimentary colors; 200000178
        /// </summary>
        public static readonly long SHOWCOMPLIMENTARY = 200000178;

        /// <summary>
        /// The scan the sample; Scan the sample; 200000179
        /// </summary>
        public static readonly long SCANTHESAMPLE = 200000179;

        /// <summary>
        /// The scan instructions  "Position your Smart Color on your sample, press scan button and lift the Smart Color when you hear a beep."
        /// </summary>        
        public static readonly long SCANINSTRUCTIONS = 200000180;

        /// <summary>
        /// The scan  "Scan"
        /// </summary>        
        public static readonly long SCAN = 200000181;

        /// <summary>
        /// The maintainance settings  "Maintenance settings"
        /// </summary>        
        public static readonly long MAINTAINANCESETTINGS = 200000182;

        /// <summary>
        /// The system config  "System config"
        /// </summary>        
        public static readonly long SYSTEMCONFIG = 200000183;

        /// <summary>
        /// The enter training mode  "Enter training mode"
        /// </summary>        
        public static readonly long ENTERTRAININGMODE = 200000184;

        /// <summary>
        /// The exit training mode; Exit training mode; 200000276
        /// </summary>
        public static readonly long EXITTRAININGMODE = 200000276;

        /// <summary>
        /// The currently running training mode; Currently running the Training Mode.; 200000292
        /// </summary>
        public static readonly long CURRENTLYRUNNINGTRAININGMODE = 200000292;

        /// <summary>
        /// The advanced dispense mode  "Advanced dispense mode"
        /// </summary>        
        public static readonly long ADVANCEDDISPENSEMODE = 200000185;

        /// <summary>
        /// The contact phone shop  "If there seems to be a problem, contact the shop:"
        /// </summary>        
        public static readonly long CONTACTPHONESHOP = 200000186;

        /// <summary>
        /// The contact phone tech  "If there seems to be a problem, contact technical support:"
        /// </summary>        
        public static readonly long CONTACTPHONETECH = 200000187;

        /// <summary>
        /// The shop name  "Shop name"
        /// </summary>        
        public static readonly long SHOPNAME = 200000188;

        /// <summary>
        /// The always print label  "Always print label"
        /// </summary>        
        public static readonly long ALWAYSPRINTLABEL = 200000189;

        /// <summary>
        /// The confirm and save changes; Confirm and save changes; 200000190
        /// </summary>
        public static readonly long CONFIRMANDSAVECHANGES = 200000190;

        /// <summary>
        /// The cancel and return; Cancel and return; 200000191
        /// </summary>
        public static readonly long CANCELANDRETURN = 200000191;

        /// <summary>
        /// The cleaning options; Cleaning Options; 200000192
        /// </summary>
        public static readonly long CLEANINGOPTIONS = 200000192;

        /// <summary>
        /// The cleaning  "Cleaning"
        /// </summary>        
        public static readonly long CLEANING = 200000193;

        /// <summary>
        /// The purge colorants  "Flush colourants"
        /// </summary>        
        public static readonly long PURGECOLORANTS = 200000194;

        /// <summary>
        /// The initiate hard reset  "Reset drivers"
        /// </summary>        
        public static readonly long INITIATEHARDRESET = 200000195;

        /// <summary>
        /// The languages  "Languages"
        /// </summary>        
        public static readonly long LANGUAGES = 200000196;

        /// <summary>
        ///  The Colorant Name headline translations 200000197
        /// </summary>
        public static readonly long COLORANTNAME = 200000197;

        /// <summary>
        ///  The Total Maximum Volume headline translations 200000198
        /// </summary>
        public static readonly long TOTALMAXVOLUME = 200000198;

        /// <summary>
        ///  The Colorant Top-up headline translations 200000199
        /// </summary>
        public static readonly long TOPUPCOLORANT = 200000199;

        /// <summary>
        ///  The Adjust Colorant Levels headline translations 200000200
        /// </summary>
        public static readonly long ADJUSTCOLORANTLEVELS = 200000200;

        /// <summary>
        ///  The This segment is 1 refill bottle headline translations 200000201
        /// </summary>
        public static readonly long SEGMENTISONEREFILLBOTTLE = 200000201;

        /// <summary>
        ///  The Machine Details headline translations 200000202
        /// </summary>
        public static readonly long MACHINEDETAILS = 200000202;

        /// <summary>
        ///  The Full details headline translations 200000203
        /// </summary>
        public static readonly long FULLDETAILS = 200000203;

        /// <summary>
        ///  The Colorant Details headline translations 200000204
        /// </summary>
        public static readonly long COLOURANTDETAILS = 200000204;

        /// <summary>
        ///  The Current Volume headline translations 200000205
        /// </summary>
        public static readonly long CURRENTVOL = 200000205;

        /// <summary>
        ///  The Maximum Volume headline translations 200000206
        /// </summary>
        public static readonly long MAXVOL = 200000206;

        /// <summary>
        ///  The Change Volume headline translations 200000207
        /// </summary>
        public static readonly long CHANGEVOL = 200000207;

        /// <summary>
        ///  The Colorant headline translations 200000208
        /// </summary>
        public static readonly long COLOURANT = 200000208;

        /// <summary>
        ///  The Ready to Dispense headline translations 200000209
        /// </summary>
        public static readonly long READYTODISPENSE = 200000209;

        /// <summary>
        ///  The Please insert your can and place uner dispense nozzle headline translations 200000210
        /// </summary>
        public static readonly long PLEASEINSERT = 200000210;

        /// <summary>
        ///  The Press 'Begin Dispense' to start dispensing sequence headline translations 200000211
        /// </summary>
        public static readonly long BEGINDISPENSE = 200000211;

        /// <summary>
        ///  The We are preparing your tailored paint now headline translations 200000212
        /// </summary>
        public static readonly long YOURTAILOREDORDER = 200000212;

        /// <summary>
        ///  The Size and quantity headline translations 200000213
        /// </summary>
        public static readonly long SIZEANDQUANTITY = 200000213;

        /// <summary>
        ///  The Confirm Order headline translations 200000214
        /// </summary>
        public static readonly long CONFIRMORDER = 200000214;

        /// <summary>
        ///  The Cancel Order headline translations 200000215
        /// </summary>
        public static readonly long CANCELORDER = 200000215;

        /// <summary>
        ///  The Dispensing headline translations 200000216
        /// </summary>
        public static readonly long DISPENSING = 200000216;

        /// <summary>
        ///  The Next Up headline translations 200000217
        /// </summary>
        public static readonly long NEXTUP = 200000217;

        /// <summary>
        ///  The What a beautiful colour headline translations 200000218
        /// </summary>
        public static readonly long WHATABEAUTIFULCOLOUR = 200000218;

        /// <summary>
        ///  The Enjoy your new color headline translations 200000219
        /// </summary>
        public static readonly long ENJOYYOURNEWCOLOR = 200000219;

        /// <summary>
        ///  The Thank you for using headline translations 200000220
        /// </summary>
        public static readonly long THANKYOUFORUSING = 200000220;

        /// <summary>
        ///  The Your headline translations 200000221
        /// </summary>
        public static readonly long YOUR = 200000221;

        /// <summary>
        ///  The Tailored order headline translations 200000222
        /// </summary>
        public static readonly long TAILOREDORDER = 200000222;

        /// <summary>
        ///  The is nearly complete headline translations 200000223
        /// </summary>
        public static readonly long ISNEARLYCOMPLETE = 200000223;

        /// <summary>
        ///  The In the meantime headline translations 200000224
        /// </summary>
        public static readonly long INTHEMEANTIME = 200000224;

        /// <summary>
        /// The we think that your; we think that your", 200000225
        /// </summary>
        public static readonly long THINKWOULD = 200000225;

        /// <summary>
        /// The will look great; Will look great"; 200000226
        /// </summary>
        public static readonly long LOOKGREAT = 200000226;

        /// <summary>
        /// The with it; With it; 200000227
        /// </summary>
        public static readonly long WITHIT = 200000227;

        /// <summary>
        ///  The See a full list of produucts that may be suitable headline translations 200000228
        /// </summary>
        public static readonly long SEEMORECOLORS = 200000228;

        /// <summary>
        ///  The Email details headline translations 200000229
        /// </summary>
        public static readonly long EMAILDETAILS = 200000229;

        /// <summary>
        ///  The Not right now headline translations 200000230
        /// </summary>
        public static readonly long NOTRIGHTNOW = 200000230;

        /// <summary>
        ///  The Please select 1000l base paint translations 200000231
        /// </summary>
        public static readonly long PLEASESELECTBASEPAINT = 200000231;

        /// <summary>
        ///  The Please select a can size translations 12001043
        /// </summary>
        public static readonly long PLEASESELECTCANSIZE = 12001043;

        /// <summary>
        ///  The No base paint exists for selected brand including all product families, product variations and collections 20000005
        /// </summary>
        public static readonly long NOBASEPAINTEXISTS = 20000005;

        /// <summary>
        ///  The Bottle now? translations 200000250
        /// </summary>
        public static readonly long BOTTLENOW = 200000250;

        /// <summary>
        ///  The Only add full bottles translations 200000251
        /// </summary>
        public static readonly long ONLYADDFULLBOTTLES = 200000251;

        /// <summary>
        ///  The The application has expired in x days; please contact Mix2Win support; 200000296
        /// </summary>
        public static readonly long APPLICATIONEXPIRESINX = 200000296;

        /// <summary>
        /// The find customer order long + long description; Repeat customer order (apply the final coat color to match their current color); 200000252
        /// </summary>
        public static readonly long FINDCUSTOMERORDERDESCRIPTION = 200000252;

        /// <summary>
        /// The serch by date; Search by date; 200000253
        /// </summary>
        public static readonly long SEARCHBYDATE = 200000253;

        /// <summary>
        /// The search by color; Search by color; 200000254
        /// </summary>
        public static readonly long SEARCHBYCOLOR = 200000254;

        /// <summary>
        ///  The Customer Name translations 200000255
        /// </summary>
        public static readonly long CUSTOMERNAME = 200000255;

        /// <summary>
        ///  The Product Name translations 200000256
        /// </summary>
        public static readonly long PRODUCTNAME = 200000256;

        /// <summary>
        ///  The Search orders translations 200000257
        /// </summary>
        public static readonly long SEARCHORDERS = 200000257;

        /// <summary>
        ///  The orders found translations 200000258
        /// </summary>
        public static readonly long ORDERSFOUND = 200000258;

        /// <summary>
        ///  The Date translations 200000259
        /// </summary>
        public static readonly long DATE = 200000259;

        /// <summary>
        ///  The This brand does not exist anymore. Please select another brand.; This brand does not exist anymore. Please select another brand.; 200000295
        /// </summary>
        public static readonly long BRANDDOESNOTEXISTANYMORE = 200000295;

        /// <summary>
        ///  The Your previous order translations 200000260
        /// </summary>
        public static readonly long YOURPREVIOUSORDER = 200000260;

        /// <summary>
        /// The repeat order as is
        /// </summary>
        public static readonly long REPEATORDERASIS = 200000261;

        /// <summary>
        /// The change quantity; Change quantity; 200000262
        /// </summary>
        public static readonly long CHANGEQUANTITY = 200000262;

        /// <summary>
        /// The change product; Change product; 200000263
        /// </summary>
        public static readonly long CHANGEPRODUCT = 200000263;

        /// <summary>
        /// The advanced dispense translation - 200000264
        /// </summary>
        public static readonly long ADVANCEDDISPENSE = 200000264;

        /// <summary>
        /// The confirm and choose product; Confirm and choose product; 200000265
        /// </summary>
        public static readonly long CONFIRMANDCHOOSEPRODUCT = 200000265;

        /// <summary>
        /// The approximate color; Approximate color; 200000266
        /// </summary>
        public static readonly long APPROXIMATECOLOR = 200000266;

        /// <summary>
        ///  The Enter order details translations 200000267
        /// </summary>
        public static readonly long ENTERORDERDETAILS = 200000267;

        /// <summary>
        ///  The Name translations 200000287
        /// </summary>
        public static readonly long YOURNAME = 200000287;

        /// <summary>
        ///  The Enter your email here translations 200000288
        /// </summary>
        public static readonly long ENTERYOUREMAILHERE = 200000288;

        /// <summary>
        ///  The Confirm and proceed translations 200000289
        /// </summary>
        public static readonly long CONFIRMANDPROCEED = 200000289;

        /// <summary>
        ///  The Thank you for your email translations 200000268
        /// </summary>
        public static readonly long THANKYOUFOREMAIL = 200000268;

        /// <summary>
        ///  The Order emailed to translations 200000269
        /// </summary>
        public static readonly long ORDEREMAILED = 200000269;

        /// <summary>
        ///  The Enjoy your new room translations 200000270
        /// </summary>
        public static readonly long ENJOYYOURNEWROOM = 200000270;

        /// <summary>
        ///  The SPECTROINSTRUCTIONSHEADER translations 200000271
        /// </summary>
        public static readonly long SPECTROINSTRUCTIONSHEADER = 200000271;

        /// <summary>
        ///  The SPECTROINSTRUCTIONSROW1 translations 200000272
        /// </summary>
        public static readonly long SPECTROINSTRUCTIONSROW1 = 200000272;

        /// <summary>
        ///  The SPECTROINSTRUCTIONSROW2 translations 200000273
        /// </summary>
        public static readonly long SPECTROINSTRUCTIONSROW2 = 200000273;

        /// <summary>
        ///  The SPECTROINSTRUCTIONSROW3 translations 200000274
        /// </summary>
        public static readonly long SPECTROINSTRUCTIONSROW3 = 200000274;

        /// <summary>
        ///  The Pin Code translations 200000275
        /// </summary>
        public static readonly long PINCODE = 200000275;

        /// <summary>
        /// The not what you were after; Not what you were after?; 200000343
        /// </summary>
        public static readonly long NOTWHATYOUWEREAFTER = 200000343;

        /// <summary>
        ///  The Search the translations 200000277
        /// </summary>
        public static readonly long SEARCHTHE = 200000277;

        /// <summary>
        ///  The Back to global search translations 200000278
        /// </summary>
        public static readonly long BACKTOGLOBALSEARCH = 200000278;

        /// <summary>
        ///  The Find your translations 200000279
        /// </summary>
        public static readonly long FINDYOUR = 200000279;

        /// <summary>
        ///  The perfect colour translations 200000280
        /// </summary>
        public static readonly long PERFECTCOLOUR = 200000280;

        /// <summary>
        /// The with; With; 200000281
        /// </summary>
        public static readonly long WITH = 200000281;

        /// <summary>
        /// The Alt + Enter; Alt+Enter; 200000282
        /// </summary>
        public static readonly long ALTENTER = 200000282;

        /// <summary>
        /// The skip; Skip; 200000283
        /// </summary>
        public static readonly long SKIP = 200000283;

        /// <summary>
        /// The esc; ESC; 200000284
        /// </summary>
        public static readonly long ESC = 200000284;

        /// <summary>
        /// The home; Home; 200000285
        /// </summary>
        public static readonly long HOME = 200000285;

        /// <summary>
        /// The backspace; Backspace; 200000286
        /// </summary>
        public static readonly long BACKSPACE = 200000286;


        /// <summary>
        /// The are you sure you want to; Are you sure that you want to return to the home screen?; 200000294
        /// </summary>
        public static readonly long AREYOUSUREYOUWANTTORETURNTOHOMESCREEN = 200000294;

        /// <summary>
        ///  The complimentary colors /200000290
        /// </summary>
        public static readonly long COMPLIMENTARYCOLORS = 200000290;

        /// <summary>
        ///  The Other products that may be suitable 200000291
        /// </summary>
        public static readonly long OTHERPRODUCTSTHATMAYBESUITABLE = 200000291;


        /// <summary>
        ///  The Please enter your pin code translations 200000293
        /// </summary>
        public static readonly long PLEASEENTERPINCODE = 200000293;

        /// <summary>
        ///  The Batch translations 200000297
        /// </summary>
        public static readonly long BATCH = 200000297;

        /// <summary>
        ///  The Help me with my paint area translations 200000298
        /// </summary>
        public static readonly long HELPMEWITHPAINTAREA = 200000298;

        /// <summary>
        ///  The How much paint will I need? translations 200000299
        /// </summary>
        public static readonly long HOWMUCHPAINTDOINEED = 200000299;

        /// <summary>
        /// The i dont know the area
        /// </summary>
        public static readonly long IDONTKNOWTHEAREA = 200000300;

        /// <summary>
        /// The i know the area
        /// </summary>
        public static readonly long IKNOWTHEAREA = 200000301;

        /// <summary>
        ///  The For the perfect finish, we recommend you use x coats translations 200000302
        /// </summary>
        public static readonly long FORTHEPERFECTFINISHWERECOMMENDXCOATS = 200000302;

        /// <summary>
        /// The liters
        /// </summary>
        public static readonly long LITERS = 200000303;

        /// <summary>
        /// The height
        /// </summary>
        public static readonly long HEIGHT = 200000304;

        /// <summary>
        /// The total length
        /// </summary>
        public static readonly long TOTALLENGTH = 200000305;

        /// <summary>
        /// The meter unit
        /// </summary>
        public static readonly long METERUNIT = 200000306;

        /// <summary>
        /// The m - square meters
        /// </summary>
        public static readonly long SQUAREMETERS = 200000307;

        /// <summary>
        /// The recipe cut off message
        /// </summary>
        public static readonly long RECIPECUTOFFMSG = 200000437;

        /// <summary>
        /// The create flink job translation key
        /// </summary>
        public static readonly long CREATEFLINKJOB = 200000448;

        /// <summary>
        /// The create Nova Flow job key
        /// </summary>
        public static readonly long CREATENOVAFLOWJOB = 200000452;

        /// <summary>
        /// The things that can be selected to compare
        /// </summary>
        public static readonly long COLORCOMPARISON = 200000454;

        /// <summary>
        /// The export dispense job message key 
        /// </summary>
        public static readonly long ExportDispenseJobMsg = 200000488;

        /// <summary>
        /// The IsProColorant message key
        /// </summary>
        public static readonly long IsProColorantMessage = 200000495;

        /// <summary>
        /// transaltion key nondispensable colorants message
        /// </summary>
        public static readonly long NONDISPENSABLE = 200000453;

        /// <summary>
        /// exportsalesdata The export sales data button  "Export sales data;200000310"
        /// </summary>
        public static readonly long EXPORTSALESDATA = 200000310;

        /// <summary>
        /// Translation for the message that is shown when a file is exported succesfull.;200000311
        /// </summary>
        public static readonly long FILEEXPORTED = 200000311;


        /// <summary>
        /// ImportColor_message InvalidOwnColorsExcelSheet;200000313
        /// </summary>
        public static readonly long INVALIDOWNCOLORSEXCELSHEET = 200000313;

        /// <summary>
        /// Translation for the maapping blocks.;200000314;Next
        /// </summary>
        public static readonly long NEXT = 200000314;

        /// <summary>
        /// Translation for the maapping blocks.;200000315;Select New Own Color Mapping File
        /// </summary>
        public static readonly long IMPORTCOLORSTEP1 = 200000315;

        /// <summary>
        /// Translation for the maapping blocks.;200000316;Please map blocks in the sheet below to Mix2Win. Base and product need to be mapped and you need to map either color number or color name. If data is not consistent in color name you cannot map to color names
        /// </summary>
        public static readonly long IMPORTCOLORSTEP2 = 200000316;

        /// <summary>
        /// Translation for the maapping blocks.;200000317;Please select the brand you are importing color for
        /// </summary>
        public static readonly long IMPORTCOLORSTEP3 = 200000317;

        /// <summary>
        /// Translation for the maapping blocks.;200000318;Select Sheet Containing Mapping
        /// </summary>
        public static readonly long IMPORTCOLORSTEP4 = 200000318;

        /// <summary>
        /// Translation for the maapping blocks.;200000319;Select Sheet Containing Colors
        /// </summary>
        public static readonly long IMPORTCOLORSTEP6 = 200000319;

        /// <summary>
        /// Translation for the maapping blocks.;200000320;Please map all products
        /// </summary>
        public static readonly long PLEASEMAPALLPRODUCTS = 200000320;

        /// <summary>
        /// Translation for the maapping blocks.;200000321;Please map all base paints
        /// </summary>
        public static readonly long PLEASEMAPALLBASEPAINTS = 200000321;

        /// <summary>
        /// Translation for the maapping blocks.;200000322;Please map all can sizes
        /// </summary>
        public static readonly long PLEASEMAPALLCANSIZES = 200000322;

        /// <summary>
        /// Translation for the maapping blocks.;200000323; Import colors done!
        /// </summary>
        public static readonly long IMPORTCOLORSDONE = 200000323;

        /// <summary>
        /// Translation for the maapping blocks.;200000324; Import colors failed!
        /// </summary>
        public static readonly long IMPORTCOLORSFAILED = 200000324;        
        
        /// <summary>
        /// Translation for the maapping blocks.;200000325; Settings
        /// </summary>
        public static readonly long SETTINGS = 200000325;                
        
        /// <summary>
        /// Translation for the maapping blocks.;200000329; Import own colors
        /// </summary>
        public static readonly long SELECTCOLORANTSTOUSEFORCORRECTION = 200000329;                
        
        /// <summary>
        /// Translation for the maapping blocks.;200000330; Import own colors
        /// </summary>
        public static readonly long PLEASESELECTCOLORANTSALLOWEDORPROHIBITED = 200000330;

        /// <summary>
        /// Translation for the maapping blocks.;200000331; Import own colors
        /// </summary>
        public static readonly long LEGEND = 200000331;

        /// <summary>
        /// Translation for the maapping blocks.;200000332; Import own colors
        /// </summary>
        public static readonly long RECIPESHOULDINCLUDECOLORANT = 200000332;

        /// <summary>
        /// Translation for the maapping blocks.;200000333; Import own colors
        /// </summary>
        public static readonly long COLORANTMAYBEUSED = 200000333;

        /// <summary>
        /// Translation for the maapping blocks.;200000334; Import own colors
        /// </summary>
        public static readonly long COLORANTISNOTALLOWED = 200000334;

        /// <summary>
        /// Translation for the maapping blocks.;200000335; Import own colors
        /// </summary>
        public static readonly long LOAD = 200000335;

        /// <summary>
        /// Translation for the maapping blocks.;200000336; Import own colors
        /// </summary>
        public static readonly long SAVE = 200000336;
        /// <summary>
        /// Translation for the maapping blocks.;200000337; Import own colors
        /// </summary>
        public static readonly long IMPORTCOLORSTEP5 = 200000337;

        /// <summary>
        /// Translation for the maapping blocks.;200000338; Import own colors
        /// </summary>
        public static readonly long PLEASEMAPALLCOLORANTS = 200000338;

        /// <summary>
        /// The colorant not available; Unable to mix color; 200000344
        /// </summary>
        public static readonly long COLORANTISNOTAVAILABLE = 200000344;

        /// <summary>
        /// The start with fresh can
        /// </summary>
        public static readonly long STARTWITHFRESHCAN = 200000312;

        /// <summary>
        /// The fresh can
        /// </summary>
        public static readonly long FRESHCAN = 200000345;

        /// <summary>
        /// The data summary
        /// </summary>
        public static readonly long DATASUMMARY = 200000346;
        
        /// <summary>
        /// CIELCHd65/10 - 200000349
        /// </summary>
        public static readonly long CIELCHD6510 = 200000349;

        /// <summary>
        /// CIELCHa/10 - 200000350
        /// </summary>
        public static readonly long CIELCHA10 = 200000350;

        /// <summary>
        /// CIELCHtl84/10 - 200000351
        /// </summary>
        public static readonly long CIELCHTL8410 = 200000351;

        /// <summary>
        /// The C - 200000352
        /// </summary>
        public static readonly long C = 200000352;

        /// <summary>
        /// The H - 200000353
        /// </summary>
        public static readonly long H = 200000353;

        /// <summary>
        /// The Standard
        /// </summary>
        public static readonly long STANDARD = 200000354;

        /// <summary>
        /// The Rdb-Rs
        /// </summary>
        public static readonly long DELTABATCHVSSTANDARD = 200000355;

        /// <summary>
        /// The Rdt-Rs
        /// </summary>
        public static readonly long DELTATHEORETICALVSSTANDARD = 200000356;

        /// <summary>
        /// the quality control settings - 200000357
        /// </summary>
        public static readonly long QUALITYCONTROLSETTINGS = 200000357;

        /// <summary>
        /// the delta L - 200000358
        /// </summary>
        public static readonly long DELTAL = 200000358;

        /// <summary>
        /// the delta a - 200000359
        /// </summary>
        public static readonly long DELTAA = 200000359;

        /// <summary>
        /// the delta b - 200000360
        /// </summary>
        public static readonly long DELTAB = 200000360;

        /// <summary>
        /// the delta c - 200000361
        /// </summary>
        public static readonly long DELTAC = 200000361;

        /// <summary>
        /// the delta h - 200000362
        /// </summary>
        public static readonly long DELTAH = 200000362;

        /// <summary>
        /// the tolerance dE - 200000363
        /// </summary>
        public static readonly long TOLERANCEDE = 200000363;

        /// <summary>
        /// the errors value should be numeric - 200000364
        /// </summary>
        public static readonly long ERRORSVALUESHOULDBENUMERIC = 200000364;

        /// <summary>
        /// the errors value should be smaller or eql to 0 - 200000365
        /// </summary>
        public static readonly long ERRORSHOULDBESMALLEROREQUALTO0 = 200000365;

        /// <summary>
        /// the errors value should be greater or eql to 0 - 200000366
        /// </summary>
        public static readonly long ERRORSHOULDBEGREATEROREQUALTO0 = 200000366;

        /// <summary>
        /// the lighter - 200000367
        /// </summary>
        public static readonly long LIGHTER = 200000367;

        /// <summary>
        /// the darker - 200000368
        /// </summary>
        public static readonly long DARKER = 200000368;

        /// <summary>
        /// the redder - 200000369
        /// </summary>
        public static readonly long REDDER = 200000369;

        /// <summary>
        /// the greener - 200000370
        /// </summary>
        public static readonly long GREENER = 200000370;

        /// <summary>
        /// the bluer - 200000371
        /// </summary>
        public static readonly long BLUER = 200000371;

        /// <summary>
        /// the yellower - 200000372
        /// </summary>
        public static readonly long YELLOWER = 200000372;

        /// <summary>
        /// the stronger - 200000373
        /// </summary>
        public static readonly long STRONGER = 200000373;

        /// <summary>
        /// the weaker - 200000374
        /// </summary>
        public static readonly long WEAKER = 200000374;

        /// <summary>
        /// the bluer-greener - 200000375
        /// </summary>
        public static readonly long BLUERGREENER = 200000375;

        /// <summary>
        /// the yellower-redder - 200000376
        /// </summary>
        public static readonly long YELLOWERREDDER = 200000376;

        /// <summary>
        /// the Pass - 200000377
        /// </summary>
        public static readonly long PASS = 200000377;

        /// <summary>
        /// the Fail - 200000378
        /// </summary>
        public static readonly long FAIL = 200000378;

        /// <summary>
        /// the Use Constraints - 200000379
        /// </summary>
        public static readonly long USECONSTRAINTS = 200000379;

        /// <summary>
        /// the THEORETICALRECIPE - 200000380
        /// </summary>
        public static readonly long THEORETICALRECIPE = 200000380;

        /// <summary>
        /// the MEASUREDBATCH - 200000381
        /// </summary>
        public static readonly long MEASUREDBATCH = 200000381;

        /// <summary>
        /// the ORIGINAL - 200000385
        /// </summary>
        public static readonly long ORIGINAL = 200000385;

        /// <summary>
        /// the MEASURED - 200000386
        /// </summary>
        public static readonly long MEASURED = 200000386;

        /// <summary>
        /// the CORRECTED - 200000387
        /// </summary>
        public static readonly long CORRECTED = 200000387;

        /// <summary>
        /// the RECALCULATE - 200000388
        /// </summary>
        public static readonly long RECALCULATE = 200000388;

        /// <summary>
        /// the translation the data protection - 200000398
        /// </summary>
        public static readonly long DATAPROTECTION = 200000398;

        /// <summary>
        /// the translation the data protection statement - 200000399
        /// </summary>
        public static readonly long DATAPROTECTIONSTATEMENT = 200000399;

        /// <summary>
        /// the translation the confirm data protection statement - 200000400
        /// </summary>
        public static readonly long CONFIRMDATAPROTECTIONSTATEMENT = 200000400;

        /// <summary>
        /// the translation the full privacy statement LINK - 200000401
        /// </summary>
        public static readonly long FULLPRIVACYSTATEMENTLINK = 200000401;

        /// <summary>
        /// the translation the GDPR consent date - 200000402
        /// </summary>
        public static readonly long GDPRCONSENTDATE = 200000402;

        /// <summary>
        /// the translation the EDIT SCHEDULE - 200000403
        /// </summary>
        public static readonly long EDITSCHEDULE = 200000403;

        /// <summary>
        /// the translation the HOUR - 200000404
        /// </summary>
        public static readonly long HOUR = 200000404;

        /// <summary>
        /// the translation the MINUTE - 200000405
        /// </summary>
        public static readonly long MINUTE = 200000405;

        /// <summary>
        /// the translation the DAILY - 200000406
        /// </summary>
        public static readonly long DAILY = 200000406;

        /// <summary>
        /// the translation the WEEKLY - 200000407
        /// </summary>
        public static readonly long WEEKLY = 200000407;

        /// <summary>
        /// the translation the MONTHLY - 200000408
        /// </summary>
        public static readonly long MONTHLY = 200000408;

        /// <summary>
        /// the translation the EVERY - 200000409
        /// </summary>
        public static readonly long EVERY = 200000409;

        /// <summary>
        /// the translation the DAYS - 200000410
        /// </summary>
        public static readonly long DAYS = 200000410;

        /// <summary>
        /// the translation the RECURDEVERY - 200000411
        /// </summary>
        public static readonly long RECURDEVERY = 200000411;

        /// <summary>
        /// the translation the WEEKSON - 200000412
        /// </summary>
        public static readonly long WEEKSON = 200000412;

        /// <summary>
        /// the translation the MONDAY - 200000413
        /// </summary>
        public static readonly long MONDAY = 200000413;

        /// <summary>
        /// the translation the TUESDAY - 200000414
        /// </summary>
        public static readonly long TUESDAY = 200000414;

        /// <summary>
        /// the translation the WEDNESDAY - 200000415
        /// </summary>
        public static readonly long WEDNESDAY = 200000415;

        /// <summary>
        /// the translation the THURSDAY - 200000416
        /// </summary>
        public static readonly long THURSDAY = 200000416;

        /// <summary>
        /// the translation the FRIDAY - 200000417
        /// </summary>
        public static readonly long FRIDAY = 200000417;

        /// <summary>
        /// the translation the SATURDAY - 200000418
        /// </summary>
        public static readonly long SATURDAY = 200000418;

        /// <summary>
        /// the translation the SUNDAY - 200000419
        /// </summary>
        public static readonly long SUNDAY = 200000419;

        /// <summary>
        /// the translation the DAY - 200000420
        /// </summary>
        public static readonly long DAY = 200000420;

        /// <summary>
        /// the translation the OFEVERY - 200000421
        /// </summary>
        public static readonly long OFEVERY = 200000421;

        /// <summary>
        /// the translation the MONTHS - 200000422
        /// </summary>
        public static readonly long MONTHS = 200000422;

        /// <summary>
        /// the translation the THE - 200000423
        /// </summary>
        public static readonly long THE = 200000423;

        /// <summary>
        /// the translation the FIRST - 200000424
        /// </summary>
        public static readonly long FIRST = 200000424;

        /// <summary>
        /// the translation the SECOND - 200000425
        /// </summary>
        public static readonly long SECOND = 200000425;

        /// <summary>
        /// the translation the THIRD - 200000426
        /// </summary>
        public static readonly long THIRD = 200000426;

        /// <summary>
        /// the translation the FOURTH - 200000427
        /// </summary>
        public static readonly long FOURTH = 200000427;

        /// <summary>
        /// the translation the LAST - 200000428
        /// </summary>
        public static readonly long LAST = 200000428;

        /// <summary>
        /// the translation the AT - 200000429
        /// </summary>
        public static readonly long AT = 200000429;

        /// <summary>
        /// the translation search online which searches for the product on the internet (update online - 200000430
        /// </summary>
        public static readonly long SEARCHONLINE = 200000430;

        /// <summary>
        /// the translation Scan multiple times - 200000435
        /// </summary>
        public static readonly long SCANMULTIPLETIMES = 200000435;

        /// <summary>
        /// the translation Scan multiple times explanation - 200000436
        /// </summary>
        public static readonly long SCANMULTIPLETIMESEXPLANATION = 200000436;

        /// <summary>
        /// the translation Export CSV - 200000438
        /// </summary>
        public static readonly long EXPORTCSV = 200000438;

        /// <summary>
        /// the translation Export CSV ok (frozen in csv file) - 200000439
        /// </summary>
        public static readonly long EXPORTCSVOKMSG = 200000439;

        /// <summary>
        /// the translation Export own colors CSV - 200000440
        /// </summary>
        public static readonly long EXPORTOWNCOLORSCSV = 200000440;

        /// <summary>
        /// the translation Export own colors CSV ok - 200000441
        /// </summary>
        public static readonly long EXPORTOWNCOLORSCSVOKMSG = 200000441;

        /// <summary>
        /// the translation Export recoverables CSV - 200000466
        /// </summary>
        public static readonly long EXPORTRECOVERABLESCSV = 200000466;

        /// <summary>
        /// the translation Export log CSV ok - 200000443
        /// </summary>
        public static readonly long ZIPPEDANDCOPIEDLOGFILES = 200000443;

        /// <summary>
        /// the translation Export log CSV ok - 200000444
        /// </summary>
        public static readonly long ZIPPEDANDCOPIEDLOGFILESOKMSG = 200000444;

        /// <summary>
        /// The Neutral translation - 200000449
        /// </summary>
        public static readonly long NEUTRAL = 200000449;

        /// <summary>
        /// The Tonal translation - 200000450
        /// </summary>
        public static readonly long TONAL = 200000450;

        /// <summary>
        /// The Designer translation - 200000451
        /// </summary>
        public static readonly long DESIGNER = 200000451;

        /// <summary>
        /// The Export - 200000455
        /// </summary>
        public static readonly long EXPORT = 200000455;

        /// <summary>
        /// the translation COMPARISONEXPORTED - 200000456
        /// </summary>
        public static readonly long COMPARISONEXPORTED = 200000456;

        /// <summary>
        /// Message shown when an unhandled exception occurs.
        /// </summary>
        public static readonly long UNHANDLEDEXCEPTIONMSG = 102000004999;

        /// <summary>
        /// The translation Amount Left Over, 200000468
        /// </summary>
        public static readonly long AmountLeftOverDescription = 200000468;

        /// <summary>
        /// The translation Left Over, 200000469
        /// </summary>
        public static readonly long LeftOvers = 200000469;

        /// <summary>
        /// The mark as leftover dropdown translation, Mark as Left Over;200000470
        /// </summary>
        public static readonly long MarkAsLeftOver = 200000470;

        /// <summary>
        /// The remove left over from stock dropdown translation, Remove Left Overs;200000471
        /// </summary>
        public static readonly long RemoveLeftOver = 200000471;

        /// <summary>
        /// The delete left over translation, Do you really want to delete the left over?;200000472
        /// </summary>
        public static readonly long RemoveLeftOverQuestion = 200000472;

        /// <summary>
        /// The message Please write the id of the left over on the can, 200000473
        /// </summary>
        public static readonly long WriteLeftOverIdOnCan = 200000473;

        /// <summary>
        /// The message The left over has been used, 200000474
        /// </summary>
        public static readonly long LeftOverHasBeenUsed = 200000474;

        /// <summary>
        /// The message ""Left Over: {0}, Amount Left: {1}", 200000475
        /// </summary>
        public static readonly long LeftOverAmountLeft = 200000475;

        /// <summary>
        /// The message Confirm if the leftover should be used, 200000476
        /// </summary>
        public static readonly long ConfirmIfLeftOverShouldBeUsed = 200000476;

        /// <summary>
        /// The original can contents message; Original Can Contents;200000477
        /// </summary>
        public static readonly long OriginalCanContents = 200000477;

        /// <summary>
        /// The export leftovers to CSV button caption; Export To CSV;200000478
        /// </summary>
        public static readonly long ExportLeftOversToCsv = 200000478;

        /// <summary>
        /// Translation for the word "Deliveries".;200000479
        /// </summary>
        public static readonly long Deliveries = 200000479;

        /// <summary>
        /// The message Take the left over with id {0} from the shelves; 200000480
        /// </summary>
        public static readonly long PleaseTakeLeftOverWithIdFromShelve = 200000480;

        /// <summary>
        /// The message This left over has an amount left of, 200000481
        /// </summary>
        public static readonly long ThisLeftOverHasAnAmountOf = 200000481;

        /// <summary>
        /// The message Pour the left over in a can; 200000482
        /// </summary>
        public static readonly long PourLeftOverInCan = 200000482;

        /// <summary>
        /// The label for the amout that you are going to use of a left over; 200000483
        /// </summary>
        public static readonly long SpecifyAmountUsed = 200000483;

        /// <summary>
        /// The labele when the left over is fully used; 200000484
        /// </summary>
        public static readonly long LeftOverIsFullyUsed = 200000484;
        
        /// <summary>
        /// translation key for settingssaved.
        /// </summary>
        public static readonly long Settingssaved = 200000496;

        /// <summary>
        /// translation key for versioninfo. Details: Version Info
        /// </summary>
        public static readonly long VersionInfo = 13001044;
        
        /// <summary>
        /// translation key for AdvancedVersionInfo - Details: Advanced Version Info
        /// </summary>
        public static readonly long AdvancedVersionInfo = 13001002;

        /// <summary>
        /// translation key for Notavailable - Details: Not available
        /// </summary>
        public static readonly long NotAvailable = 200000497;

        /// <summary>
        /// translation key for ChromascanTermsAndCondtionsTitle.; 200000498
        /// </summary>
        public static readonly long ChromascanTermsAndConditionsTitle = 200000498;

        /// <summary>
        /// translation key for ChromascanTermsAndCondtionsMesssage.; 200000499
        /// </summary>
        public static readonly long ChromascanTermsAndConditionsMessage = 200000499;

        /// <summary>
        /// translation key for AgreeChromascanTermsAndCondtions.; 200000500
        /// </summary>
        public static readonly long AgreeChromascanTermsAndConditions = 200000500;

        /// <summary>
        /// translation key for DisagreeChromascanTermsAndCondtions.; 200000501
        /// </summary>
        public static readonly long DisagreeChromascanTermsAndConditions = 200000501;

        /// <summary>
        /// translation key for RenameColor = 200000502
        /// </summary>
        public static readonly long RenameColour = 200000502;
    }
}
