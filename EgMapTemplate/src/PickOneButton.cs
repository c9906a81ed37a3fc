/*
 * Implements an ArcMap tool whose mouse-up walks a two-click pick flow driven by the TempLevel
 * value on the EgAppExt extension, which OnCreate resets to eBlank. At eTemplate, a click
 * identifies the area under the cursor, replaces the focus map's layers with that area's layer
 * file and, for onshore templates, reads a projection code from template.txt. At eConcession, a
 * click identifies block or well fields and builds a key string from the first pick. It passes
 * that key to EgLib.Inspect and, when a map document is then created, opens it, sets scale and
 * units and advances the level to eInspect. OnClick must run before an eConcession click, because
 * that branch writes the picks to the extension it stores.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Diagnostics;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Display;
using EgExtensionCommon;
using EgWrapper;
using EgSettings;
using SysaRix;
using CybeVex;




using System.IO;
using System.Drawing;

namespace EgMapTemplate
{
    [Guid("5870f26d-4611-4bbb-bfdb-d3c85afaaf1b")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EgMapTemplate.PickOneButton")]
    public sealed class PickOneButton : BaseTool
    {
        #region COM Registration Function(s)
        [ComRegisterFunction()]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryUnregistration(registerType);
        }

        #region ArcGIS Component Category Registrar generated code
        /// <summary>
        /// Required method for ArcGIS Component Category registration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryRegistration(Type registerType)
        {
            // The doubled braces produce literal braces around the GUID, giving a key such as
            // HKEY_CLASSES_ROOT\CLSID\{5870f26d-...} for the category registrars.
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKey);
            ControlsCommands.Register(regKey);
        }
        /// <summary>
        /// Required method for ArcGIS Component Category unregistration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            // Builds the same key as registration, so both calls remove the entries that
            // ArcGISCategoryRegistration added.
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKey);
            ControlsCommands.Unregister(regKey);
        }

        #endregion
        #endregion

        /// <summary>
        /// Returns the same GUID as the class's Guid attribute, wrapped in braces.
        /// </summary>
        public static string GetUID()
        {
            return "{5870f26d-4611-4bbb-bfdb-d3c85afaaf1b}";
        }

        private IHookHelper m_hookHelper = null;
        private IApplication m_app;
        /// <summary>
        /// Set in OnClick and read in the eConcession branch of OnMouseUp, where it receives the
        /// picked items.
        /// </summary>
        private EgApplicationExtension m_AppExt = null;

        /// <summary>
        /// Full path of the layer file chosen on the eTemplate click; AddLayerFile opens it and
        /// takes its file name from it.
        /// </summary>
        string m_strTemplate = "";
        EgApplicationExtension.E_PICK_MODE m_ePickMode;
        /// <summary>
        /// Refreshed from the extension at the start of each OnMouseUp, so the tool keeps no level
        /// of its own between clicks.
        /// </summary>
        EgAppExt.E_TEMPLATE_LEVEL m_eTempLevel = EgAppExt.E_TEMPLATE_LEVEL.eTemplate;
        /// <summary>
        /// Kept for the life of the tool; OnMouseUp sets its application pointer before every
        /// Inspect call.
        /// </summary>
        EgLib cEgLib = new EgLib();
        
        public PickOneButton()
        {       
            base.m_category = "Rensanor GIS";
            base.m_caption = "PICK_ONE";
            base.m_message = "Pick one area/block";
            base.m_toolTip = "Pick One";
            base.m_name = "PICKMODE_PICK_ONE";

            try
            {
                // Both images are embedded resources named after the class, here PickOneButton.bmp
                // and PickOneButton.cur; if either is missing, the error is only traced and the
                // tool is built without them.
                string bitmapResourceName = GetType().Name + ".bmp";
                base.m_bitmap = new Bitmap(GetType(), bitmapResourceName);              
                m_cursor = new System.Windows.Forms.Cursor(GetType(), GetType().Name + ".cur");
            }
            catch (Exception ex)
            {                    
                System.Diagnostics.Trace.WriteLine(ex.Message, "Invalid Bitmap");
            }
        }

        #region Overriden Class Methods

        public override void OnCreate(object hook)
        {
            try
            {
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;
                m_app = hook as IApplication;
                // A hook with no active view leaves the helper null, which disables the tool
                // below.
                if (m_hookHelper.ActiveView == null)
                {
                    m_hookHelper = null;
                }

                SysaRix.EgColor.LoadFile("");
                SysaRix.EgColor.GetRGBColor(59);

                EgExtensionCommon.EgAppExt extAppExt = new EgExtensionCommon.EgAppExt();
                // The extension is located by the ID of a freshly created EgAppExt instance, not
                // by a literal GUID.
                EgExtensionCommon.EgAppExt pAppExt = m_app.FindExtensionByCLSID(extAppExt.ID) as EgAppExt;
                // This starts every session at the blank level. Only eTemplate and eConcession are
                // acted on in OnMouseUp.
                pAppExt.TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eBlank;
            }
            catch
            {
                // Any failure during setup, including a missing extension, ends with the tool
                // disabled.
                m_hookHelper = null;
            }

            if (m_hookHelper == null)
                base.m_enabled = false;
            else
                base.m_enabled = true;
        }

        public override void OnClick()
        {
            ESRI.ArcGIS.esriSystem.UID uid = new ESRI.ArcGIS.esriSystem.UIDClass();
            uid.Value = "{bbb695b5-3393-472d-bc5d-7cfa78da695e}";
            // Stores the extension that later receives PickedItems, and hands it the tool's pick
            // mode.
            m_AppExt = m_app.FindExtensionByCLSID(uid) as EgApplicationExtension;
            m_AppExt.PickMode = m_ePickMode;
        }

        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        {
        }
        private void SetReferenceScale()
        {
            ESRI.ArcGIS.esriSystem.UID uid = new ESRI.ArcGIS.esriSystem.UIDClass();
            uid.Value = "{9858f26b-d299-4035-a3bf-6ffdcfbb8998}";
            EgAppExt pAppExt = m_app.FindExtensionByCLSID(uid) as EgAppExt;
            //Set Df reference scale
            m_hookHelper.FocusMap.ReferenceScale = pAppExt.SettingsManager.MapBounds.Scale * 12;

            IActiveView pActiveView = (m_hookHelper.FocusMap as IActiveView);
            pActiveView.Refresh();
        }
        public override void OnMouseMove(int Button, int Shift, int X, int Y)
        {
        }
        public override void OnMouseUp(int Button, int Shift, int X, int Y)
        {
            // Each mouse-up advances a two-step flow driven by pAppExt.TempLevel. At eTemplate
            // it loads the area template and moves to eConcession. At eConcession it builds the map
            // document and moves to eInspect. Any other level does nothing.
            EgIdentifyPickItems identifyPick = new EgIdentifyPickItems(m_hookHelper);         
                   
            // Filled per branch with the attribute names whose values EgIdentifyPickItems returns
            // for the clicked feature.
            List<string> lstIdentifyFields = new List<string>();
            EgExtensionCommon.EgAppExt extAppExt = new EgExtensionCommon.EgAppExt();
            EgExtensionCommon.EgAppExt pAppExt = m_app.FindExtensionByCLSID(extAppExt.ID) as EgAppExt;
            m_eTempLevel = pAppExt.TempLevel;
            EgAppExt.E_Template_Type eTemplateType = pAppExt.TempType;

            if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eConcession)
            {
if (eTemplateType == EgAppExt.E_Template_Type.eGULFMEXICO)
{
    lstIdentifyFields.Add("AreaCode");
    lstIdentifyFields.Add("BlockNum");
    lstIdentifyFields.Add("Extension");
}
else
{
    lstIdentifyFields.Add("API_ST_CT_CODE");
}   

                identifyPick.IdentifyFields = lstIdentifyFields;
                identifyPick.identifyFeatures(X, Y);
                // Overwritten on every eConcession click, even when nothing was picked; m_AppExt
                // must already have been set by OnClick.
                m_AppExt.PickedItems = identifyPick.PickedItems;
                if (identifyPick.PickedItems.Count > 0)
                {
                    char[] delimiters;

if (eTemplateType == EgAppExt.E_Template_Type.eGULFMEXICO)
{
    delimiters = new char[] { '#' }; 
    // Only the first pick is used; its parts are split on '#'.
    string[] subPicks = identifyPick.PickedItems[0].Split(delimiters);
    int i=0;
    string strField1="";
    string strField2="";
    string strField3="";
    // Keeps the first three parts and ignores any beyond them; missing parts stay empty.
    foreach (string s in subPicks)
    {                           
        i++;  
        if (i==1)
        {
            strField1=s;
        }
        if (i==2)
        {
            strField2=s;
        }
        if (i==3)
        {
            strField3=s;
        }
    }
    // The first two parts are joined with '#' and the third is appended without a separator, so
    // "AB#123#X" becomes "AB#123X" and "AB#123" stays "AB#123".
    string strJoin= strField1+"#"+ strField2+strField3;
    delimiters = strJoin.ToCharArray();                   
}
else
{
    // The pick must be at least five characters long, since Substring throws on anything shorter.
    string strjoin=identifyPick.PickedItems[0];
    string strStateCode=strjoin.Substring(0,2);
    string strCountyCode=strjoin.Substring(2,3);
    if (strStateCode=="48")
        strStateCode="42";
    // Appends '#' plus the leading five characters, with a state code of "48" replaced by "42":
    // "4812345678" becomes "4812345678#42123".
    string strJoinFinal=strjoin+"#"+strStateCode+strCountyCode;
    delimiters = strJoinFinal.ToCharArray(); 
}

               
                    bool bPublishMap = false;
                    EgSettings.CEgSettings cSettings = null;

                    cSettings = pAppExt.SettingsManager.GetLayerSettings(SysaRix.CommonTypes.E_EG_LAYER.eTEMPLATE);
                    // If the template layer has no settings, bPublishMap stays false.
                    if (cSettings != null)
                        cSettings.GetBoolean("PUBLISHMAP", ref bPublishMap);

                    // Inspect works against this application, so the pointer is set on every click
                    // before the call.
                    cEgLib.SetAppPointer(m_app);

                    // The key built above is passed as a character array, together with the
                    // template layer's PUBLISHMAP setting.
                    if (cEgLib.Inspect(delimiters, bPublishMap))
                    {
                        IApplication pApp = m_hookHelper.Hook as IApplication;
                        CybeVex.EgMxdConverter pConverter = new CybeVex.EgMxdConverter();
                        pConverter.APP = pApp;
                        string strMxdFile = "";
                        // The document is opened and the scale applied only when CreateMXDFile
                        // reports success. Otherwise the level stays at eConcession so the next
                        // click retries the block pick.
                        if (pConverter.CreateMXDFile(ref strMxdFile))
                        {
                            pApp.OpenDocument(strMxdFile);

                            ESRI.ArcGIS.esriSystem.UID uidBuilder = new ESRI.ArcGIS.esriSystem.UIDClass();
                            uidBuilder.Value = "{bdd92572-5641-470a-b7ce-89e9843642c2}";

                            // The converter is kept on this extension so the opened document can
                            // still reach it after this method returns.
                            CybeVexAppExt CybeVexAppExt = m_app.FindExtensionByCLSID(uidBuilder) as CybeVexAppExt;
                            CybeVexAppExt.MxdConverter = pConverter;

                            ////set map scale to the scale defined in settings
                            if (pAppExt.SettingsManager.MapBounds.FeetMap)
                            {
                                // Setting 100 gives a map scale of 1:1200, with both distance and
                                // map units in feet.
                                m_hookHelper.ActiveView.FocusMap.MapScale = pAppExt.SettingsManager.MapBounds.Scale * 12;
                                m_hookHelper.ActiveView.FocusMap.DistanceUnits = ESRI.ArcGIS.esriSystem.esriUnits.esriFeet;
                                m_hookHelper.ActiveView.FocusMap.MapUnits = ESRI.ArcGIS.esriSystem.esriUnits.esriFeet;
                            }
                            else
                            {
                                // The map scale is a ratio, the same whatever the units: a
                                // setting of 100 gives 1200 here too.
                                m_hookHelper.ActiveView.FocusMap.MapScale = pAppExt.SettingsManager.MapBounds.Scale * 12;
                                m_hookHelper.ActiveView.FocusMap.DistanceUnits = ESRI.ArcGIS.esriSystem.esriUnits.esriMeters;
                                m_hookHelper.ActiveView.FocusMap.MapUnits = ESRI.ArcGIS.esriSystem.esriUnits.esriMeters;
                            }
                            m_hookHelper.ActiveView.Refresh();
                            pAppExt.TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eInspect;  
                        }
                    }
                }
            }
            else if (m_eTempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
            {
                string strAreaField = "";
                string strFolder = "";

if (eTemplateType == EgAppExt.E_Template_Type.eGULFMEXICO)

                {
                    strAreaField = "AreaCode";
                    strFolder = "\\Template\\GulfMexico\\";
                }
                else
                {
                    strAreaField = "STATE_NAME";
                    strFolder = "\\Template\\USAonShore\\";
                }

                lstIdentifyFields.Add(strAreaField);
                identifyPick.IdentifyFields = lstIdentifyFields;
                identifyPick.identifyFeatures(X, Y);
                // The registry home path is the root that both the layer files and template.txt
                // are found under.
                string strData = SysaRix.EgUtRegistry.S_GetRegistry(SysaRix.EgUtRegistry.HomePath, SysaRix.EgUtRegistry.HomeKey, false);

                if (identifyPick.PickedItems.Count > 0)
                {
                    // For example, a home path H and pick "XY" in the Gulf template give
                    // H\Template\GulfMexico\XY.lyr.
                    m_strTemplate = strData + strFolder + identifyPick.PickedItems[0] + ".lyr";

                    AddLayerFile();

                    // The level is advanced after AddLayerFile. If it throws, the
                    // level is not advanced.
                    pAppExt.TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eConcession;

if (eTemplateType == EgAppExt.E_Template_Type.eUSAONSHORE)

                    {
                        string strAreaName = "";
                        string strProjDef = "";
                        string strPickedName = identifyPick.PickedItems[0];
                        // template.txt sits beside the state layer files under the registry home path.
                        string strTemplateFile = strData + strFolder + "template.txt";
                        if (File.Exists(strTemplateFile))
                        {
                            StreamReader objReader = File.OpenText(strTemplateFile);
                            // The first line of template.txt is read and discarded; parsing starts
                            // at the second line.
                            string sLine = objReader.ReadLine();
                            string[] objInfo = sLine.Split(' ', ',', '.', ':', '\t');
                           
                            while (objReader.EndOfStream != true)
                            {
                                sLine = objReader.ReadLine();
                                // Splitting on space, comma, dot, colon and tab turns "name: OHIO"
                                // into "name", "", "OHIO", so the value is taken from index 2.
                                objInfo = sLine.Split(' ', ',', '.', ':', '\t');
                                if (objInfo.Length >= 3)
                                {
                                    if (objInfo[0].Contains("name"))
                                    {
                                        strAreaName = objInfo[2];
                                    }
                                    if (objInfo[0].Contains("projdef"))
                                    {
                                        strProjDef = objInfo[2];
                                    }
                                }
                                // Only the pick is upper-cased; strAreaName is compared exactly,
                                // so names in the file must be upper case to match.
                                strPickedName = strPickedName.ToUpper();
                                // strAreaName persists across lines, but strProjDef is cleared
                                // after every unmatched line, so a match needs a projdef line
                                // after the matching name line. For example, "name: OHIO" followed
                                // by "projdef: 3" sets PrimeProj to 3 on the second line.
                                if (strPickedName == strAreaName && strProjDef != "")
                                {

                                    // Int16.Parse throws on a value that is not numeric or that
                                    // lies outside -32768 to 32767.
                                    pAppExt.SettingsManager.MapBounds.PrimeProj = Int16.Parse(strProjDef);
                                    break;
                                }
                                strProjDef = "";
                            }
                            objReader.Close();
                        }
                    }
                }
            }
        }

        private void AddLayerFile()
        {
            // Removes every layer, so the map holds only the template layer afterwards.
            m_hookHelper.FocusMap.ClearLayers();
            
            ESRI.ArcGIS.Carto.ILayerFile pLayerFile = new ESRI.ArcGIS.Carto.LayerFileClass();
            pLayerFile.Open(m_strTemplate);
            m_hookHelper.FocusMap.AddLayer(pLayerFile.Layer);
            // The layer has already been added to the map before the layer file is closed.
            pLayerFile.Close();

            int lastSlash=m_strTemplate.LastIndexOf('\\');      
            int lastDot=m_strTemplate.LastIndexOf('.');

            // Takes the text between the last backslash and the last dot, so
            // ...\USAonShore\Ohio.lyr gives "Ohio".
            string strFileName = m_strTemplate.Substring(lastSlash+1, lastDot-lastSlash-1);
            List<string> area = new List<string>();
            string[] areaCodes = {"42700", "42701", "42702", "42703", "42704", "42706", "42708", "42715"};
            area.AddRange(areaCodes);

            // For file names in this list, the reference scale is fixed at the current map scale,
            // so symbols keep their size at that scale. Any other file sets it to 0, which turns
            // the reference scale off.
            if (area.Contains(strFileName))
            {
                m_hookHelper.FocusMap.ReferenceScale = m_hookHelper.FocusMap.MapScale;
            }
            else
            {
                m_hookHelper.FocusMap.ReferenceScale = 0;
            }  
        }

        #endregion
    }
}
