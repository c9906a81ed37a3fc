/*
 * Shared helpers for a map extension built on ArcGIS display types: registry lookups of home and
 * work folders, a color table loaded from a tab file, per-feature text and line attributes read
 * from a color file, a diagnostic log, and plain data holders and constants. Most paths start from
 * EgUtRegistry.S_GetRegistry, which reads HKEY_LOCAL_MACHINE and can append the current user name,
 * so the work folder is per user. EgColor.LoadFile fills a static color list that GetRGBColor
 * indexes, so it must run first. GetAttributeFromConfigFile calls GetShpAttributeFileName to find
 * the folder that holds color.txt. EgLog keeps its file name and on/off switch in static fields
 * shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Security.Principal;
using ESRI.ArcGIS.Display;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Text.RegularExpressions;



namespace SysaRix
{
    /// <summary>
    /// Mutable point holder with a flag and three coordinates; CEgMapBounds keeps four of them, one
    /// for each bound of its latitude/longitude and XY extents.
    /// </summary>
    [System.ComponentModel.Browsable(false),
     System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    class CEgDispPoint
    {
        bool m_bDown;
        double m_dX;
        double m_dY;
        double m_dZ;

        public bool Down
        {
            get { return m_bDown; }
            set { m_bDown = value; }
        }

        public double X
        {
            get { return m_dX; }
            set { m_dX = value; }
        }

        public double Y
        {
            get { return m_dY; }
            set { m_dY = value; }
        }

        public double Z
        {
            get { return m_dZ; }
            set { m_dZ = value; }
        }
    }

    /// <summary>
    /// Static registry names used by the lookups in this file. HomePath and WorkPath hold the same
    /// subkey path by default and differ only by the value names in HomeKey and WorkKey. Every
    /// property has a setter, and because the fields are static, a change affects every later call
    /// that reads them.
    /// </summary>
    public class EgUtRegistry
    {
        private static string m_strHomeKey = "HOME_DIR";
        private static string m_strWorkKey = "WORK_DIR";
        /// <summary>
        /// ArcVersion exposes this value name, not a version number; the matching subkey path is
        /// held in ArcHome.
        /// </summary>
        private static string m_strArcVersionKey = "RealVersion";

        private static string m_strHomePath = @"SOFTWARE\SOLLETRO\INTELLEX EXTENSION";
        private static string m_strWorkPath = @"SOFTWARE\SOLLETRO\INTELLEX EXTENSION";
        private static string m_strArcHomePath = @"SOFTWARE\ESRI\ArcGIS";

        public static string HomeKey
        {
            get { return m_strHomeKey; }
            set { m_strHomeKey = value; }
        }

        public static string WorkKey
        {
            get { return m_strWorkKey; }
            set { m_strWorkKey = value; }
        }

        public static string HomePath
        {
            get { return m_strHomePath; }
            set { m_strHomePath = value; }
        }

        public static string WorkPath
        {
            get { return m_strWorkPath; }
            set { m_strWorkPath = value; }
        }
        public static string ArcHome
        {
            get { return m_strArcHomePath; }
            set { m_strArcHomePath = value; }
        }

        public static string ArcVersion
        {
            get { return m_strArcVersionKey; }
            set { m_strArcVersionKey = value; }
        }

        /// <summary>
        /// Reads a value from HKEY_LOCAL_MACHINE. A missing value or subkey shows a message box and
        /// returns an empty string.
        /// </summary>
        public static string S_GetRegistry(string strPath, string strKey, bool bAttachUserName)
        {
            // Returned unchanged when the subkey or the value is missing.
            string strValue = "";

            RegistryKey key = Registry.LocalMachine;
            // OpenSubKey opens the key read-only and returns null when the subkey is absent, which
            // the next two lines check before reading or closing.
            key = key.OpenSubKey(strPath);
            Object obj = key == null ? null : key.GetValue(strKey);
            // The value has already been read into obj, so it stays usable after the key is
            // released here.
            if (key != null) key.Close();

            if (obj != null)
            {
                // ToString gives the text of string values; other registry value types come back
                // in their .NET ToString form, such as decimal text for a DWORD.
                strValue = obj.ToString();
                if (bAttachUserName)
                {
                    string strUserName = WindowsIdentity.GetCurrent().Name;
                    int nIndex = strUserName.LastIndexOf(@"\");
                    strUserName = strUserName.Substring(nIndex + 1);
                    strValue = strValue + @"\" + strUserName;
                }
            }
            else
            {
                // The message box blocks the caller until it is dismissed, and the empty string is
                // still returned afterwards.
                System.Windows.Forms.MessageBox.Show("Missing key in registry => " + strPath + @"\" + strKey);
            }

            return strValue;
        }

    }

    /// <summary>
    /// Property bag for a map's extent and picking options. The Lat/Lon properties read and write
    /// X/Y of the two LL points, and the Depth properties read and write their Z. The X/Y/Z
    /// properties use the two XY points, so the geographic and XY extents are stored separately.
    /// Scalar fields start at the C# defaults, and the three lists are null until assigned.
    /// </summary>
    [System.ComponentModel.Browsable(false),
     System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class CEgMapBounds
    {
        public int PrimeProj
        {
            get { return m_nPrimeProj; }
            set { m_nPrimeProj = value; }
        }

        public int SecProj
        {
            get { return m_nSecProj; }
            set { m_nSecProj = value; }
        }

        public bool XYBounded
        {
            get { return m_bXYBounded; }
            set { m_bXYBounded = value; }
        }

        /// <summary>
        /// Latitude maps to Y and longitude to X, following the X/Y order of CEgDispPoint.
        /// </summary>
        public double LatMax
        {
            get { return m_cMaxLL.Y; }
            set { m_cMaxLL.Y = value; }
        }

        public double LonMax
        {
            get { return m_cMaxLL.X; }
            set { m_cMaxLL.X = value; }
        }

        public double LatMin
        {
            get { return m_cMinLL.Y; }
            set { m_cMinLL.Y = value; }
        }

        public double LonMin
        {
            get { return m_cMinLL.X; }
            set { m_cMinLL.X = value; }
        }

        /// <summary>
        /// Depth shares the latitude/longitude points and is stored in their Z.
        /// </summary>
        public double DepthMax
        {
            get { return m_cMaxLL.Z; }
            set { m_cMaxLL.Z = value; }
        }

        public double DepthMin
        {
            get { return m_cMinLL.Z; }
            set { m_cMinLL.Z = value; }
        }

        public double XMax
        {
            get { return m_cMaxXY.X; }
            set { m_cMaxXY.X = value; }
        }

        public double YMax
        {
            get { return m_cMaxXY.Y; }
            set { m_cMaxXY.Y = value; }
        }

        public double XMin
        {
            get { return m_cMinXY.X; }
            set { m_cMinXY.X = value; }
        }

        public double YMin
        {
            get { return m_cMinXY.Y; }
            set { m_cMinXY.Y = value; }
        }

        public double ZMax
        {
            get { return m_cMaxXY.Z; }
            set { m_cMaxXY.Z = value; }
        }

        public double ZMin
        {
            get { return m_cMinXY.Z; }
            set { m_cMinXY.Z = value; }
        }

        public double Scale
        {
            get { return m_dScale; }
            set { m_dScale = value; }
        }

        public bool FeetMap
        {
            get { return m_bFeet; }
            set { m_bFeet = value; }
        }

        public string PickMapWidth
        {
            get { return m_strMapWidth; }
            set { m_strMapWidth = value; }
        }

        public string PickMapHeight
        {
            get { return m_strMapHeight; }
            set { m_strMapHeight = value; }
        }

        public string MapPercent
        {
            get { return m_strMapPercent; }
            set { m_strMapPercent = value; }
        }

        public bool PickOne
        {
            get { return m_bPickOne; }
            set { m_bPickOne = value; }
        }

        public bool PickMult
        {
            get { return m_bPickMult; }
            set { m_bPickMult = value; }
        }

        public bool PickWin
        {
            get { return m_bPickWin; }
            set { m_bPickWin = value; }
        }

        public bool CustomMap
        {
            get { return m_bCustomMap; }
            set { m_bCustomMap = value; }
        }

        /// <summary>
        /// The list setters keep the caller's list object itself, so any later change the caller
        /// makes to it shows here too.
        /// </summary>
        public List<string> listArea
        {
            get { return m_listArea; }
            set { m_listArea = value; }
        }

        public List<string> listBlock
        {
            get { return m_listBlock; }
            set { m_listBlock = value; }
        }

        public List<string> listExt
        {
            get { return m_listExt; }
            set { m_listExt = value; }
        }

        public bool RectLatLonChoice
        {
            get { return m_bRectLatLonChoice; }
            set { m_bRectLatLonChoice = value; }
        }

        public double RectLat
        {
            get { return m_dRectLat; }
            set { m_dRectLat = value; }
        }

        public double RectLon
        {
            get { return m_dRectLon; }
            set { m_dRectLon = value; }
        }

        public string AppName
        {
            get { return m_strAppName; }
            set { m_strAppName = value; }
        }

        public string Version
        {
            get { return m_strVersion; }
            set { m_strVersion = value; }
        }

        public int ProjZoneCode
        {
            get { return m_nProjZoneCode; }
            set { m_nProjZoneCode = value; }
        }

        int m_nPrimeProj;
        int m_nSecProj;
        bool m_bXYBounded;
        double m_dScale;
        bool m_bFeet;
        string m_strMapWidth;
        string m_strMapHeight;
        string m_strMapPercent;
        bool m_bPickOne;
        bool m_bPickMult;
        bool m_bPickWin;
        bool m_bCustomMap;
        List<string> m_listArea;
        List<string> m_listBlock;
        List<string> m_listExt;
        int m_nProjZoneCode;
        bool m_bRectLatLonChoice;
        double m_dRectLat;
        double m_dRectLon;
        string m_strAppName;
        string m_strVersion;

        /// <summary>
        /// Created with the object, so the coordinate property setters never meet a null point;
        /// each extent bound has its own point.
        /// </summary>
        CEgDispPoint m_cMaxLL = new CEgDispPoint();
        CEgDispPoint m_cMinLL = new CEgDispPoint();
        CEgDispPoint m_cMaxXY = new CEgDispPoint();
        CEgDispPoint m_cMinXY = new CEgDispPoint();


    }

    /// <summary>
    /// Constants and small types shared across the extension: names for layer categories, layer
    /// ids, shapefile shape type codes, color tag suffixes and shapefile sub-layer ids.
    /// </summary>
    [System.ComponentModel.Browsable(false),
     System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class CommonTypes
    {
        /// <summary>
        /// Layer category names. As C# constants they are copied into callers at compile time, so
        /// changing a value requires rebuilding those callers.
        /// </summary>
        public const string C_POPUP_WELLS          = @"Wells";
        public const string C_POPUP_HEADER         = @"Well Header";
        public const string C_POPUP_PRODUCTION     = @"Well Production";
        public const string C_POPUP_WELLS_TOP      = @"Well Tops";
        public const string C_POPUP_WELLS_DIR      = @"Well Directionals";
        public const string C_POPUP_WELLS_VEL      = @"Well Velocities";
        public const string C_POPUP_WELLS_LOG      = @"Well Logs";
        public const string C_POPUP_COMPLETION     = @"Well Completions";
        public const string C_POPUP_WELLS_BHP      = @"Well Bottom Hole Pressure";
        public const string C_POPUP_LEASES         = @"Leases";
        public const string C_POPUP_PLANAREA       = @"Planning Area";
        public const string C_POPUP_FAIRWAYS       = @"Fairways";
        public const string C_POPUP_SHORELINES     = @"Shorelines";
        public const string C_POPUP_2DSHOTPOINTS   = @"2D Shotpoints";
        public const string C_POPUP_3DSHOTPOINTS   = @"3D Shotpoints";
        public const string C_POPUP_3MILELINES     = @"3 Mile Lines";
        public const string C_POPUP_LTILINES       = @"Lease Term Data";
        public const string C_POPUP_8MILELINES     = @"8 G Lines";
        public const string C_POPUP_PIPELINES      = @"Pipelines";
        public const string C_POPUP_CONCESSIONS    = @"Concessions";
        public const string C_POPUP_WATERDEPTH     = @"Water Depth";
        public const string C_POPUP_LEASEBLOCKS    = @"Lease Blocks";
        public const string C_POPUP_TICKMARKS      = @"Tick Marks";
        public const string C_POPUP_DATASETS       = @"Datasets";
        public const string C_POPUP_PLATFORMS      = @"Platforms";
        public const string C_POPUP_BORDER         = @"Final Border";
        public const string C_POPUP_FIELD          = @"Fields";
        public const string C_POPUP_FIELDBLK       = @"Field Blocks";
        public const string C_POPUP_RESERVOIR      = @"Reservoirs";
        public const string C_POPUP_SAND           = @"Sands";
        public const string C_POPUP_PLAY           = @"Plays";
        public const string C_POPUP_POOL           = @"Pools";
        public const string C_POPUP_APD            = @"APDs";
        public const string C_POPUP_PLANS          = @"Plans";
        public const string C_POPUP_PROSPECTS      = @"Prospects";
        public const string C_POPUP_UNITS          = @"Units";
        public const string C_POPUP_TEMPLATE       = @"Template";
        public const string C_POPUP_SCOUT          = @"Scout";
        public const string C_POPUP_BID            = @"Bids";
        public const string C_POPUP_CUSTOM         = @"Custom";
        public const string C_POPUP_EXTERNAL       = @"EG Drawing";
        public const string C_POPUP_EXTERNALSHP    = @"Shape";
        public const string C_POPUP_EXTERNALDXF    = @"DXF";
        public const string C_POPUP_EXTERNALLM     = @"Landmark";
        public const string C_POPUP_COUNTYLINE     = @"County Lines";
        public const string C_POPUP_STATELINE      = @"State Lines";
        public const string C_POPUP_TWNSEC         = @"Township Section";
        public const string C_POPUP_SRVABS         = @"Survey Abstract";
        public const string C_POPUP_CULTURE        = @"Land Culture";
        public const string C_POPUP_ONSHORELEASES  = @"Onshore Leases";
        public const string C_POPUP_OWNERSHIP      = @"Ownership";

        /// <summary>
        /// Plain integer color triple, filled from rgb_color.tab by EgColor.LoadFile and from
        /// color.txt lines by GetAttributeFromConfigFile; no range is enforced here.
        /// </summary>
        public class RGB
        {
            public int nR;
            public int nG;
            public int nB;
        }

        /// <summary>
        /// Layer ids with gaps between groups, for example 0, 2, 3 and later 25, 26. A loop from
        /// eBEGIN to eEND in steps of one therefore also passes integers that name no member.
        /// </summary>
        public enum E_EG_LAYER
        {
            eBEGIN          = 0,
            eFINALBORDER    = 2,
            eLEASEBLOCKS    = 3,
            eTHREEMILES     = 4,
            e8GLINES        = 5,
            eSHORELINES     = 6,
            eFAIRWAYS       = 7,
            eCONCESSIONS    = 8,
            eWATERDEPTHS    = 10,
            eLEASES         = 13,
            ePIPELINES      = 15,
            eSHOTPOINTS2D   = 16,
            eCOUNTYLINE     = 17,
            eSTATELINE      = 18,
            eTWNSEC         = 19,
            eSRVABS         = 20,
            eCULTURE        = 21,
            eONSHORELEASES  = 22,
            eOWNERSHIP      = 23,

            eWELLS          = 25,
            eSHOTPOINTS3D   = 26,

            eFIELD          = 28,

            eTEMPLATE       = 30,
            eTICKMARKS      = 31,

            eLESSEE         = 50,
            eLEASEOPT       = 51,
            eLEASEPRO       = 52,
            eBID            = 53,
            ePROSPECT       = 54,
            eUNIT           = 55,
            eLTI            = 56,
            ePLANAREA       = 57,
            eWELLBHP        = 58,
            eWELLTEST       = 59,
            eWELLDIRECT     = 60,
            eWELLPRO        = 61,
            eWELLCMP        = 62,
            eWELLVELOCITY   = 63,
            eWELLTOPS       = 64,
            eWELLLOGS       = 65,
            ePLATFORMS      = 66,
            eAPD            = 67,
            ePLANS          = 68,
            eSCOUT          = 69,

            eFIELDBLK       = 70,
            eSAND           = 71,
            eRESERVOIR      = 72,
            ePLAY           = 73,
            ePOOL           = 74,

            eITOPS_WELL     = 75,
            eITOPS_TOPS     = 76,

            eCUSTOM         = 90,
            eEXTERNAL       = 91,
            eEXTERNALSHP    = 92,
            eEXTERNALDXF    = 93,
            eEXTERNALLM     = 94,
            eALL_LAYERS     = 99,

            eEND            = 100,
        };

        /// <summary>
        /// Shape type codes of the shapefile format: 0 null, 1 point, 3 polyline (named ARC here),
        /// 5 polygon and 8 multipoint. The Z variants add 10 (1 becomes 11, 8 becomes 18), the M
        /// variants add 20 (3 becomes 23), and 31 is multipatch.
        /// </summary>
        public const int SHPT_NULL      = 0;
        public const int SHPT_POINT     = 1;
        public const int SHPT_ARC       = 3;
        public const int SHPT_POLYGON   = 5;
        public const int SHPT_MULTIPOINT = 8;
        public const int SHPT_POINTZ    = 11;
        public const int SHPT_ARCZ      = 13;
        public const int SHPT_POLYGONZ  = 15;
        public const int SHPT_MULTIPOINTZ = 18;
        public const int SHPT_POINTM    = 21;
        public const int SHPT_ARCM      = 23;
        public const int SHPT_POLYGONM  = 25;
        public const int SHPT_MULTIPOINTM = 28;
        public const int SHPT_MULTIPATCH = 31;

        /// <summary>
        /// Name suffixes for line, fill and symbol color tags.
        /// </summary>
        public const string C_TAG_LINE_COLOR = "_LineColor";
        public const string C_TAG_FILL_COLOR = "_FillColor";
        public const string C_TAG_SYMB_COLOR = "_SymbolColor";


        /// <summary>
        /// Shapefile sub-layer ids numbered consecutively from 0 to 94.
        /// </summary>
        public enum E_SHP_FILE_Layer
        {
            eShpBegin = 0,
            eShpLease   = 1,
            eShpLeaseText   = 2,
            eShpLeaseBlock   = 3,
            eShpLeaseBlockText   = 4,
            eShpWellTop   = 5,
            eShpWellBottom   = 6,
            eShpWellDir   = 7,
            eShpPipeLine   = 8,
            eShpAPD   = 9,
            eShpPlatform   = 10,
            eShpPlanBlock   = 11,
            eShpPlanBlockText   = 12,
            eShpPlanSite   = 13,
            eShpConcession   = 14,
            eShpConcessionText   = 15,
            eShpCountyLine   = 16,
            eShpCountyLineText   = 17,
            eShpStateLine   = 18,
            eShpStateLineText   = 19,
            eShpTickmarkBoundary   = 20,
            eShpCenterTickXY   = 21,
            eShpCenterTickLL   = 22,
            eShpLeftTickXY   = 23,
            eShpLeftTickLL   = 24,
            eShpRightTickXY   = 25,
            eShpRightTickLL   = 26,
            eShpTopTickXY   = 27,
            eShpTopTickLL   = 28,
            eShpBottomTickXY   = 29,
            eShpBottomTickLL   = 30,
            eShpCornerTickLat   = 31,
            eShpCornerTickLon   = 32,
            eShpTownship   = 33,
            eShpTownshipText   = 34,
            eShpSection   = 35,
            eShpSectionText   = 36,
            eShpSurvey   = 37,
            eShpSurveyText   = 38,
            eShpAbstract   = 39,
            eShpAbstractText   = 40,
            eShpSrvAbsBlock   = 41,
            eShpSrvAbsBlockText   = 42,
            eShpSrvAbsSection   = 43,
            eShpSrvAbsSectionText   = 44,
            eShpCulturePoliticalLine   = 45,
            eShpCultureRailRoadLine   = 46,
            eShpCultureTransportationLine   = 47,
            eShpCultureWaterFeatureLine   = 48,
            eShpCultureUtilityLine   = 49,
            eShpCultureMiscLine   = 50,
            eShpField   = 51,
            eShpFieldText   = 52,
            eShpFldBlk   = 53,
            eShpFldBlkText   = 54,
            eShpFSand   = 55,
            eShpFSandText   = 56,
            eShpFRes   = 57,
            eShpFResText   = 58,
            eShpWellText   = 59,
            eShp3DShotpoint   = 60,
            eShp3DText   = 61,
            eShpLeText   = 62,
            eShpFbdrTrimline   = 63,
            eShpFbdrBorderline   = 64,
            eShpFbdrProjText   = 65,
            eShpFbdrScaletext   = 66,
            eShpFbdrScalesymline   = 67,
            eShpFbdrScalesympolygon   = 68,
            eShpFbdrNortharrowline   = 69,
            eShpFbdrNortharrow   = 70,
            eShpFbdrTitleblocktext   = 71,
            eShpFbdrTitleblockline   = 72,
            eShpFbdrTitleblocksympolyline   = 73,
            eShpFbdrTitleblocksympolygon   = 74,
            eShpFbdrLegendtext   = 75,
            eShpFbdrLegendsym   = 76,
            eShpFbdrLegendline   = 77,
            eShpFbdrLegendpolygon   = 78,
            eShpFbdrGraphicfilepolyline   = 79,
            eShpFbdrGraphicfilepolygon   = 80,
            eShpFbdrGraphicfiletext   = 81,
            eShpCustomText   = 82,
            eShpCustomLine   = 83,
            eShpCustomPoly   = 84,
            eShpCustomPolygon   = 85,
            eShpCustomCircle   = 86,
            eShpCustomArc   = 87,
            eShpCustomRect   = 88,
            eShpCustomFilledRect   = 89,
            eShpCustomPolyGroup   = 90,
            eShpCompanyLogo   = 91,
            eShpWellDirLineText   = 92,
            eShpWellDirLinePolyline   = 93,
            eShpWellDirLinePolygon   = 94,
        };
    }

    /// <summary>
    /// The color table is a static list shared by all callers. LoadFile replaces its contents and
    /// GetRGBColor indexes it, so colors are only available after LoadFile has read the table.
    /// </summary>
    public class EgColor
    {
        /// <summary>
        /// Index i holds the i-th data line of rgb_color.tab, counted from zero after the leading
        /// comment lines.
        /// </summary>
        static List<CommonTypes.RGB> m_listRGB = new List<CommonTypes.RGB>();
        /// <summary>
        /// Prefix of the per-map shapefile folder name; GetShpAttributeFileName appends the cleaned
        /// map name to it.
        /// </summary>
        public const string C_SHAPE_FILE_FOLDER = "Shapefiles_";
        /// <summary>
        /// Same folder name as the literal used in the paths built by GetShpAttributeFileName.
        /// </summary>
        public const string C_MXD_FILE_FOLDER = @"MXD Files";

        ///
        /// <summary>
        /// RGBColor class converter from integer index to RGB.
        /// </summary>
        /// <param name="nColor">A int ::> An integer index.</param>
        /// <returns>IRGBColor ::> A pointer to ESRI.ArcGIS.Display.IRgbColor (IRgbColor Interface).</returns>
        ///  
        public static IRgbColor GetRGBColor(int nColor)
        {
            // A new ArcGIS color object is created on each call, so callers can change theirs
            // without affecting others.
            IRgbColor rgbColor = new ESRI.ArcGIS.Display.RgbColorClass();

            // nColor is a zero-based position in the loaded table. A value outside 0..Count-1
            // makes the List indexer throw ArgumentOutOfRangeException, which also happens when
            // LoadFile has not run.
            CommonTypes.RGB rgbNew = m_listRGB[nColor];
            rgbColor.Red = rgbNew.nR;
            rgbColor.Green = rgbNew.nG;
            rgbColor.Blue = rgbNew.nB;
            rgbColor.UseWindowsDithering = true;

            return rgbColor;
        }

        public static bool LoadFile(string strPath)
        {
            // Cleared first, so a load that stops early leaves only the lines read before it
            // stopped.
            m_listRGB.Clear();

            // The table path is built from the registry home folder as <home>\Tab\rgb_color.tab.
            string strHome = EgUtRegistry.S_GetRegistry(EgUtRegistry.HomePath, EgUtRegistry.HomeKey, false);
            string strFile = strHome + @"\Tab\rgb_color.tab";


            // File.OpenText throws when the file is missing. This method catches nothing, so the
            // exception reaches the caller.
            StreamReader sr = File.OpenText(strFile);
            string strLine = sr.ReadLine();
            // Leading lines that start with '#' are skipped as comments. An empty first line is
            // read as a data line below.
            while (strLine != null && strLine.StartsWith("#"))
            {
                strLine = sr.ReadLine();
            }

            while (strLine != null)
            {
                // Splits on runs of spaces, so "7  255 128   64" gives four tokens. Token 0 is not
                // read, and tokens 1 to 3 become red 255, green 128 and blue 64. A leading space
                // produces an empty first token and shifts the columns by one.
                Regex split = new Regex(" +");
                string[] strTok = split.Split(strLine);

                // A line with fewer than four tokens, such as an empty line, ends loading. Lines
                // read before it stay in the list, and the method still returns true.
                if (strTok.Length < 4)
                {
                    System.Windows.Forms.MessageBox.Show("Internal Error");
                    sr.Close();
                    break;
                }

                CommonTypes.RGB rgbNew = new CommonTypes.RGB();
                // Convert.ToInt32 throws FormatException on non-numeric text, and that exception
                // propagates out of LoadFile.
                rgbNew.nR = Convert.ToInt32(strTok[1]);
                rgbNew.nG = Convert.ToInt32(strTok[2]);
                rgbNew.nB = Convert.ToInt32(strTok[3]);
                m_listRGB.Add(rgbNew);
                strLine = sr.ReadLine();
            }
            sr.Close();
            
            return true;
        }

        /// <summary>
        /// Builds &lt;work&gt;\MXD Files\Shapefiles_&lt;name&gt;, where &lt;work&gt; is the
        /// per-user work folder and &lt;name&gt; is the first line of map_param.txt with '#', space
        /// and '-' each replaced by '_'. Returns null when reading fails.
        /// </summary>
        public static string GetShpAttributeFileName()
        {
            string strShpFileAttribute = null;
            try
            {
                string strWork;
                // Passing true appends the user name, so each account reads its own map_param.txt.
                string strPath = EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true);
                strWork = strPath + @"\MXD Files";
                strWork += "\\" + "map_param.txt";

                // A missing file only shows a message here; File.OpenText below then throws, and
                // the catch returns null.
                if (!File.Exists(strWork))
                {
                    System.Windows.Forms.MessageBox.Show("map_param does not exist.");
                }

                using (StreamReader sr = File.OpenText(strWork))
                {
                    // Only the first line is used. An empty file makes ReadLine return null, the
                    // Replace call then throws, and the catch returns null.
                    string sName = sr.ReadLine();
                    sr.Close();

                    // Example: "Map #1-A" becomes "Map__1_A", because the space and the '#' each
                    // turn into an underscore, giving two in a row.
                    sName = sName.Replace("#", "_");
                    sName = sName.Replace(" ", "_");
                    sName = sName.Replace("-", "_");

                    strShpFileAttribute = strPath + @"\MXD Files\" + EgColor.C_SHAPE_FILE_FOLDER + sName;
                }
            }
            catch (Exception)
            {
                // Any exception ends here with a message box and a null result.
                System.Windows.Forms.MessageBox.Show("The file could not be read:");
            }

            return strShpFileAttribute;
        }

        /// <summary>
        /// Reads color.txt in the shapefile folder. For each line whose first token belongs to
        /// strFeatureFile, it writes the color and then either the text placement and height or the
        /// line type and width into the ref arguments. A ref argument that no matching line touches
        /// keeps the value the caller passed in.
        /// </summary>
        public static bool GetAttributeFromConfigFile( string strFeatureFile, 
                                                       ref string strTextPlace, 
                                                       ref IRgbColor rgbColor, 
                                                       ref double textHeight, 
                                                       ref int lineType, 
                                                       ref int lineWidth 
            )
        {
            bool bRet = true;

            string strWork;
            string strPath = EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true);
            string strPathUpper = strPath.ToUpper();

            // If GetShpAttributeFileName returns null, string concatenation treats it as empty,
            // and the path becomes \color.txt.
            strWork = GetShpAttributeFileName();
            string sFilename = strWork + @"\color.txt";

            try
            {
	            using (StreamReader sr = new StreamReader(sFilename))
	            {
		            string sVar;
		            while ((sVar = sr.ReadLine()) != null)
		            {
			            char []wc = new char[1];
			            wc[0] = ' ';

			            // Splits on single spaces, unlike LoadFile, so two spaces in a row give an
			            // empty token and shift the later columns. Columns used: 0 is the name, 1
			            // to 3 are red, green and blue, and 8 to 10 are text height, justify and
			            // align, or 8 and 9 are line type and width. Columns 4 to 7 are not read.
			            string []strTok = sVar.Split(wc);
			            string sFeatureClass = strTok[0];
			            // The first token is the file name with its extension and a suffix, such as
			            // "wells.shp_SymbolColor", so only the lines of strFeatureFile's own file
			            // match. They are applied in file order; the last match wins for each ref
			            // value it sets.
			            if(sFeatureClass.StartsWith(strFeatureFile + "."))
			            {
				            // Defaults for text lines: height 8, centered justify and on-anchor
				            // align.
				            int iTextHeight     = 8;
				            int iTextAlign			= 0;
				            int iTextJustify		= 0;

				            char cTextJustify		= 'c';
				            char cTextAlign			= 'o';
				            string strUpper = sFeatureClass.ToUpper();
				            bool bResult			= true;
				            CommonTypes.RGB rgbNew        = new CommonTypes.RGB();
				            string sPlace			= "";
				            double dTextHeight		= 8.0;

				            // A non-numeric or missing color column throws here. The catch below
				            // then stops reading, and values set by earlier lines remain.
				            rgbNew.nR               = Convert.ToInt32(strTok[1]);
				            rgbNew.nG               = Convert.ToInt32(strTok[2]);
				            rgbNew.nB               = Convert.ToInt32(strTok[3]);

				            //white is drawn as black
				            if (rgbNew.nR == 255 && rgbNew.nG == 255 && rgbNew.nB == 255 )
				            {
					            rgbNew.nR = 0;
					            rgbNew.nG = 0;
					            rgbNew.nB = 0;
				            }

				            // rgbColor must already refer to a color object. It is changed in
				            // place for every matching line, whatever kind of line it is.
				            rgbColor.Red   = rgbNew.nR;
				            rgbColor.Green = rgbNew.nG;
				            rgbColor.Blue  = rgbNew.nB;

				            // Only names containing CUSTOM, FBDR or WELLDIR get text or line
				            // settings; other matching lines change only the color.
				            if(strUpper.Contains("CUSTOM") || strUpper.Contains("FBDR") || strUpper.Contains("WELLDIR"))
				            {
					            // The _TEXT check comes first, so a name containing both _TEXT and
					            // _POLYLINE is treated as text.
					            if(strUpper.Contains("_TEXT"))
					            {
						            // The text-height column is parsed into iTextHeight first,
						            // so a non-numeric column gives a height of 8 rather than
						            // zero.
						            bResult = int.TryParse(strTok[8], out iTextHeight);
						            if(!bResult) iTextHeight = 8;
						            dTextHeight = (double)iTextHeight;

						            bResult = int.TryParse(strTok[9], out iTextJustify);
						            // 99 and 111 are the character codes of 'c' and 'o', so an
						            // unparsable justify or align column falls back to the same
						            // centered, on-anchor defaults.
						            if(!bResult) iTextJustify = 99;

						            bResult = int.TryParse(strTok[10], out iTextAlign);
						            if(!bResult) iTextAlign = 111;

						            // The columns hold character codes. For example, columns 8 to
						            // 10 of "12 108 97" give height 12, 'l' and 'a', so sPlace
						            // becomes TOP_LEFT. Any align other than 'o' or 'a' takes the
						            // bottom branch, and any justify other than 'c' or 'l' gives a
						            // RIGHT placement.
						            cTextJustify = (char)iTextJustify;
						            cTextAlign   = (char)iTextAlign;
						            if (cTextAlign == 'o')
						            {
							            if (cTextJustify == 'c')
								            sPlace = "ON_CENTER";
							            else if (cTextJustify == 'l')
								            sPlace = "ON_LEFT";
							            else  // cTextJustify == 'r'
								            sPlace = "ON_RIGHT" ;
						            }
						            else if (cTextAlign == 'a')
						            {
							            if (cTextJustify == 'c')
								            sPlace = "TOP_CENTER";
							            else if (cTextJustify == 'l')
								            sPlace = "TOP_LEFT";
							            else  // cTextJustify == 'r'
								            sPlace = "TOP_RIGHT";
						            }
						            else // cTextAlign = 'b'
						            {
							            if (cTextJustify == 'c')
								            sPlace = "BOTTOM_CENTER";
							            else if (cTextJustify == 'l')
								            sPlace = "BOTTOM_LEFT";
							            else  // cTextJustify == 'r'
								            sPlace = "BOTTOM_RIGHT";
						            }
						            // Only text lines set strTextPlace and textHeight. The strings
						            // written here equal the ON_, TOP_ and BOTTOM_ constants in
						            // CEgConstant.
						            strTextPlace = sPlace;
						            textHeight = dTextHeight;
					            }
					            else if(strUpper.Contains("_POLYLINE"))
					            {
						            // Parsed in base 10. Polyline and polygon lines set lineType
						            // and lineWidth the same way, from columns 8 and 9.
						            lineType  = Convert.ToInt32(strTok[8], 10);
						            lineWidth = Convert.ToInt32(strTok[9], 10);
					            }
					            else if(strUpper.Contains("_POLYGON"))
					            {
						            lineType  = Convert.ToInt32(strTok[8], 10);
						            lineWidth = Convert.ToInt32(strTok[9], 10);
					            }
				            }

			            }
		            }
		            sVar = "done";
	            }
            }
            catch (Exception e)
            {
                // Errors go to the console rather than a message box, and the method still returns
                // true. Ref values set by earlier matching lines are kept.
                Console.WriteLine("The file could not be read:");
                Console.WriteLine(e.Message);
            }

            return bRet;
        }
    }

    /// <summary>
    /// Diagnostic log writer. Both fields are static, so the file name and the on/off switch are
    /// shared by all instances, and constructing a new EgLog resets the file name for every
    /// instance.
    /// </summary>
    public class EgLog
    {
        static bool m_bDiagnostic = false;
        static string m_strDBGfile;

        public EgLog()
        {
            // The log file sits directly in the per-user work folder and is named IExtension.dbg.
            string strWork = EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true);
            m_strDBGfile = strWork + "\\IExtension.dbg";

            // Creates an empty file when none exists; an existing log is left unchanged.
            if (!File.Exists(m_strDBGfile))
            {
                using (StreamWriter sw = File.CreateText(m_strDBGfile))
                {
                    sw.Close();
                }
            }
        }

        /// <summary>
        /// Off by default, so LogMsg writes nothing until this is set to true.
        /// </summary>
        public bool Diagnostics
        {
            get { return m_bDiagnostic; }
            set { m_bDiagnostic = value; }
        }

        public String LogFilename
        {
            get { return m_strDBGfile; }
            set { m_strDBGfile = value; }
        }

        public void LogMsg(String strText, int code)
        {
            if(!m_bDiagnostic) return;

            // Code 1 truncates the file and starts it with strText, code 0 appends a line, and any
            // other code writes nothing.
            if (code == 1)
            {
                using (StreamWriter sw = File.CreateText(m_strDBGfile))
                {
                    sw.WriteLine(strText);            // Write the file.
                    sw.Flush();
                    sw.Close();
                }
            }

            if (code == 0)
            {
                using (StreamWriter sw = File.AppendText(m_strDBGfile))
                {
                    sw.WriteLine(strText);            // Write the file.
                    sw.Flush();
                    sw.Close();
                }
            }
        }
    }

    /// <summary>
    /// Layout constants: points per inch and text placement keywords.
    /// </summary>
    public class CEgConstant
    {
        /// <summary>
        /// 72 typographic points to the inch; for example, an 8-point text height is 8/72 of an
        /// inch.
        /// </summary>
        public const int C_POINTS_PER_INCH = 72;

        public const string C_SET_TOP_CENTER    = "TOP_CENTER";
        public const string C_SET_TOP_RIGHT     = "TOP_RIGHT";
        public const string C_SET_TOP_LEFT      = "TOP_LEFT";
        public const string C_SET_BOTTOM_CENTER = "BOTTOM_CENTER";
        public const string C_SET_BOTTOM_RIGHT  = "BOTTOM_RIGHT";
        public const string C_SET_BOTTOM_LEFT   = "BOTTOM_LEFT";
        public const string C_SET_CENTER        = "CENTER";

        /// <summary>
        /// These three constants, together with the TOP_ and BOTTOM_ ones above, equal the strings
        /// GetAttributeFromConfigFile writes into strTextPlace.
        /// </summary>
        public const string C_SET_ON_CENTER     = "ON_CENTER";
        public const string C_SET_ON_LEFT       = "ON_LEFT";
        public const string C_SET_ON_RIGHT      = "ON_RIGHT";

        public const string C_SET_JUST_ABOVE    = "ABOVE";
        public const string C_SET_JUST_ON       = "ON";
        public const string C_SET_JUST_BELOW    = "BELOW";

        public const string C_SET_JUST_LEFT     = "LEFT";
        /// <summary>
        /// Same text as C_SET_CENTER, so comparing a value against either constant gives the same
        /// result.
        /// </summary>
        public const string C_SET_JUST_CENTER   = "CENTER";
        public const string C_SET_JUST_RIGHT    = "RIGHT";

        public const string C_SET_JUST_TOP      = "TOP";
        public const string C_SET_JUST_BOTTOM   = "BOTTOM";
    }
}
