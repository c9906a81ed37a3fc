/*
 * A map tool that lets the user drag a rectangle and asks EgLib to inspect that window. The
 * primary projection comes from the template level, a saved .mpi file, or the USA map bounds. When
 * the inspection succeeds, an MXD converter writes a new document, which is opened and handed to
 * another extension. Its reference scale, map scale and units are then set from the extension's
 * map bounds, and the template level becomes inspect. OnCreate caches the hook helper, the
 * application and the extension found by CLSID; Enabled reads that extension's template type and
 * level. OnMouseDown and OnMouseUp share the envelope and corner fields.
 */
using System;
using System.Linq;

using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;

using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Geometry;

namespace EgMapTemplate
{
    /// <summary>
    /// Summary description for PickByWindowButton.
    /// </summary>
    [Guid("8de0654a-c614-44d5-9bbd-c05177b070ce")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EgMapTemplate.PickByWindowButton")]
    public sealed class PickByWindowButton : ESRI.ArcGIS.ADF.BaseClasses.BaseTool
    {
        #region COM Registration Function(s)
        [ComRegisterFunction()]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComVisible(false)]
        [ComUnregisterFunction()]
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
            // The doubled braces emit literal braces around the class GUID; the key is registered
            // for both ArcMap and controls command categories.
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
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKey);
            ControlsCommands.Unregister(regKey);
        }

        #endregion
        #endregion

        /// <summary>
        /// Filled by OnCreate; later handlers use it for the hook application and the focus map.
        /// </summary>
        private IHookHelper m_hookHelper;
        private IApplication m_app;
        private IMxDocument pMXDoc;
        private IGraphicsContainer pGraCont;
        /// <summary>
        /// pEnv is set by each OnMouseDown and read again by OnMouseUp; m_pLL and m_pUR hold the
        /// corners of the last non-empty envelope.
        /// </summary>
        private IEnvelope pEnv;
        private IPoint m_pLL;
        private IPoint m_pUR;

        /// <summary>
        /// One EgLib per tool, created in the constructor and used for the app pointer and the
        /// window inspection.
        /// </summary>
        private EgWrapper.EgLib cEgLib;
        /// <summary>
        /// Ext is a fresh instance used only for its ID; AppExt below is the registered instance
        /// that OnCreate finds with that ID.
        /// </summary>
        private EgExtensionCommon.EgAppExt Ext;

        private EgExtensionCommon.EgAppExt AppExt;

        public PickByWindowButton()
        {
            cEgLib = new EgWrapper.EgLib();
            Ext = new EgExtensionCommon.EgAppExt();
            base.m_category = "Rensanor GIS"; //localizable text 
            base.m_caption = "PICK_BY_WINDOW";  //localizable text 
            base.m_message = "Pick map boundary by window";  //localizable text 
            base.m_toolTip = "Pick By Window";  //localizable text
            base.m_name = "PICKMODE_PICK_BY_WINDOW";   //unique id, non-localizable (e.g. "MyCategory_ArcMapTool")
            

            try
            {
                string bitmapResourceName = GetType().Name + ".bmp";
                base.m_bitmap = new System.Drawing.Bitmap(GetType(), bitmapResourceName);
                // The cursor loads after the bitmap in the same try, so a missing bitmap resource
                // also leaves the default cursor.
                this.m_cursor = new System.Windows.Forms.Cursor(GetType(), GetType().Name + ".cur");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message, "Invalid Bitmap");
            }
        }

        public override void OnCreate(object hook)
        {
            try
            {
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;
                
                m_app = hook as IApplication;

                // If the hook is not an IApplication, m_app is null and the extension lookup
                // throws, so the catch disables the tool.
                if (m_hookHelper.ActiveView == null) { m_hookHelper = null; }
                AppExt = m_app.FindExtensionByCLSID(Ext.ID) as EgExtensionCommon.EgAppExt;
            }
            catch { m_hookHelper = null; }

            if (m_hookHelper == null)
            {
                base.m_enabled = false;
            }
            else
            {
                base.m_enabled = true;
            }
        }

        // Enabled property
        public override bool Enabled
        {
            get
            {
                // A tool that OnCreate left disabled, or that found no extension, stays disabled.
                if (!base.m_enabled || AppExt == null)
                    return false;
                EgExtensionCommon.EgAppExt myExt = new EgExtensionCommon.EgAppExt();
                m_app.FindExtensionByCLSID(myExt.ID);
                // Only the USA onshore type at template level disables the tool; for example, USA
                // onshore at inspect level is enabled, and so is every other type at any level.
                EgExtensionCommon.EgAppExt.E_Template_Type pType = AppExt.TempType;
                EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL pLevel = AppExt.TempLevel;
                if (pType == EgExtensionCommon.EgAppExt.E_Template_Type.eUSAONSHORE)
                {
                    if (pLevel == EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
                        return false;
                    return true;
                }
                return true;
            }
        }

        /// <summary>
        /// Occurs when this command is clicked
        /// </summary>
        public override void OnClick()
        {
        }

        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        {
            pMXDoc = m_app.Document as IMxDocument;
            pGraCont = pMXDoc.ActiveView as IGraphicsContainer;
            CartographicLineSymbol lineSymbol = new CartographicLineSymbol();
            ILineProperties lineProp = lineSymbol as ILineProperties;
            // An offset of zero draws the line on the envelope edge itself.
            lineProp.Offset = 0;
            ISymbol symbol = lineSymbol as ISymbol;
            IRubberBand rb = new RubberEnvelopeClass();

            // TrackNew returns the envelope the user dragged, used both for the temporary element
            // and for the corners.
            pEnv = rb.TrackNew(pMXDoc.ActiveView.ScreenDisplay, symbol) as IEnvelope;

            IElement element = new RectangleElementClass();
            element.Geometry = pEnv;
            // The rectangle element is added and the view refreshed so the window shows, then it
            // is deleted again below.
            pGraCont.AddElement(element, 0);
            pMXDoc.ActiveView.Refresh();

            if (!pEnv.IsEmpty)
            {
                // An empty envelope leaves the earlier corners in place; they go unused, because
                // the inspection below also needs a non-empty envelope.
                m_pLL = pEnv.LowerLeft;
                m_pUR = pEnv.UpperRight;
            }

            element.Geometry.SetEmpty();
            pGraCont.DeleteElement(element);
            pGraCont.Reset();

            EgExtensionCommon.EgAppExt myExt = new EgExtensionCommon.EgAppExt();
            EgExtensionCommon.EgAppExt eExt = m_app.FindExtensionByCLSID(myExt.ID) as EgExtensionCommon.EgAppExt;
            // The projection stays 0 unless the level is template or concession, which gives 115,
            // or inspect, which reads it from the .mpi file.
            int iPrimeProj = 0;
            if (eExt.TempLevel == EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eTemplate || eExt.TempLevel == EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eConcession)
            {
                iPrimeProj = 115;
            }
            else if (eExt.TempLevel == EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eInspect)
            {
                string mapTitle = m_app.Document.Title;
                // A title without ".mxd", such as that of an unsaved document, is the map name as
                // it stands.
                string mapName = mapTitle.IndexOf(".mxd") < 0 ? mapTitle : mapTitle.Substring(0, mapTitle.IndexOf(".mxd"));
                string sFullPath = SysaRix.EgUtRegistry.S_GetRegistry(SysaRix.EgUtRegistry.WorkPath, SysaRix.EgUtRegistry.WorkKey, true);
                sFullPath = sFullPath + @"\Savefiles" + @"\";
                // For a title "Site4.mxd" the file read is the work path's Savefiles\Site4.mpi.
                string mpiPath = sFullPath + mapName + ".mpi";

                if (System.IO.File.Exists(mpiPath) == true)
                {
                    // The reader is closed once its lines have been read.
                    System.IO.StreamReader objReader = System.IO.File.OpenText(mpiPath);
                    string sLine = "";
                    while ((sLine = objReader.ReadLine()) != null)
                    {
                        string sValue = "";
                        // The first line containing the key decides. The trimmed text after its
                        // first 18 characters (the key's length) is parsed, so "PRIMARY_PROJECTION
                        // 26" yields 26.
                        if (sLine.Contains("PRIMARY_PROJECTION")==true)
                        {
                            sLine = sLine.Trim();
                            int lineLen = sLine.Length;
                            // A line holding only the key leaves sValue empty; TryParse then fails
                            // and sets iPrimeProj to 0, as any unparsable value does.
                            if (lineLen > 18)
                            {
                                sValue = sLine.Substring(18, lineLen - 18);
                            }
                            int.TryParse(sValue, System.Globalization.NumberStyles.Integer, null, out iPrimeProj);
                            break;
                        }
                    }
                    objReader.Dispose();
                }
            }

            //decide to call Inspect By Window
            if (!pEnv.IsEmpty)
            {
                bool bUSA = false;
                cEgLib.SetAppPointer(m_app);
                // A map named EG_USA takes its projection from the map bounds, replacing whatever
                // the level gave.
                if (pMXDoc.FocusMap.Name == "EG_USA") // Only for USA (need to query USA state boundary)
                {
                    bUSA = true;
                    iPrimeProj = AppExt.SettingsManager.MapBounds.PrimeProj;
                }

                // PUBLISHMAP stays false unless template layer settings exist and supply it.
                bool bPublishMap = false;
                EgSettings.CEgSettings egSetting = null;
                egSetting = AppExt.SettingsManager.GetLayerSettings(SysaRix.CommonTypes.E_EG_LAYER.eTEMPLATE);
                if (egSetting != null)
                {
                    egSetting.GetBoolean("PUBLISHMAP", ref bPublishMap);
                }

                // Lower-left and upper-right corners are passed as the window's minimum and
                // maximum x and y.
                if (cEgLib.Inspect_ByWindow(m_pLL.X, m_pLL.Y, m_pUR.X, m_pUR.Y, iPrimeProj, bUSA, bPublishMap) == true)
                {
                    IApplication pApp = m_hookHelper.Hook as IApplication;
                    CybeVex.EgMxdConverter pMxdCvt = new CybeVex.EgMxdConverter();
                    pMxdCvt.APP = pApp;
                    string strMxdFile = "";
                    // CreateMXDFile fills strMxdFile by reference; the new document is opened only
                    // when it returns true.
                    if (pMxdCvt.CreateMXDFile(ref strMxdFile) == true)
                    {
                        pApp.OpenDocument(strMxdFile);
                        // The reference scale is set on this thread, which owns the map, before
                        // the scale and unit settings below.
                        SetReferenceScale();

                        ESRI.ArcGIS.esriSystem.UID uid = new ESRI.ArcGIS.esriSystem.UIDClass();
                        // The converter is handed to the extension registered under this CLSID,
                        // found through the application.
                        uid.Value = "{bdd92572-5641-470a-b7ce-89e9843642c2}";

                        //Get the extension object from the application extension's collection
                        CybeVex.CybeVexAppExt pMxdBuilderExt = m_app.FindExtensionByCLSID(uid) as CybeVex.CybeVexAppExt;
                        pMxdBuilderExt.MxdConverter = pMxdCvt;

                        // Both branches set the same map scale; only the distance and map units
                        // differ, feet or meters.
                        if (eExt.SettingsManager.MapBounds.FeetMap == true)
                        {
                            m_hookHelper.ActiveView.FocusMap.MapScale       = eExt.SettingsManager.MapBounds.Scale * 12;
                            m_hookHelper.ActiveView.FocusMap.DistanceUnits  = ESRI.ArcGIS.esriSystem.esriUnits.esriFeet;
                            m_hookHelper.ActiveView.FocusMap.MapUnits       = ESRI.ArcGIS.esriSystem.esriUnits.esriFeet;
                        }
                        else
                        {
                            // The map scale is a ratio, the same whatever the units: a Scale of 100
                            // gives 1:1200 here too, as the reference scale does.
                            m_hookHelper.ActiveView.FocusMap.MapScale       = eExt.SettingsManager.MapBounds.Scale * 12;
                            m_hookHelper.ActiveView.FocusMap.DistanceUnits  = ESRI.ArcGIS.esriSystem.esriUnits.esriMeters;
                            m_hookHelper.ActiveView.FocusMap.MapUnits       = ESRI.ArcGIS.esriSystem.esriUnits.esriMeters;
                        }

                        // The level becomes inspect only after the new document opens, so the next
                        // window reads its projection from the .mpi file.
                        eExt.TempLevel = EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eInspect;
                    }
                    // The cursor is reset whenever the inspection returns true, whether or not the
                    // document was created.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
        }
        public override void OnMouseMove(int Button, int Shift, int X, int Y)
        {
            
        }

        public override void OnMouseUp(int Button, int Shift, int X, int Y)
        {
            // The corners are reread from the envelope set by the last mouse-down; the Debug line
            // writes only in debug builds.
            m_pLL = pEnv.LowerLeft;             m_pUR = pEnv.UpperRight;
            System.Diagnostics.Debug.WriteLine("Up!");

        }

        private void SetReferenceScale()
        {
            ESRI.ArcGIS.esriSystem.UID uid = new ESRI.ArcGIS.esriSystem.UIDClass();
            uid.Value = "{9858f26b-d299-4035-a3bf-6ffdcfbb8998}";
            // The extension is found by a fixed CLSID, and its map bounds Scale sets the reference
            // scale.
            EgExtensionCommon.EgAppExt pEgAppExt = m_app.FindExtensionByCLSID(uid) as EgExtensionCommon.EgAppExt;

            // The reference scale is Scale * 12, the map scale that both branches set.
            m_hookHelper.FocusMap.ReferenceScale = pEgAppExt.SettingsManager.MapBounds.Scale * 12;

            // The focus map is used as an active view so it can be refreshed after the reference
            // scale changes.
            IActiveView pAv = m_hookHelper.FocusMap as ESRI.ArcGIS.Carto.IActiveView;
            pAv.Refresh();                           // Refresh so the view updates quickly
        }

        /////////////////// Following is a test code //////////////////
        public void DrawRectangle(IActiveView activeView)
        {
            if (activeView == null) return;

            IScreenDisplay screenDisplay = activeView.ScreenDisplay;
            // Drawing goes straight to the display's device context with no screen cache;
            // FinishDrawing at the end closes this StartDrawing.
            screenDisplay.StartDrawing(screenDisplay.hDC, (short)esriScreenCache.esriNoScreenCache);

            IRgbColor color = new RgbColorClass();
            color.Red = 45;

            CartographicLineSymbol cLineSymbol = new CartographicLineSymbol();
            ILineProperties lineProps = cLineSymbol as ILineProperties;
            lineProps.Offset = 1;
            ISymbol outlineSymbol = cLineSymbol as ISymbol;

            IRubberBand rubberEnv = new RubberEnvelopeClass();
            IGeometry geom;
            IEnvelope env;

            // Use IRubberBand.TrackNew to prompt the user to drag a rectangle. 
            // The method returns the user-defined geometry.     
            // TrackNew with a symbol parameter allows the user to see the rectangle that they are defining.
            geom = rubberEnv.TrackNew(screenDisplay, outlineSymbol);
            // The outline symbol is set on the display before the tracked envelope is drawn with
            // it.
            screenDisplay.SetSymbol(outlineSymbol);
            screenDisplay.DrawRectangle(geom as IEnvelope);
            screenDisplay.FinishDrawing();
            env = geom.Envelope;
        }
    }
}
