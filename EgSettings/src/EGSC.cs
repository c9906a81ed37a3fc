/*
 * Supplies the fixed text keys that name individual settings, plus three path fragments for
 * joining onto folder paths. Every member is a public const string on one class, so there is no
 * state, no setup and no call order; callers read them as EGSC.NAME. C# compiles a const value
 * into each assembly that references it, so a changed value reaches other assemblies only after
 * they are rebuilt, and any text saved earlier under the old value will no longer equal the new
 * one. Several different names share the same text, and many values are prefixes of other values;
 * both are noted where they occur.
 */
namespace EgSettings
{
    /// <summary>
    /// The class has no instance members, yet it is not static, so new EGSC() compiles but gives an
    /// object with nothing on it; every member is reached through the type name. Nothing in the
    /// language stops two names from holding one value, so the text of any new key should be
    /// checked against the existing values before it is added.
    /// </summary>
    public class EGSC
    {
        /// Constants for Settings worksheets and individual objects.
        public const string C_SHAPE_FILE_FOLDER = "\\Shapefiles_";
        /// <summary>
        /// C_SHAPE_FILE_FOLDER above starts with a backslash and this one does not. The first fits
        /// straight onto a folder path that has no trailing separator; this one fits where a
        /// separator is already present or a bare relative name is wanted. Both end with an
        /// underscore, so an appended suffix follows it directly: "Data" + C_SHAPE_FILE_FOLDER +
        /// "X" gives Data\Shapefiles_X, while C_SHAPE_FILE_FOLDER2 + "X" gives Shapefiles_X.
        /// </summary>
        public const string C_SHAPE_FILE_FOLDER2 = "Shapefiles_";
        /// <summary>
        /// This fragment has a backslash at both ends and a space in the middle. "Root" +
        /// C_MXD_FILE_FOLDER + "a.mxd" gives Root\MXD Files\a.mxd with no separator added by the
        /// caller, but appending it to a path that already ends in a backslash doubles the
        /// separator. If such a path is passed as an unquoted command-line argument, the space
        /// splits it in two.
        /// </summary>
        public const string C_MXD_FILE_FOLDER = "\\MXD Files\\";
        /// <summary>
        /// From here on the values are upper-case words joined by underscores. Ordinal string
        /// equality in .NET is case-sensitive, so a lookup that uses == or Equals without a
        /// case-insensitive comparer treats PUBLISHMAP and PublishMap as different keys.
        /// </summary>
        public const string C_SET_PUBMAP = "PUBLISHMAP";
        public const string C_SET_DATASET = "DATASET";
        public const string C_SET_POST_LIST = "POST_LIST";
        public const string C_SET_POST_DESC = "POST_DESC";
        public const string C_SET_USET_LIST = "USET_LIST";
        /// <summary>
        /// The escaped literal "\\" is one backslash character, length 1. It is the same separator
        /// that opens C_SHAPE_FILE_FOLDER and brackets C_MXD_FILE_FOLDER, so "A" + C_SET_BKSLSH +
        /// "B" gives A\B.
        /// </summary>
        public const string C_SET_BKSLSH = "\\";
        /// <summary>
        /// COLOR, WIDTH and LINE_WIDTH have no group prefix. They differ from prefixed keys such as
        /// SL_LINE_COLOR or 2D_SYMBOL_COLOR, so a group-specific colour or width is stored under
        /// its own text and never collides with these three.
        /// </summary>
        public const string C_SET_COLOR = "COLOR";
        public const string C_SET_WIDTH = "WIDTH";
        public const string C_SET_LINE_WIDTH = "LINE_WIDTH";
        public const string C_SET_CHOSEN_ITEMS = "CHOSEN_LIST_ITEMS";
        public const string C_SET_LEASE_BLK_HOR_LOC = "LEASE_PROP_BLOCK_HOR_LOC";
        public const string C_SET_LEASE_BLK_VER_LOC = "LEASE_PROP_BLOCK_VER_LOC";
        /// <summary>
        /// The seven position words from here to C_SET_CENTER are three top, three bottom and one
        /// centre position. C_SET_CENTER has the same text as C_SET_JUST_CENTER further down, so a
        /// value written through either name compares equal to both, and code that branches on the
        /// text cannot tell which name produced it.
        /// </summary>
        public const string C_SET_TOP_CENTER = "TOP_CENTER";
        public const string C_SET_TOP_RIGHT ="TOP_RIGHT";    
        public const string C_SET_TOP_LEFT = "TOP_LEFT";
        public const string C_SET_BOTTOM_CENTER ="BOTTOM_CENTER" ;    
        public const string C_SET_BOTTOM_RIGHT ="BOTTOM_RIGHT" ;  
        public const string C_SET_BOTTOM_LEFT ="BOTTOM_LEFT";    
        public const string C_SET_CENTER  ="CENTER" ;     
        /// <summary>
        /// ON_CENTER, ON_LEFT and ON_RIGHT carry an ON_ prefix, so they differ from the plain LEFT,
        /// CENTER and RIGHT below. The text of C_SET_JUST_ON, ON, is a prefix of each of them and
        /// of ON_OFF, so a StartsWith test instead of full equality would confuse these keys.
        /// </summary>
        public const string C_SET_ON_CENTER = "ON_CENTER";
        public const string C_SET_ON_LEFT   =   "ON_LEFT" ;
        public const string C_SET_ON_RIGHT    =  "ON_RIGHT" ;
        /// <summary>
        /// The justification names keep JUST but their text drops it: C_SET_JUST_ABOVE holds ABOVE
        /// and C_SET_JUST_ON holds ON. The eight words ABOVE, ON, BELOW, LEFT, CENTER, RIGHT, TOP
        /// and BOTTOM are distinct from one another, so one string field can hold any of them
        /// without ambiguity.
        /// </summary>
        public const string C_SET_JUST_ABOVE  =  "ABOVE" ;
        public const string C_SET_JUST_ON     =  "ON" ;
        public const string C_SET_JUST_BELOW = "BELOW";
        public const string C_SET_JUST_LEFT  =  "LEFT";
        /// <summary>
        /// Because this value equals C_SET_CENTER, a C# switch cannot have case labels for both
        /// constants; the compiler rejects the second as a duplicate case label. The same holds for
        /// the other pairs that share text: OPERATOR, STATUS, OCS_NUMBER, VERTICAL_OFFSET and
        /// HORIZONTAL_OFFSET.
        /// </summary>
        public const string C_SET_JUST_CENTER =  "CENTER";
        public const string C_SET_JUST_RIGHT  =  "RIGHT";
        public const string C_SET_JUST_TOP    =  "TOP";
        public const string C_SET_JUST_BOTTOM  =  "BOTTOM";
        /// <summary>
        /// OPERATOR here has the same text as C_SET_PIPE_OP. ON_OFF has no prefix, and
        /// POST_SYMBOL_ON_OFF and POST_ANNOTATION_ON_OFF both end with it, so an EndsWith test for
        /// ON_OFF matches all three keys.
        /// </summary>
        public const string C_SET_OPERATOR  =  "OPERATOR" ;
        public const string C_SET_ON_OFF  =  "ON_OFF" ;
        /// <summary>
        /// Several names in this run abbreviate while the text spells the word out: C_SET_LE_TERM
        /// holds LEASE_TERM, C_SET_CONAM holds COMPANY_NAME and C_SET_LENAM holds LESSEE_NAME. A
        /// text search for a stored key finds its value here, not the constant's name. C_SET_OCS
        /// holds OCS_NUMBER, the same text as C_SET_WE_TEX_OCSNUM in the well group.
        /// </summary>
        public const string C_SET_LEASE_STAT = "LEASE_STATUS" ; 
        public const string C_SET_SALE_NAME =   "SALE_NAME" ;  
        public const string C_SET_LE_TERM =   "LEASE_TERM" ;  
        public const string C_SET_MINERAL_COV = "MINERAL_COVERAGE" ;  
        public const string C_SET_PLAN_AREA = "PLANNING_AREA" ;  
        public const string C_SET_CONAM = "COMPANY_NAME" ;  
        public const string C_SET_LENAM =   "LESSEE_NAME" ;  
        public const string C_SET_ORD4 =    "ORDER_4" ;  
        public const string C_SET_OCS =  "OCS_NUMBER" ;  
        public const string C_SET_BONUS_ACRE =  "BONUS_PER_ACRE" ;   
        public const string C_SET_BONUS_PD =   "BONUS_PAID" ;  
        public const string C_SET_SALE_DT =    "SALE_DATE" ;  
        public const string C_SET_EFF_DT =      "EFFECTIVE_DATE" ;  
        public const string C_SET_STAT_DT =      "STATUS_DATE" ;  
        public const string C_SET_EXP_DT =     "EXPIRATION_DATE" ;  
        public const string C_SET_TERM_DT =  "TERMINATION_DATE" ;  
        public const string C_SET_CASE_PROD =   "CASINGHEAD_PROD" ;  
        public const string C_SET_COND_PROD =    "CONDENSATE_PROD" ;
        public const string C_SET_PROD_TERM =     "PRODUCTION_TERM"  ;
        public const string C_SET_PROD_EXCL =      "PRODUCTION_EXCLUDE" ;
        public const string C_SET_REG_LEASE_BOUND =     "REGULAR_LEASE_BOUNDS";
        public const string C_SET_BOUND_WIDTH =    "LEASE_BOUND_WIDTH" ;
        public const string C_SET_BOUND_TYPE  =    "LEASE_BOUND_TYPE" ;
        public const string C_SET_BOUND_COLOR =    "LEASE_BOUND_COLOR" ;
        public const string C_SET_DETAIL_TEXT =    "DETAIL_TEXT" ;
        public const string C_SET_SCALE_TEXT =    "SCALE_TEXT" ;
        public const string C_SET_POST_BONUS =    "LEASE_BONUS" ;
        public const string C_SET_PER_DEC =   "PERCENT_DECIMAL_PLACES" ;
        public const string C_SET_ABBR_STAT =  "ABBREVIATE_STATUS" ;
        public const string C_SET_ABBR_NAME =  "ABBREVIATE_NAME" ;
        public const string C_SET_POST_SPEC_LEASES =   "POST_SPECIAL_LEASES";
        public const string C_SET_NBL_HEIGHT =  "NBL_HEIGHT" ;
        public const string C_SET_NBL_COLOR =  "NBL_COLOR" ;
        public const string C_SET_NBL_WEIGHT =  "NBL_WEIGHT" ;
        /// <summary>
        /// LEASE_COLOR_FILL, COLOR_FILL_BAND and FILL_COLOR further down are three separate keys,
        /// so a colour stored under one is not read under another.
        /// </summary>
        public const string C_SET_COLOR_FILL =    "LEASE_COLOR_FILL" ;
        public const string C_SET_POST_TEXT =  "POST_TEXT" ;
        public const string C_SET_AREA_FED =  "FEDERAL_LEASES" ;
        public const string C_SET_AREA_STATE =   "STATE_LEASES" ;
        public const string C_SET_QUAL_LIST =   "QUALIFIER_SETS" ;
        public const string C_SET_DESC =   "DESCRIPTION" ;
        /// <summary>
        /// These two keys end in the full word JUSTIFICATION. C_SET_HOR_JUST and C_SET_VER_JUST
        /// below end in JUST, so they are different keys, and a value written under one pair is not
        /// seen under the other.
        /// </summary>
        public const string C_SET_VERT_JUST =   "VERTICAL_JUSTIFICATION" ;
        public const string C_SET_HORIZ_JUST =   "HORIZONTAL_JUSTIFICATION" ;
        public const string C_SET_TEXT_HEIGHT =   "TEXT_HEIGHT" ;
        public const string C_SET_TEXT_WEIGHT =   "TEXT_WEIGHT" ;
        /// <summary>
        /// VERTICAL_OFFSET and HORIZONTAL_OFFSET are repeated below by C_SET_VERT_OFF and
        /// C_SET_HOR_OFF, so each offset has two names for one key. Among the long and short name
        /// styles, only these offsets share text; the justification keys do not.
        /// </summary>
        public const string C_SET_VERT_OFFSET =   "VERTICAL_OFFSET" ;
        public const string C_SET_HORIZ_OFFSET  = "HORIZONTAL_OFFSET" ;
        public const string C_SET_TEXT_COLOR  = "TEXT_COLOR" ;
        public const string C_SET_IR_TEXT_COLOR = "IR_TEXT_COLOR" ;
        /// <summary>
        /// The five COMPANY_MATCH_ keys share that prefix, and no other value here starts with it,
        /// so StartsWith("COMPANY_MATCH_") gathers exactly these five. COMPANY_NAME does not start
        /// with the prefix and is not gathered.
        /// </summary>
        public const string C_SET_CM_OPR   =   "COMPANY_MATCH_OPERATOR" ;
        public const string C_SET_CM_LES  = "COMPANY_MATCH_LESSEE"  ;
        public const string C_SET_CM_BID   =   "COMPANY_MATCH_BID" ;
        public const string C_SET_CM_OPR_RT =   "COMPANY_MATCH_OPERATING_RIGHTS" ;
        public const string C_SET_CM_DESIG_OPR =   "COMPANY_MATCH_DESIGNATED_OPERATOR" ;
        /// <summary>
        /// The seven LESSEE_MATCH_ keys share that prefix, and no other value starts with it.
        /// LESSEE_MATCH_MIN_PERCENT and LESSEE_MATCH_MAX_PERCENT are independent keys; nothing in
        /// this class relates them or requires the minimum to be no greater than the maximum.
        /// </summary>
        public const string C_SET_LM_HIGH =    "LESSEE_MATCH_HIGH_PERCENT" ;
        public const string C_SET_LM_ANY =    "LESSEE_MATCH_ANY_PERCENT" ;
        public const string C_SET_LM_OR =    "LESSEE_MATCH_OR" ;
        public const string C_SET_LM_AND =    "LESSEE_MATCH_AND" ;
        public const string C_SET_LM_SPEC =    "LESSEE_MATCH_SPECIFY_PERCENT" ;
        public const string C_SET_LM_MIN_PER =    "LESSEE_MATCH_MIN_PERCENT" ;
        public const string C_SET_LM_MAX_PER =    "LESSEE_MATCH_MAX_PERCENT" ;
        /// <summary>
        /// The keys from LEASE_ID to LESSEE_&amp;_PERCENT10 are bare words with no group prefix.
        /// STATUS here equals C_SET_PIPE_STATUS, so the two cannot both appear as case labels in
        /// one switch.
        /// </summary>
        public const string C_SET_LE_PROP_LEASE_ID =  "LEASE_ID" ;
        public const string C_SET_LE_PROP_BONUS ="BONUS" ;
        public const string C_SET_LE_PROP_STATUS = "STATUS" ;
        public const string C_SET_LE_PROP_TERM_DT = "TERM_DATE" ;
        /// <summary>
        /// BONUS/ACRES is the one value here that contains a slash. If it is ever used as part of a
        /// file path, the slash acts as a path separator, and in a URL it would need escaping.
        /// </summary>
        public const string C_SET_LE_PROP_BPA = "BONUS/ACRES" ;
        public const string C_SET_LE_PROP_ACRES =  "ACRES" ;
        public const string C_SET_LE_PROP_MINERAL =  "MINERAL" ;
        /// <summary>
        /// The unnumbered key is followed by ten numbered forms, and each equals the base text plus
        /// the decimal number: C_SET_LE_PROP_LNP + 3 gives LESSEE_&amp;_PERCENT3, the text of
        /// C_SET_LE_PROP_LNP3. The base is a prefix of all ten, and LESSEE_&amp;_PERCENT1 is a
        /// prefix of LESSEE_&amp;_PERCENT10, so keys must be compared whole. The ampersand must be
        /// escaped wherever these keys are written into XML or HTML.
        /// </summary>
        public const string C_SET_LE_PROP_LNP =  "LESSEE_&_PERCENT";
        public const string C_SET_LE_PROP_LNP1 =   "LESSEE_&_PERCENT1";
        public const string C_SET_LE_PROP_LNP2 =    "LESSEE_&_PERCENT2" ;
        public const string C_SET_LE_PROP_LNP3 =    "LESSEE_&_PERCENT3" ;
        public const string C_SET_LE_PROP_LNP4 =    "LESSEE_&_PERCENT4" ;
        public const string C_SET_LE_PROP_LNP5 =   "LESSEE_&_PERCENT5" ;
        public const string C_SET_LE_PROP_LNP6 =    "LESSEE_&_PERCENT6" ;
        public const string C_SET_LE_PROP_LNP7 =    "LESSEE_&_PERCENT7" ;
        public const string C_SET_LE_PROP_LNP8  =  "LESSEE_&_PERCENT8" ;
        public const string C_SET_LE_PROP_LNP9 =   "LESSEE_&_PERCENT9" ;
        /// <summary>
        /// Ten is the highest numbered form, so keys built by concatenation match constants here
        /// only for 1 through 10; C_SET_LE_PROP_LNP + 0 or + 11 gives text that no constant in this
        /// class defines.
        /// </summary>
        public const string C_SET_LE_PROP_LNP10 =   "LESSEE_&_PERCENT10" ;
        public const string C_SET_TEXT_WIDTH  =  "TEXT_WIDTH"  ;
        public const string C_SET_TEXT_TYPE  ="TEXT_TYPE" ;
        /// <summary>
        /// C_SET_VERT_OFF holds the same text as C_SET_VERT_OFFSET, so it is a second name for the
        /// vertical offset key, just as C_SET_HOR_OFF is for the horizontal one.
        /// </summary>
        public const string C_SET_VERT_OFF  = "VERTICAL_OFFSET" ;
        /// <summary>
        /// Duplicates the text of C_SET_HORIZ_OFFSET, so the two names are interchangeable when
        /// reading or writing.
        /// </summary>
        public const string C_SET_HOR_OFF  =  "HORIZONTAL_OFFSET" ;
        /// <summary>
        /// These short-form keys, HORIZONTAL_JUST and VERTICAL_JUST, differ from the long forms
        /// held by C_SET_HORIZ_JUST and C_SET_VERT_JUST. Unlike the offset names just above, the
        /// short and long justification names are not interchangeable.
        /// </summary>
        public const string C_SET_HOR_JUST  =  "HORIZONTAL_JUST" ;
        public const string C_SET_VER_JUST  = "VERTICAL_JUST" ;
        public const string C_SET_TEXT_PLACEMENT  =   "TEXT_PLACEMENT"; 
        public const string C_SET_PLOT_BOUND   =   "PLOT_BOUNDARY"; 
        public const string C_SET_COLOR_BAND      =   "COLOR_BAND" ;
        public const string C_SET_COLOR_BAND_WIDTH  =   "COLOR_BAND_WIDTH";
        /// <summary>
        /// The text of C_SET_CHECK_ANNOTATION is NO_ANNOTATION, so a search for the stored key must
        /// use that word rather than the constant's name.
        /// </summary>
        public const string C_SET_CHECK_ANNOTATION  =  "NO_ANNOTATION";
        public const string C_SET_COLOR_FILL_BAND  =  "COLOR_FILL_BAND";
        public const string C_SET_POST_SYMBOL  =   "POST_SYMBOL";
        /// <summary>
        /// Eight display options here have APD_ twins further down with the same endings:
        /// ABBREVIATE_OP, STANDARD_OPABBR, SYMBOL_SIZE, INACTIVE_DARK, ABE_PREFIX,
        /// DISPLAY_SYMBOL_BORDER, SYMBOL_BORDER_COLOR and SYMBOL_BORDER_WIDTH. Replacing PLAN_ with
        /// APD_ in any of these eight values gives its twin, for example PLAN_SYMBOL_SIZE and
        /// APD_SYMBOL_SIZE.
        /// </summary>
        public const string C_SET_PLAN_ABBREVIATE_OP   =  "PLAN_ABBREVIATE_OP";
        public const string C_SET_PLAN_STD_OPABBR    =   "PLAN_STANDARD_OPABBR" ;
        public const string C_SET_PLAN_SYMBOL_SIZE    =   "PLAN_SYMBOL_SIZE";
        public const string C_SET_PLAN_INACTIVE_DARK  =   "PLAN_INACTIVE_DARK";
        public const string C_SET_PLAN_ABEPREFIX     =  "PLAN_ABE_PREFIX";
        public const string C_SET_PLAN_DISP_SYMBORDER =  "PLAN_DISPLAY_SYMBOL_BORDER";
        public const string C_SET_PLAN_SYMBORDER_COLOR  =  "PLAN_SYMBOL_BORDER_COLOR";
        public const string C_SET_PLAN_SYMBORDER_WIDTH  =  "PLAN_SYMBOL_BORDER_WIDTH";
        /// <summary>
        /// PLAN_CTRL_CODE, on the next line, is a prefix of PLAN_CTRL_CODE_NUM, so the two keys
        /// must be compared whole.
        /// </summary>
        public const string C_SET_PLAN_CTRL_CODE_NUM   =  "PLAN_CTRL_CODE_NUM"; 
        public const string C_SET_PLAN_CTRL_CODE  =   "PLAN_CTRL_CODE"; 
        public const string C_SET_PLAN_TYPE_CODE   =  "PLAN_TYPE_CODE"; 
        public const string C_SET_PLAN_OPERATOR   =   "PLAN_OPERATOR"; 
        public const string C_SET_PLAN_RECV_DATE   =  "PLAN_RECEIVED_DATE";
        public const string C_SET_PLAN_CTRL_NUMBER  =  "PLAN_CTRL_NUMBER";
        public const string C_SET_PLAN_SITE_NAME  = "PLAN_SITE_NAME";
        public const string C_SET_PLAN_SITE_TYPE  =  "PLAN_SITE_TYPE";
        public const string C_SET_PLAN_SITE_CANCEL_DATE  =  "PLAN_SITE_CANCEL_DATE";
        public const string C_SET_PLAN_SURF_LEASE  = "PLAN_SURF_LEASE";
        public const string C_SET_PLAN_BOTT_LEASE   =  "PLAN_BOTT_LEASE";
        public const string C_SET_PLAN_SYM_TYPE_CODE  =  "PLAN_SYM_TYPE_CODE";
        public const string C_SET_PLAN_SYM_OPERATOR  =  "PLAN_SYM_OPEARTOR";
        public const string C_SET_PLAN_POSTBLOCKTEXT  =  "PLAN_POSTBLOCKTEXT";
        public const string C_SET_PLAN_POSTSITETEXT =  "PLAN_POSTSITETEXT";
        public const string C_SET_PLAN_HOR_LOC =     "PLAN_HOR_LOC";
        public const string C_SET_PLAN_VER_LOC =      "PLAN_VER_LOC";
        public const string C_SET_PLAN_HOR_OFFSET =  "PLAN_HOR_OFFSET";
        /// <summary>
        /// Five groups each have a SELECT_USER_OPTABLE key paired with a USER_OPERATOR_TABLE key:
        /// PLANS_, PIPE_, WELL_, PLATFORM_ and APD_. This pair uses PLANS_, whose fifth character
        /// is S, so StartsWith("PLAN_") does not match these two keys.
        /// </summary>
        public const string C_SET_PL_SELECT_USER_OPTABLE =  "PLANS_SELECT_USER_OPTABLE";
        public const string C_SET_PL_USER_OPTABLE =   "PLANS_USER_OPERATOR_TABLE";
        /// <summary>
        /// The old key is the current text plus _OLD, so the current key SYMTXT_CHOSEN_TEXTS is a
        /// prefix of SYMTXT_CHOSEN_TEXTS_OLD, and a StartsWith test cannot tell them apart.
        /// </summary>
        public const string C_SET_SYMTXT_CHOSEN_ITEMS =  "SYMTXT_CHOSEN_TEXTS";
        public const string C_SET_SYMTXT_CHOSEN_ITEMS_OLD =  "SYMTXT_CHOSEN_TEXTS_OLD";
        /// <summary>
        /// The names of these four use SYMTEXT, while their text, like every other value in this
        /// run, uses SYMTXT. A search for the stored key has to use the shorter spelling.
        /// </summary>
        public const string C_SET_SYMTEXT_OFFSET =    "SYMTXT_OFFSET";
        public const string C_SET_SYMTEXT_HEIGHT =     "SYMTXT_HEIGHT";
        public const string C_SET_SYMTEXT_WEIGHT =    "SYMTXT_WEIGHT";
        public const string C_SET_SYMTEXT_COLOR =    "SYMTXT_COLOR";
        public const string C_SET_SYMTXT_HORIZ_JUST =    "SYMTXT_HORIZ_JUST";
        public const string C_SET_PIPE_SELECT_USER_OPTABLE =  "PIPE_SELECT_USER_OPTABLE";
        public const string C_SET_PIPE_USER_OPTABLE = "PIPE_USER_OPERATOR_TABLE";
        public const string C_SET_TEXT_OFFSET = "TEXT_OFFSET";
        /// <summary>
        /// The pipe item keys carry no PIPE_ prefix in their text: REFNUM_NUMBER, SEGMENT_NUMBER,
        /// OPERATOR, PROD_CODE, LENGTH, SIZE and STATUS. OPERATOR equals C_SET_OPERATOR and STATUS
        /// equals C_SET_LE_PROP_STATUS.
        /// </summary>
        public const string C_SET_PIPE_REFNUM =  "REFNUM_NUMBER";
        public const string C_SET_PIPE_SEGNUM =   "SEGMENT_NUMBER";
        public const string C_SET_PIPE_OP =  "OPERATOR" ;
        public const string C_SET_PIPE_PRODCODE =  "PROD_CODE";
        public const string C_SET_PIPE_LENGTH =  "LENGTH" ;
        public const string C_SET_PIPE_SIZE =  "SIZE" ;
        public const string C_SET_PIPE_STATUS =  "STATUS" ;
        /// <summary>
        /// TEXT_CHECK_FIT differs from CL_CHECKFIT and SL_CHECKFIT. POST_INACTIVE_DARK, a few lines
        /// down, likewise differs from PLAN_INACTIVE_DARK and APD_INACTIVE_DARK.
        /// </summary>
        public const string C_SET_CHECK_FIT =  "TEXT_CHECK_FIT" ;
        public const string C_SET_ABBREVIATION =  "PIPE_ABBREVIATION" ;
        public const string C_SET_SYMBOL_HEIGHT =  "SYMBOL_HEIGHT" ;
        public const string C_SET_SYMBOL_WEIGHT =  "SYMBOL_WEIGHT" ;
        public const string C_SET_SYMBOL_COLOR =  "SYMBOL_COLOR" ;
        public const string C_SET_CHECK_INACT_DARK =  "POST_INACTIVE_DARK";
        /// <summary>
        /// The text of C_SET_WE_TEX_PROSPECT_NAME is WELLS_PROSPECT_NAME, while C_SET_PRSP_NAME,
        /// two lines below, holds PROSPECT_NAME. The two are separate keys.
        /// </summary>
        public const string C_SET_WE_TEX_PROSPECT_NAME =  "WELLS_PROSPECT_NAME";
        public const string C_SET_POST_TEXT_MULTLINE =  "POST_TEXT_MULTLINE";
        /// <summary>
        /// All ten values from here to PROSPECT_OPERATOR start with PROSPECT_, and no other value
        /// here does, so that prefix selects exactly this group. PROSPECT_STATUS and
        /// PROSPECT_OPERATOR differ from the bare STATUS and OPERATOR keys.
        /// </summary>
        public const string C_SET_PRSP_NAME =  "PROSPECT_NAME";
        public const string C_SET_PRSP_DISCOVERY_DATE =  "PROSPECT_DISCOVERY_DATE";
        public const string C_SET_PRSP_PROD_YEAR =  "PROSPECT_PROD_YEAR";
        public const string C_SET_PRSP_PROJECTED_PROD_YEAR =  "PROSPECT_PROJECTED_PROD_YEAR";
        public const string C_SET_PRSP_PROD_TYPE =  "PROSPECT_PROD_TYPE";
        public const string C_SET_PRSP_ENTRY_DATE =  "PROSPECT_ENTY_DATE";
        public const string C_SET_PRSP_REVISION_DATE =  "PROSPECT_REVISION_DATE";
        public const string C_SET_PRSP_LAST_REV_BY =    "PROSPECT_LAST_REV_BY";
        public const string C_SET_PRSP_STATUS =    "PROSPECT_STATUS";
        public const string C_SET_PRSP_OPERATOR =    "PROSPECT_OPERATOR";
        /// <summary>
        /// The nine keys from TEX_TEXTHT to TEX_TEXTABBR carry a TEX_ prefix, but the WE_TEX_ item
        /// keys that follow do not. StartsWith("TEX_") therefore selects these nine and none of the
        /// item words. C_SET_WE_TEX_SYMBDIST holds the spelled-out TEX_SYMBOLDISTANCE.
        /// </summary>
        public const string C_SET_WE_TEX_TEXTHT =    "TEX_TEXTHT";
        public const string C_SET_WE_TEX_HJUST  =    "TEX_HJUST";
        public const string C_SET_WE_TEX_VJUST  =  "TEX_VJUST";
        public const string C_SET_WE_TEX_CHOSEN  =  "TEX_CHOSEN";
        public const string C_SET_WE_TEX_GRIDSIZE  =  "TEX_GRIDSIZE";
        public const string C_SET_WE_TEX_SYMBDIST  =  "TEX_SYMBOLDISTANCE";
        public const string C_SET_WE_TEX_HOFFSET  =  "TEX_HOFFSET";
        public const string C_SET_WE_TEX_VOFFSET  =  "TEX_VOFFSET";
        public const string C_SET_WE_TEX_TEXTABBR  =    "TEX_TEXTABBR";
        /// <summary>
        /// The item words from WELL_NUMBER to LAST_DRILLING_RECORD have no shared prefix.
        /// OCS_NUMBER here equals C_SET_OCS.
        /// </summary>
        public const string C_SET_WE_TEX_WELLNUM  =    "WELL_NUMBER";
        public const string C_SET_WE_TEX_WELLNAME  =    "WELL_NAME";
        public const string C_SET_WE_TEX_MD  =    "MEASURED_DEPTH";
        public const string C_SET_WE_TEX_TVD  =    "TRUE_VERT_DEPTH";
        public const string C_SET_WE_TEX_APINUM  =    "API_NUMBER";
        public const string C_SET_WE_TEX_OCSNUM  =    "OCS_NUMBER";
        public const string C_SET_WE_TEX_OPNAME  =    "OPERATOR_NAME";
        public const string C_SET_WE_TEX_TOPNAME  =    "FIRST_TOP_NAME";
        /// <summary>
        /// These two values contain single quotes, and the first ends with a period. Any SQL text
        /// literal built from them must double each quote, and code that splits keys on '.' would
        /// cut the first one.
        /// </summary>
        public const string C_SET_WE_TEX_WELLVEL  =    "LETTER_'V'_FOR_VEL.";
        public const string C_SET_WE_TEX_WELLLOG  =    "LETTER_'L'_FOR_LOG";
        public const string C_SET_WE_TEX_LASTMUDWEIGHT  =    "LAST_MUD_WEIGHT";
        public const string C_SET_WE_TEX_LASTDRILLREC  =    "LAST_DRILLING_RECORD";
        /// <summary>
        /// WELLS_PROPOSED_MD and WELLS_PROPOSED_TVD differ from MEASURED_DEPTH and TRUE_VERT_DEPTH
        /// above, so proposed and measured depths are stored under separate keys.
        /// </summary>
        public const string C_SET_WE_TEX_PMD  =    "WELLS_PROPOSED_MD";
        public const string C_SET_WE_TEX_PTVD  =    "WELLS_PROPOSED_TVD";
        public const string C_SET_WE_SELECT_USER_OPTABLE  =    "WELL_SELECT_USER_OPTABLE";
        public const string C_SET_WE_USER_OPTABLE  =    "WELL_USER_OPERATOR_TABLE";
        public const string C_SET_WE_MD_TVD_SUFFIX  =    "WELL_MD_TVD_SUFFIX";
        public const string C_SET_PF_SELECT_USER_OPTABLE =   "PLATFORM_SELECT_USER_OPTABLE";
        public const string C_SET_PF_USER_OPTABLE =   "PLATFORM_USER_OPERATOR_TABLE";
        /// <summary>
        /// The platform item keys are mostly unprefixed: COMPLEX_ID, ABANDONED_FLAG, DIST2SHORE,
        /// DRILL_FLAG, HELIPORT_FLAG, PROD_FLAG, OIL_PROD_FLAG and STRUC_NAME. Seven keys, from
        /// PF_COMPANY on, start with PF_. PROD_FLAG is the tail of OIL_PROD_FLAG, so an EndsWith
        /// test matches both.
        /// </summary>
        public const string C_SET_PF_COM_ID =   "COMPLEX_ID";
        public const string C_SET_PF_ABANDONED =   "ABANDONED_FLAG";
        public const string C_SET_PF_DIST2SHORE =   "DIST2SHORE" ;
        public const string C_SET_PF_DRILL =   "DRILL_FLAG";
        public const string C_SET_PF_COMPANY =   "PF_COMPANY";
        public const string C_SET_PF_HELIPORT =   "HELIPORT_FLAG";
        public const string C_SET_PF_PRODUCTION =   "PROD_FLAG";
        public const string C_SET_PF_OIL_PROD =   "OIL_PROD_FLAG";
        public const string C_SET_PF_STRUCTURE =   "STRUC_NAME";
        public const string C_SET_PF_POSTALLTEXT =   "PF_POST_ALL_TEXT";
        public const string C_SET_PF_SYMBOL_SIZE =   "PF_SYMBOL_SIZE";
        public const string C_SET_PF_ABANDONED_DARK =   "PF_ABANDONED_DARK";
        public const string C_SET_PF_REMOVED_NOFILL =   "PF_REMOVED_NOFILL";
        public const string C_SET_PF_ABBREVIATE_OP =   "PF_ABBREVIATE_OP";
        public const string C_SET_PF_REMOVAL_DATE =   "PF_REMOVAL_DATE";
        /// <summary>
        /// This APD_ run mirrors the PLAN_ display options; see the PLAN_ABBREVIATE_OP note.
        /// APD_COMPANY_NAME differs from the bare COMPANY_NAME key.
        /// </summary>
        public const string C_SET_APD_SELECT_USER_OPTABLE =   "APD_SELECT_USER_OPTABLE";
        public const string C_SET_APD_USER_OPTABLE =   "APD_USER_OPERATOR_TABLE";
        public const string C_SET_APD_CONAME =   "APD_COMPANY_NAME";
        public const string C_SET_APD_WELLNUM =   "APD_WELL_NUM";
        public const string C_SET_APD_RECV_DATE =   "APD_RECEIVED_DATE";
        public const string C_SET_APD_APPR_DATE =   "APD_APPROVED_DATE";
        public const string C_SET_APD_WELLNAME_SUFFIX =   "APD_WELLNAME_SUFFIX";
        public const string C_SET_APD_ABBREVIATE_OP =   "APD_ABBREVIATE_OP";
        public const string C_SET_APD_STD_OPABBR =   "APD_STANDARD_OPABBR";
        public const string C_SET_APD_SYMBOL_SIZE =   "APD_SYMBOL_SIZE";
        public const string C_SET_APD_INACTIVE_DARK =   "APD_INACTIVE_DARK";
        public const string C_SET_APD_ABEPREFIX =   "APD_ABE_PREFIX";
        public const string C_SET_APD_DISP_SYMBORDER =  "APD_DISPLAY_SYMBOL_BORDER";
        public const string C_SET_APD_SYMBORDER_COLOR =   "APD_SYMBOL_BORDER_COLOR";
        public const string C_SET_APD_SYMBORDER_WIDTH =   "APD_SYMBOL_BORDER_WIDTH";
        /// <summary>
        /// These three unprefixed keys are the tails of prefixed ones. ABBREVIATE_OP ends PLAN_,
        /// PF_ and APD_ABBREVIATE_OP, and STANDARD_OPABBR and ABE_PREFIX end their PLAN_ and APD_
        /// forms, so an EndsWith test for any of them also matches those prefixed keys.
        /// </summary>
        public const string C_SET_ABBREVIATE_OP =   "ABBREVIATE_OP";
        public const string C_SET_STD_OPABBR =   "STANDARD_OPABBR";
        public const string C_SET_ABEPREFIX =   "ABE_PREFIX";
        public const string C_SET_FILL_COLOR =   "FILL_COLOR";
        /// <summary>
        /// The sixteen 3D_INLINE keys have XLINE twins: replacing INLINE with XLINE in each value
        /// gives the matching key, for example 3D_INLINENUM_INC and 3D_XLINENUM_INC. The same swap
        /// maps 3D_PT_ALIGN_INLINE and 3D_LOC_INLINE below onto keys that also exist here.
        /// </summary>
        public const string C_SET_3D_INLINE_PT_INC =   "3D_INLINE_POINT_INCREMENT";
        public const string C_SET_3D_INLINE_PT_OFFSET =   "3D_INLINE_POINT_OFFSET";
        public const string C_SET_3D_INLINE_CHECK_TRACKLINE =   "3D_INLINE_CHECK_TRACKLINE";
        public const string C_SET_3D_INLINE_CHECK_LINENUM =   "3D_INLINE_CHECK_LINENUM";
        public const string C_SET_3D_INLINE_BEG_NUM =   "3D_INLINE_ADD_NUM_TO_BEG";
        public const string C_SET_3D_INLINE_END_NUM =   "3D_INLINE_ADD_NUM_TO_END";
        public const string C_SET_3D_INLINE_LINENUM_INC =   "3D_INLINENUM_INC";
        public const string C_SET_3D_INLINE_LINENUM_OFFSET =   "3D_INLINENUM_OFFSET";
        public const string C_SET_3D_INLINE_TEXT_HEIGHT =   "3D_INLINE_TEXT_HEIGHT";
        /// <summary>
        /// From here the names drop the 3D_ part, as in C_SET_INLINE_COLOR, but the text keeps it,
        /// 3D_INLINE_COLOR. 3D_INLINE_SYMBOL, a few lines down, is a prefix of
        /// 3D_INLINE_SYMBOL_COLOR, so whole-string comparison is needed.
        /// </summary>
        public const string C_SET_INLINE_COLOR =   "3D_INLINE_COLOR";
        public const string C_SET_INLINE_WIDTH =   "3D_INLINE_WIDTH";
        public const string C_SET_INLINE_TYPE =   "3D_INLINE_TYPE";
        public const string C_SET_INLINE_TEXT_COLOR =   "3D_INLINE_TEXT_COLOR";
        public const string C_SET_INLINE_TEXT_WIDTH =   "3D_INLINE_TEXT_WIDTH";
        public const string C_SET_INLINE_SYMBOL_COLOR =   "3D_INLINE_SYMBOL_COLOR";
        public const string C_SET_3D_INLINE_SYMBOL =   "3D_INLINE_SYMBOL";               
        public const string C_SET_3D_XLINE_PT_INC =   "3D_XLINE_POINT_INCREMENT";
        public const string C_SET_3D_XLINE_PT_OFFSET =   "3D_XLINE_POINT_OFFSET";
        public const string C_SET_3D_XLINE_CHECK_TRACKLINE =   "3D_XLINE_CHECK_TRACKLINE";
        public const string C_SET_3D_XLINE_CHECK_LINENUM =   "3D_XLINE_CHECK_LINENUM";
        public const string C_SET_3D_XLINE_BEG_NUM =   "3D_XLINE_ADD_NUM_TO_BEG";
        public const string C_SET_3D_XLINE_END_NUM =   "3D_XLINE_ADD_NUM_TO_END";
        public const string C_SET_3D_XLINE_LINENUM_INC =   "3D_XLINENUM_INC";
        public const string C_SET_3D_XLINE_LINENUM_OFFSET =   "3D_XLINENUM_OFFSET";
        public const string C_SET_3D_XLINE_TEXT_HEIGHT =   "3D_XLINE_TEXT_HEIGHT";
        public const string C_SET_XLINE_COLOR =   "3D_XLINE_COLOR";
        public const string C_SET_XLINE_WIDTH =   "3D_XLINE_WIDTH";
        public const string C_SET_XLINE_TYPE =   "3D_XLINE_TYPE";
        public const string C_SET_XLINE_TEXT_COLOR =   "3D_XLINE_TEXT_COLOR";
        public const string C_SET_XLINE_TEXT_WIDTH =   "3D_XLINE_TEXT_WIDTH";
        public const string C_SET_XLINE_SYMBOL_COLOR =   "3D_XLINE_SYMBOL_COLOR";
        public const string C_SET_3D_XLINE_SYMBOL =   "3D_XLINE_SYMBOL";
        /// <summary>
        /// POST_3D_SURVEYNAME starts with POST_, so a StartsWith("3D_") filter misses it. The three
        /// survey text keys below join TEXT and the attribute with no underscore, unlike
        /// 3D_PTNUM_TEXT_HEIGHT.
        /// </summary>
        public const string C_SET_3D_CHECK_POST_SURVEY =   "POST_3D_SURVEYNAME";
        public const string C_SET_3D_SURVEY_TEXTHEIGHT =   "3D_SURVEY_TEXTHEIGHT";
        public const string C_SET_3D_SURVEY_TEXTCOLOR =   "3D_SURVEY_TEXTCOLOR";
        public const string C_SET_3D_SURVEY_TEXTWEIGHT =   "3D_SURVEY_TEXTWEIGHT";
        /// <summary>
        /// 3D_CHECK_ADD_PT is a prefix of 3D_CHECK_ADD_PTNUM. C_SET_3D_PTNUM_TEXT_COLOR holds
        /// 3D_PTNUM_COLOR, without TEXT, although its siblings keep TEXT.
        /// </summary>
        public const string C_SET_3D_CHECK_ADD_PT =   "3D_CHECK_ADD_PT";
        public const string C_SET_3D_PT_ALIGN_INLINE =   "3D_PT_ALIGN_INLINE";
        public const string C_SET_3D_PT_ALIGN_XLINE =   "3D_PT_ALIGN_XLINE";
        public const string C_SET_3D_PT_SYMBOL =   "3D_PT_SYMBOL";
        public const string C_SET_3D_PT_SYMBOL_COLOR =   "3D_PT_SYMBOL_COLOR";
        public const string C_SET_3D_PT_SYMBOL_RADIUS =   "3D_PT_SYMBOL_RADIUS";
        public const string C_SET_3D_CHECK_ADD_PTNUM =   "3D_CHECK_ADD_PTNUM";
        public const string C_SET_3D_LOC_INLINE =   "3D_LOC_INLINE";
        public const string C_SET_3D_LOC_XLINE =   "3D_LOC_XLINE";
        public const string C_SET_3D_LOC_ABOVE =   "3D_LOC_ABOVE";
        public const string C_SET_3D_PTNUM_INC =   "3D_PTNUM_INC";
        public const string C_SET_3D_PTNUM_OFFSET =   "3D_PTNUM_OFFSET";
        public const string C_SET_3D_PTNUM_TEXT_HEIGHT =   "3D_PTNUM_TEXT_HEIGHT";
        public const string C_SET_3D_PTNUM_TEXT_OFFSET =   "3D_PTNUM_TEXT_OFFSET";
        public const string C_SET_3D_PTNUM_TEXT_COLOR =   "3D_PTNUM_COLOR";
        public const string C_SET_3D_PTNUM_TEXT_WEIGHT =   "3D_PTNUM_TEXT_WEIGHT";
        /// <summary>
        /// Most 2D keys start with 2D_, but seven do not: POST_BY_DIST, POST_BY_INC, POST_DB_PTS,
        /// POST_2D_TRACK_LINE, POST_SYMBOL_ON_OFF, POST_ANNOTATION_ON_OFF and
        /// ANNOTATE_FIRST_AND_LAST_PTS. A StartsWith("2D_") filter leaves these seven out.
        /// </summary>
        public const string C_SET_2D_POST_BYDIST =  "POST_BY_DIST";
        public const string C_SET_2D_POST_BYINC =  "POST_BY_INC";
        public const string C_SET_2D_POST_DBPTS =  "POST_DB_PTS";
        public const string C_SET_2D_POSTLINE =  "POST_2D_TRACK_LINE";
        public const string C_SET_2D_POST_SYMBOL =  "POST_SYMBOL_ON_OFF";
        public const string C_SET_2D_SAME_SYMBOL_COLOR =  "2D_SAME_SYMBOL_COLOR";
        public const string C_SET_2D_SYMBOL_COLOR =  "2D_SYMBOL_COLOR";
        public const string C_SET_2D_SYMBOL_TYPE =  "2D_SYMBOL_TYPE";
        public const string C_SET_2D_SYMBOL_SIZE =  "2D_SYMBOL_SIZE";
        public const string C_SET_2D_SYMBOL_WEIGHT =  "2D_SYMBOL_WEIGHT";
        public const string C_SET_2D_PT_DIST =  "2D_PT_DISTANCE";
        public const string C_SET_2D_PT_INC =  "2D_PT_INCREMENT";
        public const string C_SET_2D_OFFSET =    "2D_OFFSET";
        public const string C_SET_2D_POST_ANNOTATION =  "POST_ANNOTATION_ON_OFF";
        public const string C_SET_2D_ANNOTATE_FIRST_LAST =  "ANNOTATE_FIRST_AND_LAST_PTS";
        public const string C_SET_2D_SAME_TEXT_COLOR =    "2D_SAME_TEXT_COLOR";
        public const string C_SET_2D_TEXT_COLOR =    "2D_TEXT_COLOR";
        public const string C_SET_2D_TEXT_WEIGHT =    "2D_TEXT_WEIGHT";
        public const string C_SET_2D_TEXT_HEIGHT =    "2D_TEXT_HEIGHT";
        public const string C_SET_2D_TEXT_DIST =    "2D_TEXT_DISTANCE";
        public const string C_SET_2D_TEXT_INC =    "2D_TEXT_INCREMENT";
        public const string C_SET_2D_TEXT_LOC =   "2D_TEXT_LOCATION";
        /// <summary>
        /// Among these line-number keys, only the first spells out LINENUM; the rest use LN.
        /// C_SET_2D_LN_INSIDE_OFFSET holds 2D_FORCE_INSIDE_OFFSET, which has no LN at all, so a
        /// text search for LN misses it.
        /// </summary>
        public const string C_SET_2D_PLOT_LN =   "2D_PLOT_LINENUM";
        public const string C_SET_2D_PLOT_LN_BEG =   "2D_PLOT_LN_AT_BEG";
        public const string C_SET_2D_PLOT_LN_END =   "2D_PLOT_LN_AT_END";
        public const string C_SET_2D_LN_BEGEND_DIST =   "2D_PLOT_LN_BEGEND_DIST";
        public const string C_SET_2D_FORCE_LN_INSIDE =   "2D_FORCE_LN_INSIDE";
        public const string C_SET_2D_LN_INSIDE_OFFSET =   "2D_FORCE_INSIDE_OFFSET";
        public const string C_SET_2D_ADD_LN_PREFIX =   "2D_ADD_LN_PREFIX";
        public const string C_SET_2D_LN_PREFIX_OPT =   "2D_LN_PREFIX_OPT";
        public const string C_SET_2D_LN_TEXT_HEIGHT =   "2D_LN_TEXT_HEIGHT";
        public const string C_SET_2D_LN_SAME_TEXT_COLOR =   "2D_LN_SAME_TEXT_COLOR";
        public const string C_SET_2D_LN_TEXT_COLOR =   "2D_LN_TEXT_COLOR";
        public const string C_SET_2D_LN_SAME_SYM_COLOR =   "2D_LN_SAME_SYM_COLOR";
        public const string C_SET_2D_LN_SYM_TYPE =   "2D_LN_SYM_TYPE";
        public const string C_SET_2D_LN_SYM_COLOR =   "2D_LN_SYM_COLOR";
        public const string C_SET_2D_IGNORE_RESHOOT =   "2D_IGNORE_RESHOOT";
        /// <summary>
        /// Five unit keys start with UNIT_, while POST_UNIT_NAME and POST_UNIT_NUMBER start with
        /// POST_, so UNIT_ alone does not select the whole group.
        /// </summary>
        public const string C_SET_UN_POSTTEXT =    "UNIT_POST_TEXT";
        public const string C_SET_UN_POST_NAME =    "POST_UNIT_NAME";
        public const string C_SET_UN_POST_NUMBER =    "POST_UNIT_NUMBER";
        public const string C_SET_UN_TEXT_COLOR =    "UNIT_TEXT_COLOR";
        public const string C_SET_UN_TEXT_LINEWIDTH =    "UNIT_TEXT_LINEWIDTH";
        public const string C_SET_UN_TEXTHT =    "UNIT_TEXT_HEIGHT";
        public const string C_SET_UN_SCALETEXT =    "UNIT_SCALE_TEXT";
        /// <summary>
        /// FIELDS_POST_PROD_DATA starts with FIELDS_, whose sixth character is S, so
        /// StartsWith("FIELD_") matches the other five field keys but not this one.
        /// </summary>
        public const string C_SET_FF_TXO_POST_PROD_DATA =   "FIELDS_POST_PROD_DATA";
        public const string C_SET_FF_TXO_COLOR =   "FIELD_COLOR";
        public const string C_SET_FF_TXO_LINEWIDTH =   "FIELD_LINEWIDTH";
        public const string C_SET_FF_TXO_TEXTHT =   "FIELD_TEXTHT";
        public const string C_SET_FF_TXO_POSTTEXT =   "FIELD_POSTTEXT";
        public const string C_SET_FF_TXO_SCALETEXT =   "FIELD_SCALETEXT";
        /// <summary>
        /// ACTIVE_MAP has no prefix. Every other key from here to WD_METER_SUFFIX starts with WD_.
        /// </summary>
        public const string C_SET_WD_ACTIVEMAP =  "ACTIVE_MAP";
        public const string C_SET_WD_PLOT_TEXT=  "WD_PLOT_TEXT";
        public const string C_SET_WD_TEXT_WEIGHT =  "WD_TEXT_WEIGHT";
        public const string C_SET_WD_TEXT_COLOR = "WD_TEXT_COLOR"; 
        public const string C_SET_WD_TEXT_HEIGHT =  "WD_TEXT_HEIGHT";
        public const string C_SET_WD_PLOT_MULT_TEXT =  "WD_PLOT_MULT_TEXT";
        public const string C_SET_WD_DIST_BETWEEN_TEXT =  "WD_DIST_BETWEEN_TEXT";
        public const string C_SET_WD_LINEWIDTH =  "WD_LINEWIDTH";
        public const string C_SET_WD_LINECOLOR =   "WD_LINECOLOR";
        public const string C_SET_WD_POLYGONCOLOR =   "WD_POLYGONCOLOR";
        public const string C_SET_WD_LINETYPE =   "WD_LINETYPE";
        public const string C_SET_WD_PLOT_HEAVYLINES =  "WD_PLOT_HEAVYLINES";
        public const string C_SET_WD_HEAVY_LINE_INTERVAL =  "WD_HEAVY_LINE_INTERVAL";
        public const string C_SET_WD_HEAVY_LINEWIDTH =  "WD_HEAVY_LINEWIDTH";
        /// <summary>
        /// WD_RANGE_MIN and WD_RANGE_MAX are independent keys; nothing in this class relates them
        /// or requires the minimum to be no greater than the maximum.
        /// </summary>
        public const string C_SET_WD_RANGELIST =   "WD_RANGE_LIST";
        public const string C_SET_WD_DEPTH_BY_INTERVAL =   "WD_DEPTH_BY_INTERVAL";
        public const string C_SET_WD_DEPTH_BY_INCREMENT =   "WD_DEPTH_BY_INCREMENT";
        public const string C_SET_WD_RANGE_MIN =   "WD_RANGE_MIN";
        public const string C_SET_WD_RANGE_MAX =   "WD_RANGE_MAX";
        /// <summary>
        /// WD_FEET is a prefix of WD_FEET_SUFFIX and WD_METER of WD_METER_SUFFIX, so these keys
        /// must be compared whole.
        /// </summary>
        public const string C_SET_WD_FEET =  "WD_FEET";
        public const string C_SET_WD_METER =  "WD_METER";
        public const string C_SET_WD_CONTOUR_INTERVAL =  "WD_CONTOUR_INTERVAL";
        public const string C_SET_WD_ANNOTATE_INTERVAL =  "WD_ANNOTATE_INTERVAL";
        public const string C_SET_WD_FEET_SUFFIX =  "WD_FEET_SUFFIX";
        public const string C_SET_WD_METER_SUFFIX =  "WD_METER_SUFFIX";
        public const string C_SET_POST_SYMBOL_TEXT =  "POST_SYMBOL_TEXT";
        public const string C_SET_SYMBOL_TEXT_INC =  "SYMBOL_TEXT_INCREMENT";
        public const string C_SET_PLOT_TEXT =   "PLOT_TEXT";
        /// <summary>
        /// The CL_ and SL_ runs each have twelve keys, and swapping the prefix maps each key to its
        /// twin, for example CL_CENTER_ALL_TEXT and SL_CENTER_ALL_TEXT. The names shorten the text:
        /// POST_BYDIST holds POST_BY_DIST, CENTERTEXT holds CENTER_ALL_TEXT, and LINECOLOR holds
        /// LINE_COLOR.
        /// </summary>
        public const string C_SET_CL_POST_LINE =   "CL_POST_LINE";
        public const string C_SET_CL_POST_NAME =   "CL_POST_NAME";
        public const string C_SET_CL_POST_BYDIST =   "CL_POST_BY_DIST";
        public const string C_SET_CL_CHECKFIT =   "CL_CHECKFIT";
        public const string C_SET_CL_CENTERTEXT =   "CL_CENTER_ALL_TEXT";
        public const string C_SET_CL_LINECOLOR = "CL_LINE_COLOR";
        public const string C_SET_CL_LINETYPE =   "CL_LINE_TYPE";
        public const string C_SET_CL_LINEWIDTH =   "CL_LINE_WIDTH";
        public const string C_SET_CL_TEXTCOLOR =   "CL_TEXT_COLOR";
        public const string C_SET_CL_TEXTWEIGHT =   "CL_TEXT_WEIGHT";
        public const string C_SET_CL_TEXTHEIGHT =   "CL_TEXT_HEIGHT";
        public const string C_SET_CL_DIST =   "CL_DIST";
        public const string C_SET_SL_POST_LINE =   "SL_POST_LINE";
        public const string C_SET_SL_POST_NAME =   "SL_POST_NAME";
        public const string C_SET_SL_POST_BYDIST =   "SL_POST_BY_DIST";
        public const string C_SET_SL_CHECKFIT =   "SL_CHECKFIT";
        public const string C_SET_SL_CENTERTEXT =   "SL_CENTER_ALL_TEXT";
        public const string C_SET_SL_LINECOLOR =   "SL_LINE_COLOR";
        public const string C_SET_SL_LINETYPE =   "SL_LINE_TYPE";
        public const string C_SET_SL_LINEWIDTH =   "SL_LINE_WIDTH";
        public const string C_SET_SL_TEXTCOLOR =   "SL_TEXT_COLOR";
        public const string C_SET_SL_TEXTWEIGHT =   "SL_TEXT_WEIGHT";
        public const string C_SET_SL_TEXTHEIGHT =   "SL_TEXT_HEIGHT";
        public const string C_SET_SL_DIST =   "SL_DIST";
        /// <summary>
        /// The endings POST_LINE, LINE_COLOR, LINE_TYPE and LINE_WIDTH recur for fourteen prefixes:
        /// CL, SL, TWN, SEC, SURVEY, SRV_SECTION, ABSTRACT, LEAGUE and the six LC_ kinds. For
        /// example, "TWN" + "_LINE_COLOR" gives TWN_LINE_COLOR. The two area-name keys use
        /// TOWNSHIP_ and SECTION_ instead of TWN_ and SEC_.
        /// </summary>
        public const string C_SET_TWN_POST_LINE =   "TWN_POST_LINE";
        public const string C_SET_TWN_LINECOLOR =   "TWN_LINE_COLOR";
        public const string C_SET_TWN_LINETYPE =   "TWN_LINE_TYPE";
        public const string C_SET_TWN_LINEWIDTH =   "TWN_LINE_WIDTH";
        public const string C_SET_TOWNSHIP_AREANAME =   "TOWNSHIP_AREANAME";
        public const string C_SET_SEC_POST_LINE =   "SEC_POST_LINE";
        public const string C_SET_SEC_LINECOLOR =   "SEC_LINE_COLOR";
        public const string C_SET_SEC_LINETYPE =   "SEC_LINE_TYPE";
        public const string C_SET_SEC_LINEWIDTH =   "SEC_LINE_WIDTH";
        public const string C_SET_SECTION_AREANAME =   "SECTION_AREANAME";
        /// <summary>
        /// The SURVEY_ names shorten to SRV but their text uses SURVEY_, so the prefix of
        /// SURVEY_LINE_COLOR also matches SURVEY_NAME, SURVEY_BLOCK_NUMBER and
        /// SURVEY_ABSTRACT_NUMBER.
        /// </summary>
        public const string C_SET_SRV_POST_LINE =   "SURVEY_POST_LINE";
        public const string C_SET_SRV_LINECOLOR =   "SURVEY_LINE_COLOR";
        public const string C_SET_SRV_LINETYPE =   "SURVEY_LINE_TYPE";
        public const string C_SET_SRV_LINEWIDTH =   "SURVEY_LINE_WIDTH";
        public const string C_SET_SURVEY_NAME =   "SURVEY_NAME";
        public const string C_SET_SURVEY_BLOCKNUM =   "SURVEY_BLOCK_NUMBER";
        public const string C_SET_SURVEY_ABS_NUM =   "SURVEY_ABSTRACT_NUMBER";
        public const string C_SET_SRVSEC_POST_LINE =   "SRV_SECTION_POST_LINE";
        public const string C_SET_SRVSEC_LINECOLOR =   "SRV_SECTION_LINE_COLOR";
        public const string C_SET_SRVSEC_LINETYPE =   "SRV_SECTION_LINE_TYPE";
        public const string C_SET_SRVSEC_LINEWIDTH =   "SRV_SECTION_LINE_WIDTH";
        /// <summary>
        /// These three keys all start with SRV_SECTION_. Go by the text rather than the names:
        /// C_SET_SECTION_NUMBER holds SRV_SECTION_SECTION_NUMBER, while C_SET_SECTION_ABS_NUM holds
        /// SRV_SECTION_NUMBER.
        /// </summary>
        public const string C_SET_SECTION_SURV_NAME =   "SRV_SECTION_SURVEY_NAME";
        public const string C_SET_SECTION_NUMBER =   "SRV_SECTION_SECTION_NUMBER";
        public const string C_SET_SECTION_ABS_NUM =   "SRV_SECTION_NUMBER";
        /// <summary>
        /// All seven values from here to ABSTRACT_NUMBER start with ABSTRACT_, and no other value
        /// here does. ABSTRACT_NUMBER differs from SURVEY_ABSTRACT_NUMBER and
        /// LEAGUE_ABSTRACT_NUMBER, which contain it only as a tail.
        /// </summary>
        public const string C_SET_ABS_POST_LINE =   "ABSTRACT_POST_LINE";
        public const string C_SET_ABS_LINECOLOR =   "ABSTRACT_LINE_COLOR";
        public const string C_SET_ABS_LINETYPE =   "ABSTRACT_LINE_TYPE";
        public const string C_SET_ABS_LINEWIDTH =   "ABSTRACT_LINE_WIDTH";
        public const string C_SET_ABSTRACT_SURV_NAME =   "ABSTRACT_SURVEY_NAME";
        public const string C_SET_ABSTRACT_SEC_NUM =   "ABSTRACT_SECTION_NUMBER";
        public const string C_SET_ABSTRACT_NUM =   "ABSTRACT_NUMBER";
        /// <summary>
        /// The seven LEAGUE_ keys repeat the abstract layout: four line endings plus survey name,
        /// section number and abstract number.
        /// </summary>
        public const string C_SET_LEAGUE_POST_LINE =   "LEAGUE_POST_LINE";
        public const string C_SET_LEAGUE_LINECOLOR =   "LEAGUE_LINE_COLOR";
        public const string C_SET_LEAGUE_LINETYPE =   "LEAGUE_LINE_TYPE";
        public const string C_SET_LEAGUE_LINEWIDTH =   "LEAGUE_LINE_WIDTH";
        public const string C_SET_LEAGUE_SURV_NAME =   "LEAGUE_SURVEY_NAME";
        public const string C_SET_LEAGUE_SEC_NUM =   "LEAGUE_SECTION_NUMBER";
        public const string C_SET_LEAGUE_ABS_NUM =   "LEAGUE_ABSTRACT_NUMBER";
        /// <summary>
        /// Each of the six LC_ kinds has the four line keys plus a _TEXT name whose text ends in
        /// _SURVEY_NAME. Only POLITICAL and MISC add COLORFILL_CHECK and COLORFILL. Each COLORFILL
        /// value is a prefix of the matching COLORFILL_CHECK, so they must be compared whole.
        /// </summary>
        public const string C_SET_LC_POLITICAL_POST_LINE =   "LC_POLITICAL_POST_LINE";
        public const string C_SET_LC_POLITICAL_LINECOLOR =   "LC_POLITICAL_LINE_COLOR";
        public const string C_SET_LC_POLITICAL_LINETYPE =   "LC_POLITICAL_LINE_TYPE";
        public const string C_SET_LC_POLITICAL_LINEWIDTH =   "LC_POLITICAL_LINE_WIDTH";
        public const string C_SET_LC_POLITICAL_TEXT =   "LC_POLITICAL_SURVEY_NAME";
        public const string C_SET_LC_POLITICAL_COLORFILL_CHECK =   "LC_POLITICAL_COLORFILL_CHECK";
        public const string C_SET_LC_POLITICAL_COLORFILL =   "LC_POLITICAL_COLORFILL";
        /// <summary>
        /// The railroad, transport, water and utility kinds have five keys each, and swapping the
        /// kind word maps each key to its twin, for example LC_WATER_LINE_TYPE and
        /// LC_UTILITY_LINE_TYPE.
        /// </summary>
        public const string C_SET_LC_RAILROAD_POST_LINE =   "LC_RAILROAD_POST_LINE";
        public const string C_SET_LC_RAILROAD_LINECOLOR =   "LC_RAILROAD_LINE_COLOR";
        public const string C_SET_LC_RAILROAD_LINETYPE =   "LC_RAILROAD_LINE_TYPE";
        public const string C_SET_LC_RAILROAD_LINEWIDTH =   "LC_RAILROAD_LINE_WIDTH";
        public const string C_SET_LC_RAILROAD_TEXT =   "LC_RAILROAD_SURVEY_NAME";
        public const string C_SET_LC_TRANSPORT_POST_LINE =   "LC_TRANSPORT_POST_LINE";
        public const string C_SET_LC_TRANSPORT_LINECOLOR =   "LC_TRANSPORT_LINE_COLOR";
        public const string C_SET_LC_TRANSPORT_LINETYPE =   "LC_TRANSPORT_LINE_TYPE";
        public const string C_SET_LC_TRANSPORT_LINEWIDTH =   "LC_TRANSPORT_LINE_WIDTH";
        public const string C_SET_LC_TRANSPORT_TEXT =   "LC_TRANSPORT_SURVEY_NAME";
        public const string C_SET_LC_WATER_POST_LINE =   "LC_WATER_POST_LINE";
        public const string C_SET_LC_WATER_LINECOLOR =   "LC_WATER_LINE_COLOR";
        public const string C_SET_LC_WATER_LINETYPE =   "LC_WATER_LINE_TYPE";
        public const string C_SET_LC_WATER_LINEWIDTH =   "LC_WATER_LINE_WIDTH";
        public const string C_SET_LC_WATER_TEXT =   "LC_WATER_SURVEY_NAME";
        public const string C_SET_LC_UTILITY_POST_LINE =   "LC_UTILITY_POST_LINE";
        public const string C_SET_LC_UTILITY_LINECOLOR =   "LC_UTILITY_LINE_COLOR";
        public const string C_SET_LC_UTILITY_LINETYPE =   "LC_UTILITY_LINE_TYPE";
        public const string C_SET_LC_UTILITY_LINEWIDTH =   "LC_UTILITY_LINE_WIDTH";
        public const string C_SET_LC_UTILITY_TEXT =   "LC_UTILITY_SURVEY_NAME";
        /// <summary>
        /// Replacing POLITICAL with MISC in each of the seven political values gives the matching
        /// MISC key, including LC_MISC_COLORFILL_CHECK and LC_MISC_COLORFILL.
        /// </summary>
        public const string C_SET_LC_MISC_POST_LINE =   "LC_MISC_POST_LINE";
        public const string C_SET_LC_MISC_LINECOLOR =   "LC_MISC_LINE_COLOR";
        public const string C_SET_LC_MISC_LINETYPE =   "LC_MISC_LINE_TYPE";
        public const string C_SET_LC_MISC_LINEWIDTH =   "LC_MISC_LINE_WIDTH";
        public const string C_SET_LC_MISC_TEXT =   "LC_MISC_SURVEY_NAME";
        public const string C_SET_LC_MISC_COLORFILL_CHECK =   "LC_MISC_COLORFILL_CHECK";
        public const string C_SET_LC_MISC_COLORFILL =   "LC_MISC_COLORFILL";
    }
}
