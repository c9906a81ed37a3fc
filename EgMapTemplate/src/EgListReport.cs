/*
 * A map tool that identifies features under a left mouse release and opens list reports for them.
 * On each release it builds a display-settings object from a registry work path, then has
 * EgIdentifyPickItems test a small square around the cursor against the map's layers from the top
 * down. The walk stops after the first feature layer that returns hits. Each hit row yields a key
 * made of that layer's id fields joined by '#'. EgListReport sorts and de-duplicates the keys,
 * then either reports the single one directly or shows a context menu whose click handler reports
 * the chosen one. sIdentify, egIdentify and dictWellIDDesc carry state from the mouse handler to
 * GenerateRpt and to that handler, and m_AppExt must be set by OnClick before any release.
 */
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using System;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Threading;

using EgWrapper;
using SysaRix;
using EgExtensionCommon;
using CybeVex;
using EgSettings;

namespace EgMapTemplate
{
    /// <summary>
    /// Collects id keys from rows found under a point, layer by layer, for one identify pass; the
    /// caller reads PickedItems afterwards.
    /// </summary>
    class EgIdentifyPickItems
    {
        /// <summary>
        /// Text that lists every column name and value of the last row passed to identifyFeature,
        /// rebuilt on each call.
        /// </summary>
        private string m_sMessage;
        private EgDispSettings m_dispSettings;
        private IHookHelper m_hookHelper = null;
        /// <summary>
        /// Grows across all rows and layers of one pass and may hold duplicates; the caller copies,
        /// sorts and prunes it.
        /// </summary>
        private List<string> m_listPickedItems = new List<string>();
        /// <summary>
        /// Substrings matched against column names, in key order; identifyLayer replaces them per
        /// layer when m_bTemplate is false.
        /// </summary>
        private List<string> m_listIdentifyFields = new List<string>();
        /// <summary>
        /// Reset to true by identifyFeatures; each feature layer whose identify returns an array
        /// sets it to whether that array was empty, and the layer loop goes on only while it is
        /// true.
        /// </summary>
        private bool m_bGoToNextLayer = true;
        /// <summary>
        /// While true, identifyLayer keeps the current IdentifyFields and DispLayer and never
        /// consults the display settings.
        /// </summary>
        private bool m_bTemplate = true;
        /// <summary>
        /// Layer type of the feature layer last matched in the display settings; GenerateRpt and
        /// OnMouseUp branch on it.
        /// </summary>
        private CommonTypes.E_EG_LAYER m_eLayer;

        public bool TemplateFlag
        {
            get { return m_bTemplate; }
            set { m_bTemplate = value; }
        }

        public CommonTypes.E_EG_LAYER DispLayer
        {
            get { return m_eLayer; }
            set { m_eLayer = value; }
        }

        public EgDispSettings DispSettings
        {
            get { return m_dispSettings; }
            set { m_dispSettings = value; }
        }

        public EgIdentifyPickItems(IHookHelper hookHelper)
        {
            m_hookHelper = hookHelper;
        }

        public List<string> PickedItems
        {
            get { return m_listPickedItems; }
            set { m_listPickedItems = value; }
        }

        public List<string> IdentifyFields
        {
            get { return m_listIdentifyFields; }
            set { m_listIdentifyFields = value; }
        }

        /// <summary>
        /// Builds one key per row by walking the id fields in order and, for each, scanning every
        /// column. Example with fields WellID and PostUset and a row WellID=W1, PostUset=P gives
        /// "W1#P". The field dump lists every column once for each id field, so two id fields list
        /// each column twice.
        /// </summary>
        public void identifyFeature(IRowIdentifyObject o)
        {
            StringBuilder sb = new StringBuilder();
            IRow row = o.Row;
            string pickedItem = "";
            int nField = 0;
            foreach (string idField in m_listIdentifyFields)
            {
                // The '#' goes in before each id field except the first, even when a field before
                // it matches no column or is empty. A row with no value for the first field then
                // gives "#A".
                if (nField++ > 0)
                    pickedItem += "#";

                for (int i = 0; i < row.Fields.FieldCount; i++)
                {
                    // Case-sensitive substring test: an id field matches every column whose name
                    // contains it, and the values of all such columns are appended with no
                    // separator between them.
                    if (row.Fields.get_Field(i).Name.IndexOf(idField) != -1)
                    {
                        pickedItem += row.get_Value(i).ToString();
                    }

                    sb.Append("(" + row.Fields.get_Field(i).Name + ":" + row.get_Value(i).ToString() + "), " + System.Environment.NewLine);
                }
            }

            // A key made only of separators, such as "#" from two empty fields, is dropped; "W1#"
            // is kept.
            if (pickedItem.Replace("#", "") != "")
            {
                m_listPickedItems.Add(pickedItem);
            }

            sb.Append(Environment.NewLine);
            m_sMessage = sb.ToString();

            // Only rows that produced a key are flashed, each followed by a 200 ms pause, so
            // several hits flash one after another.
            if (o is IIdentifyObj && pickedItem.Replace("#", "")!="")
            {
                IIdentifyObj iIdentifyObj = o as IIdentifyObj;
                iIdentifyObj.Flash(m_hookHelper.ActiveView.ScreenDisplay);
                System.Threading.Thread.Sleep(new TimeSpan(0, 0, 0, 0, 200));
            }
        }

        /// <summary>
        /// Outlines a square of side length map units centred on p, with no fill and a 1-pixel pale
        /// outline, drawn straight onto the screen display without a screen cache.
        /// </summary>
        public void drawEnvelope(ESRI.ArcGIS.Geometry.Point p, double length)
        {
            IActiveView av = m_hookHelper.ActiveView;
            IScreenDisplay pScreenDisplay = av.ScreenDisplay;

            // Starting from a zero envelope, setting Width and Height and then CenterAt gives a
            // square of the requested side centred on p.
            IEnvelope env = new EnvelopeClass();
            env.XMin = 0;
            env.YMin = 0;
            env.XMax = 0;
            env.YMax = 0;
            env.Width = length;
            env.Height = length;
            env.CenterAt(p);

            IRgbColor cl = new RgbColorClass();
            cl.Red = 225;
            cl.Green = 255;
            cl.Blue = 225;

            ISimpleLineSymbol sls = new SimpleLineSymbolClass();
            sls.Color = cl;
            sls.Width = 1;

            ISimpleFillSymbol symbol = new SimpleFillSymbolClass();
            symbol.Style = esriSimpleFillStyle.esriSFSNull;
            symbol.Color = cl;
            symbol.Outline = sls;

            // SetSymbol and DrawPolygon are valid only between StartDrawing and FinishDrawing.
            pScreenDisplay.StartDrawing(pScreenDisplay.hDC, (short)esriScreenCache.esriNoScreenCache);
            pScreenDisplay.SetSymbol((ISymbol)symbol);
            pScreenDisplay.DrawPolygon(env);
            pScreenDisplay.FinishDrawing();
        }

        /// <summary>
        /// Converts a pixel distance into map units from the current visible width and device
        /// width, then returns a square with that side centred on p, outlining it on screen as a
        /// side effect. dist is the full side, so the square reaches dist/2 pixels either side of
        /// the point.
        /// </summary>
        private IEnvelope areaAroundPoint(ESRI.ArcGIS.Geometry.Point p, int dist)
        {
            //first calc the scale to get distance
            IActiveView av = m_hookHelper.ActiveView;
            tagRECT devFrame = av.ScreenDisplay.DisplayTransformation.DeviceFrame;
            int longPix = devFrame.right - devFrame.left;
            double xWidth = av.ScreenDisplay.DisplayTransformation.VisibleBounds.Width;

            // Example: 1000 map units visible across 800 pixels gives 1.25 units per pixel, so
            // dist 4 yields a 5-unit square.
            double unitLength = xWidth / longPix;
            double mapLength = unitLength * dist;

            IEnvelope retEnv = new EnvelopeClass();
            retEnv.XMin = 0;
            retEnv.YMin = 0;
            retEnv.XMax = 0;
            retEnv.YMax = 0;
            retEnv.Width = mapLength;
            retEnv.Height = mapLength;
            retEnv.CenterAt(p);

            drawEnvelope(p, mapLength);
            return retEnv;
        }

        /// <summary>
        /// Hidden layers are skipped along with all their children. Feature layers are identified
        /// against env, group layers are walked child by child recursively, and any other layer
        /// type is ignored. Inside a group, the last child feature layer whose identify returns an
        /// array decides m_bGoToNextLayer.
        /// </summary>
        private void identifyLayer(ILayer pLayer, IEnvelope env)
        {
            if (!pLayer.Visible)
                return;

            if (pLayer is IFeatureLayer)
            {
                IArray id_array = new ESRI.ArcGIS.esriSystem.ArrayClass();
                IFeatureLayer curLayer = pLayer as IFeatureLayer;

                id_array = ((IIdentify)curLayer).Identify(env);

                if (id_array != null)
                {
                    // Set before the results are processed, so a hit on this layer stops the walk
                    // in identifyFeatures even if no key is built from it.
                    m_bGoToNextLayer = id_array.Count == 0;

                    for (int j = 0; j < id_array.Count; j++)
                    {
                        EgDispSettings.LayerBaseSetting curBaseSet = null;
                        // Outside template mode, the settings are looked up for each hit by the
                        // layer name plus ".shp", and the id fields are rebuilt. If no setting is
                        // found, the list stays empty, so identifyFeature builds an empty key and
                        // adds nothing.
                        if (m_dispSettings != null && !m_bTemplate)
                        {
                            m_dispSettings.GetLayerBaseSettings(curLayer.Name + ".shp", ref curBaseSet);
                            m_listIdentifyFields.Clear();

                            if (curBaseSet != null)
                            {
                                m_eLayer = curBaseSet.eLayer;

                                // Field order sets the key layout that later code splits by
                                // position: wells give WellID#PostUset, and lease blocks give
                                // AreaCode#BlockNum#Extension.
                                if (curBaseSet.eLayer == CommonTypes.E_EG_LAYER.eLEASES)
                                {
                                    m_listIdentifyFields.Add("LeaseNum");
                                }
                                else if (curBaseSet.eLayer == CommonTypes.E_EG_LAYER.eWELLS)
                                {
                                    m_listIdentifyFields.Add("WellID");
                                    m_listIdentifyFields.Add("PostUset");
                                }
                                else if (curBaseSet.eLayer == CommonTypes.E_EG_LAYER.ePIPELINES)
                                {
                                    m_listIdentifyFields.Add("SegNum");
                                }
                                else if (curBaseSet.eLayer == CommonTypes.E_EG_LAYER.eWELLDIRECT)
                                {
                                    m_listIdentifyFields.Add("WellID");
                                }
                                else if (curBaseSet.eLayer == CommonTypes.E_EG_LAYER.ePLATFORMS)
                                {
                                    m_listIdentifyFields.Add("ComplexNum");
                                    m_listIdentifyFields.Add("StrucNum");
                                }
                                else if (curBaseSet.eLayer == CommonTypes.E_EG_LAYER.ePLANS)
                                {
                                    m_listIdentifyFields.Add("PlanCode");
                                    m_listIdentifyFields.Add("CtrlNum");
                                }
                                else if (curBaseSet.eLayer == CommonTypes.E_EG_LAYER.ePROSPECT)
                                {
                                    m_listIdentifyFields.Add("ProsName");
                                    m_listIdentifyFields.Add("RefNum");
                                }
                                else if (curBaseSet.eLayer == CommonTypes.E_EG_LAYER.eFIELD)
                                {
                                    m_listIdentifyFields.Add("FieldName");
                                }
                                else if (curBaseSet.eLayer == CommonTypes.E_EG_LAYER.eSHOTPOINTS2D) 
                                {
                                    m_listIdentifyFields.Add("LineNum");
                                    m_listIdentifyFields.Add("Version");
                                }
                                else if (curBaseSet.eLayer == CommonTypes.E_EG_LAYER.eSHOTPOINTS3D)
                                {
                                    m_listIdentifyFields.Add("Survey");
                                }
                                else if (curBaseSet.eLayer == CommonTypes.E_EG_LAYER.eUNIT)
                                {
                                    m_listIdentifyFields.Add("UnitName");
                                }
                                else if (curBaseSet.eLayer == CommonTypes.E_EG_LAYER.eSAND)
                                {
                                    m_listIdentifyFields.Add("SandName");
                                }
                                else if (curBaseSet.eLayer == CommonTypes.E_EG_LAYER.eRESERVOIR)
                                {
                                    m_listIdentifyFields.Add("ResName");
                                }
                                else if (curBaseSet.eLayer == CommonTypes.E_EG_LAYER.eLEASEBLOCKS)
                                {
                                    m_listIdentifyFields.Add("AreaCode");
                                    m_listIdentifyFields.Add("BlockNum");
                                    m_listIdentifyFields.Add("Extension");
                                }
                                else
                                {
                                    // A layer type not listed here ends the method for this layer,
                                    // so none of its rows are identified; m_bGoToNextLayer has
                                    // already been set from the result count.
                                    return;
                                }

                            }
                        }
                        // Elements that are not row identify objects are skipped and add no key.
                        IIdentifyObj pIdObj = id_array.get_Element(j) as IIdentifyObj;

                        if (pIdObj is IRowIdentifyObject)
                        {
                            identifyFeature(pIdObj as IRowIdentifyObject);
                        }
                    }

                }
            }
            else if (pLayer is IGroupLayer)
            {
                // Nested group layers are handled by the recursive call, in the group's own child
                // order.
                ICompositeLayer alayers = pLayer as ICompositeLayer;
                for (int n = 0; n < alayers.Count; n++)
                {
                    ILayer curLayer = alayers.get_Layer(n);
                    identifyLayer(curLayer, env);
                }
            }
        }

        /// <summary>
        /// Maps screen pixel (x, y) to a map point, builds a 4-pixel square around it and
        /// identifies layers from index 0 down. The first feature layer with hits ends the walk.
        /// Any exception is shown in a message box.
        /// </summary>
        public void identifyFeatures(int x, int y)
        {
            IActiveView av = m_hookHelper.ActiveView;
            IEnvelope visibleExtent = av.Extent;
            try
            {
                IMap map = m_hookHelper.FocusMap;
                ESRI.ArcGIS.Geometry.Point p = new PointClass();
                p = m_hookHelper.ActiveView.ScreenDisplay.DisplayTransformation.ToMapPoint(x, y) as ESRI.ArcGIS.Geometry.Point;

                int xDist = 4;
                IEnvelope env = areaAroundPoint(p, xDist);

                int lyrIndex = 0;
                m_bGoToNextLayer = true;
                int lyrCount = map.LayerCount;

                // The body runs at least once, since the flag was just set to true.
                while (m_bGoToNextLayer)
                {
                    //  Get current layer
                    ILayer curLayer  = map.get_Layer(lyrIndex);
                    IArray id_array = new ESRI.ArcGIS.esriSystem.ArrayClass();
                    identifyLayer(curLayer, env);

                    lyrIndex = lyrIndex + 1;

                    // Example with 3 layers and no hits: indices 0, 1 and 2 are visited; after
                    // index 2 lyrIndex is 3, which exceeds 2, so the loop ends. A hit on layer 1
                    // ends it after index 1.
                    m_bGoToNextLayer = m_bGoToNextLayer && lyrIndex <= (lyrCount - 1);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error:" + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs even after an error: it waits 500 ms so the flashes and the square stay
                // visible, then redraws the graphics phase over the extent captured before the
                // identify.
                System.Threading.Thread.Sleep(500);
                av.PartialRefresh(esriViewDrawPhase.esriViewGraphics, System.Type.Missing, visibleExtent);
            }
        }
    }
    /// <summary>
    /// COM-registered tool; registration puts its CLSID under both the ArcMap command and the
    /// controls command categories.
    /// </summary>
    [Guid("992bb60c-f0f6-4fad-b78b-330ce7342e5e")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EgMapTemplate.EgListReport")]
    public sealed class EgListReport : BaseTool
    {
        #region Class Constructor and Destructor
		///<summary>Required method for ArcGIS Component Category registration - Do not modify the contents of this method with the code editor.</summary>
		[ComRegisterFunction()]
		[ComVisible(false)]
		private static void RegisterFunction(Type registerType)
		{
			//Required for ArcGIS Component Category Registrar support
			ArcGISCategoryRegistration(registerType);
		}
		/// <summary>Required method for ArcGIS Component Category unregistration - Do not modify the contents of this method with the code editor.</summary>
		[ComVisible(false)]
		[ComUnregisterFunction()]
		private static void UnregisterFunction(Type registerType)
		{
			//Required for ArcGIS Component Category Registrar support
			ArcGISCategoryUnregistration(registerType);
		}

        /// <summary> 
        /// Required method for ArcGIS Component Category registration - 
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryRegistration(Type registerType)
        {
            // Registry key of this class's CLSID, formatted with the braces the COM registry uses.
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            ESRI.ArcGIS.ADF.CATIDs.MxCommands.Register(regKey);
            ESRI.ArcGIS.ADF.CATIDs.ControlsCommands.Register(regKey);
        }
        /// <summary> 
        /// Required method for ArcGIS Component Category unregistration - 
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            ESRI.ArcGIS.ADF.CATIDs.MxCommands.Unregister(regKey);
            ESRI.ArcGIS.ADF.CATIDs.ControlsCommands.Unregister(regKey);
        }

        #endregion

        /// <summary>
        /// Set to null in OnCreate when there is no active view, and Enabled then returns false.
        /// </summary>
        private IHookHelper m_hookHelper = null;
        /// <summary>
        /// The hook cast to IApplication; extension lookups in OnCreate, Enabled and OnMouseUp go
        /// through it.
        /// </summary>
        private IApplication m_app;
        /// <summary>
        /// Set only in OnClick; OnMouseUp reads its MapName to build the settings path, so the tool
        /// must be clicked before it is used on the map.
        /// </summary>
        private EgAppExt m_AppExt;
        private EgLib cEgLib;
        /// <summary>
        /// Identifier handed to GenerateRpt, set by OnMouseUp, by AddLRItemsContextMenu or by the
        /// menu click handler.
        /// </summary>
        private string sIdentify;
        /// <summary>
        /// Kept from the last mouse release so the menu click handler can pass it to GenerateRpt,
        /// which reads its DispLayer.
        /// </summary>
        EgIdentifyPickItems egIdentify;

        /// <summary>
        /// Maps well menu captions to their raw keys. It is empty whenever the last menu was built
        /// for a non-well layer, and the click handler uses that emptiness to choose its path.
        /// </summary>
        Dictionary<string, string> dictWellIDDesc;

        public EgListReport()
        {
            cEgLib = new EgLib();
            dictWellIDDesc = new Dictionary<string, string>();
            base.m_category = "Rensanor GIS";
            base.m_caption = "List Report";  //localizable text 
            base.m_message = "This should work in ArcMap/MapControl/PageLayoutControl";  //localizable text
            base.m_toolTip = "List Report";  //localizable text
            base.m_name = "EgListRpt";

            try
            {
                // Bitmap and cursor are loaded from resources named after the type; a failure is
                // only traced, and the tool keeps its defaults.
                string bitmapResourceName = GetType().Name + ".bmp";
                base.m_bitmap = new Bitmap(GetType(), bitmapResourceName);
                m_cursor = new System.Windows.Forms.Cursor(GetType(), GetType().Name + ".cur");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message, "Invalid Bitmap");
            }
        }

        #region Overridden Class Methods

        /// <summary>
        /// Occurs when this command is created
        /// </summary>
        /// <param name="hook">Instance of the application</param>
        public override void OnCreate(object hook)
        {
            // Any exception while hooking leaves m_hookHelper null, the same as a hook with no
            // active view.
            try
            {
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;
                this.m_app = hook as IApplication;

                // Without an active view the hook is dropped, and Enabled then keeps the tool
                // disabled whatever the template level of the extension.
                if (m_hookHelper.ActiveView == null)
                {
                    m_hookHelper = null;
                }
            }
            catch
            {
                m_hookHelper = null;
            }

            // With no usable hook, the enabled flag follows the extension's template level: on
            // only at eInspect.
            if (m_hookHelper == null)
            {
                //check if template
                this.m_enabled = false;
                EgAppExt pExt = new EgAppExt();
                // A new EgAppExt instance is created only to read its ID, which finds the
                // extension already loaded in the application.
                EgAppExt pEgExt = m_app.FindExtensionByCLSID(pExt.ID) as EgAppExt;
                if (pEgExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                {
                    this.m_enabled = true;
                }
                else
                {
                    this.m_enabled = false;
                }
            }
            else
                this.m_enabled = true;
        }

        /// <summary>
        /// The tool is enabled only when the extension reports a built map (level 5) and the hook
        /// is the application with an active view.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                // Checked each time the framework asks: both the application and a hook with an
                // active view are needed, then the extension must be at eInspect.
                if (m_app == null || m_hookHelper == null)
                    return false;
                EgAppExt pExt = new EgAppExt();
                EgAppExt pEgExt = m_app.FindExtensionByCLSID(pExt.ID) as EgAppExt;
                if (pEgExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                {
                    return true;
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Occurs when this command is clicked
        /// </summary>
        public override void OnClick()
        {
            // Finds the extension by a fixed CLSID and keeps it for OnMouseUp.
            UID uid = new UIDClass();
            uid.Value = "{9858f26b-d299-4035-a3bf-6ffdcfbb8998}";
            m_AppExt = m_app.FindExtensionByCLSID(uid) as EgAppExt;
        }

        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        {
        }

        public override void OnMouseMove(int Button, int Shift, int X, int Y)
        {
        }

        /// <summary>
        /// Turns sIdentify into the form each report expects, then launches the report through
        /// EgLib. Platforms and prospects join their parts with '-' and plans and 2D shotpoints
        /// with nothing; other layers are passed as they are. Example: a platform "12#3" becomes
        /// "12-3", and a plan "P#7" becomes "P7".
        /// </summary>
        private void GenerateRpt(EgIdentifyPickItems egIdentify)
        {
            string idString = sIdentify;
            if (egIdentify.DispLayer == CommonTypes.E_EG_LAYER.ePLATFORMS)
            {
                idString = sIdentify.Replace('#', '-');
            }
            else if (egIdentify.DispLayer == CommonTypes.E_EG_LAYER.ePLANS)
            {
                idString = sIdentify.Replace("#", "");
            }
            else if (egIdentify.DispLayer == CommonTypes.E_EG_LAYER.ePROSPECT)
            {
                idString = sIdentify.Replace('#', '-');
            }
            else if (egIdentify.DispLayer == CommonTypes.E_EG_LAYER.eSHOTPOINTS2D)
            {
                idString = sIdentify.Replace("#", "");
            }

            //  HANDLE THE SPECIAL CASE OF THE BLOCK REPORTS
            //  ------------------------------------------
            if (egIdentify.DispLayer == CommonTypes.E_EG_LAYER.eLEASEBLOCKS)
            {
                // Lease blocks use their own call with area and block. An empty sIdentify launches
                // nothing, and a missing part becomes an empty string.
                if (!string.IsNullOrEmpty(sIdentify))
                {
                    string[] split = sIdentify.Split(new Char[] { '#' });

                    string area = "";
                    string block = "";
                    string ext = "";

                    if (split.Length > 0)
                    {
                        area = split[0];
                    }
                    if (split.Length > 1)
                    {
                        block = split[1];
                    }
                    if (split.Length > 2)
                    {
                        if (!string.IsNullOrEmpty(split[2]))
                        {
                            ext = split[2];
                        }
                    }

                    // Example: "A#123#B" gives area "A" and blk "123B"; "A#123" gives blk "123".
                    string blk = block + ext;
                    blk = blk.Trim();

                    // Launch the EG Block Lookup
                    cEgLib.SetAppPointer(m_app);
                    // The application pointer is set on EgLib before each report call.
                    cEgLib.Run_ListReport_ByAreaBlk(CommonTypes.E_EG_LAYER.eLEASEBLOCKS, area.ToCharArray(), blk.ToCharArray());
                }
            }
            else if (!string.IsNullOrEmpty(idString))
            {
                cEgLib.SetAppPointer(m_app);
                cEgLib.Run_ListReport_ByIDs(egIdentify.DispLayer, idString.ToCharArray(), ',');
            }
        }

        public override void OnMouseUp(int Button, int Shift, int X, int Y)
        {
            // Reacts only to the left button, and only when the extension is at eInspect.
            if (Button == 1)
            {
                EgAppExt pExt = new EgAppExt();
                EgAppExt pEgExt = m_app.FindExtensionByCLSID(pExt.ID) as EgAppExt;

                if (pEgExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                {
                    EgDispSettings egDispSettings = new EgDispSettings();
                    string workPath = EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true);
                    // Settings are loaded from a folder under the registry work path named after
                    // the current map.
                    string PathName = workPath + @"\MXD Files\" + @"\Shapefiles_" + m_AppExt.MapName;
                    egDispSettings.LoadLayerBaseSettings(PathName);

                    egIdentify = new EgIdentifyPickItems(m_hookHelper);
                    egIdentify.DispSettings = egDispSettings;
                    // Turning the template flag off makes identifyLayer pick id fields per layer
                    // from these settings.
                    egIdentify.TemplateFlag = false;
                    egIdentify.identifyFeatures(X, Y);
                    if (egIdentify.PickedItems.Count > 0)
                    {
                        sIdentify = "";

                        System.Drawing.Point clPoint = new System.Drawing.Point();
                        clPoint.X = X;
                        clPoint.Y = Y;

                        // A copy is sorted so egIdentify.PickedItems keeps its original order.
                        // Equal neighbours are then removed, and the index advances only when they
                        // differ. Example: ["B","A","B"] sorts to ["A","B","B"] and prunes to
                        // ["A","B"].
                        List<string> aList = new List<string>(egIdentify.PickedItems);
                        //  Sort (and prune) the pick list //
                        aList.Sort();
                        for (int i = 0; i < (aList.Count) - 1; )
                        {
                            if (aList[i] == aList[i + 1])
                            {
                                aList.RemoveAt(i);
                            }
                            else
                                i++;
                        }

                        // Two or more distinct keys go to the menu; a single distinct key is
                        // reported at once.
                        if (aList.Count > 1)
                        {
                            AddLRItemsContextMenu(egIdentify.DispLayer, aList, clPoint);
                        }
                        else
                        {
                            /* v2.0 extra well-specific requirement */
                            if (egIdentify.DispLayer == CommonTypes.E_EG_LAYER.eWELLS)
                            {
                                // Reading PickedItems[0] is equivalent to aList[0] here, because
                                // one distinct value left after pruning means every picked item is
                                // equal.
                                string[] split_string = egIdentify.PickedItems[0].Split(new Char[] { '#' });

                                // Initialize the Field(s)
                                string wellID = "";
                                string postUset = "";
                                
                                if (split_string.Length > 0)
                                {
                                    wellID = split_string[0];
                                }
                                if (split_string.Length > 1)
                                {
                                    postUset = split_string[1];
                                    // Example: key "W1#A@B" gives wellID "W1" and postUset "A#B".
                                    postUset = postUset.Replace("@", "#");
                                }

                                // Assign the wellID for the report
                                sIdentify = wellID;

                                // The post-use value is handed to EgLib before GenerateRpt runs,
                                // so it is in place when the report starts.
                                if (!string.IsNullOrEmpty(postUset))
                                {
                                    // PostUset for the given WellID
                                    cEgLib.SetWellItemPostUset(postUset);
                                }
                            }
                            else
                            {
                                sIdentify = egIdentify.PickedItems[0];
                            }

                            // Start the list report creator
                            GenerateRpt(egIdentify);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a context menu of the picked keys. For wells, each caption comes from EgLib and
        /// maps back to its key through dictWellIDDesc. Any other layer gets the caption "key
        /// (layer name)". A wells list that collapses to one caption is reported directly instead
        /// of being shown.
        /// </summary>
        private void AddLRItemsContextMenu(CommonTypes.E_EG_LAYER eLayer, List<string> strListItems, System.Drawing.Point pos)
        {
            ContextMenuStrip newMenu = new System.Windows.Forms.ContextMenuStrip();
            newMenu.CreateControl();

            //  Reset the dictionary
            dictWellIDDesc.Clear();

            string newitem = "";
            bool showMenuItems = false;

            //  Populate the menu items
            for (int i = 0; i < strListItems.Count; i++)
            {
                if (eLayer == CommonTypes.E_EG_LAYER.eWELLS)
                {
                    string[] split_string = strListItems[i].Split(new Char[] { '#' });

                    // Initialize the Field(s)
                    string wellID = "";
                    string postUset = "";

                    if (split_string.Length > 0)
                    {
                        wellID = split_string[0];
                    }
                    if (split_string.Length > 1)
                    {
                        postUset = split_string[1];
                        postUset = postUset.Replace("@", "#");
                    }

                    //  Get the name from the WORK/HOLE database
                    if (!dictWellIDDesc.ContainsValue(strListItems[i]))
                    {
                        // The caption is built from the well id and post-use value, after '@' has
                        // been turned into '#'.
                        newitem = cEgLib.GetWellRptString(wellID.ToCharArray(), postUset.ToCharArray());
                    }
                        
                    //  Verify that the dictionary does not already contain this item
                    if (!dictWellIDDesc.ContainsKey(newitem))
                    {
                        //  Add the "Well ID" to the Dictionary which contains its own stored value
                        dictWellIDDesc.Add(newitem, strListItems[i]);

                        ToolStripMenuItem newCmd = new System.Windows.Forms.ToolStripMenuItem(newitem);
                        newMenu.Items.Add(newCmd);
                        newCmd.Click += new System.EventHandler(LRToolStripMenuItem_Click);
                    }
                }
                else
                {
                    /* ---- Generic Handler to Parse String & Assign ---- */
                    dictWellIDDesc.Clear();
                    newitem = strListItems[i] + " (" + CEgSettings.GetLayerStringFromID(eLayer) + ")";

                    ToolStripMenuItem newCmd = new System.Windows.Forms.ToolStripMenuItem(newitem);
                    newMenu.Items.Add(newCmd);
                    newCmd.Click += new System.EventHandler(LRToolStripMenuItem_Click);
                    /* -------------------------------------------------- */
                }
            }

            /* ---- Show the menu only if more more than one item remains ---- */
            if (eLayer == CommonTypes.E_EG_LAYER.eWELLS)
            {
                if (dictWellIDDesc.Count > 1)
                {
                    showMenuItems = true;
                }
                else
                    showMenuItems = false;
            }
            else
            {
                //  Generic
                showMenuItems = true;
            }

            // Show the menu or proceed by launching the report
            if (showMenuItems)
            {
                // Show does not wait for a choice; the report is started later by
                // LRToolStripMenuItem_Click. The menu opens at EgLib's current mouse position.
                newMenu.Show(cEgLib.GetCurMousePosition());
                newMenu.Focus();
                newMenu.Enabled = true;
                newMenu.BringToFront();
                newMenu.Capture = true;
                return;
            }
            else
            {
                String WellIDString = "";
                // With one distinct caption, newitem still holds the caption from the last loop
                // pass, which is that single dictionary key.
                if (dictWellIDDesc.TryGetValue(newitem, out WellIDString))
                {
                    string[] split_string = WellIDString.Split(new Char[] { '#' });

                    // Initialize the Field(s)
                    string wellID = "";
                    string postUset = "";

                    if (split_string.Length > 0)
                    {
                        wellID = split_string[0];
                    }
                    if (split_string.Length > 1)
                    {
                        postUset = split_string[1];
                        postUset = postUset.Replace("@", "#");
                    }

                    // Assign the wellID for the report
                    sIdentify = wellID;

                    if (!string.IsNullOrEmpty(postUset))
                    {
                        // PostUset for the given WellID
                        cEgLib.SetWellItemPostUset(postUset);
                    }

                    // Start the list report creator
                    GenerateRpt(egIdentify);
                }
            }
            /* -------------------------------------------------------------- */
        }

        /// <summary>
        /// Recovers the identifier from the clicked item's text. ToolStripItem.ToString returns the
        /// item's Text. Well captions are looked up in dictWellIDDesc; other captions are cut
        /// before their " (layer)" suffix.
        /// </summary>
        private void LRToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool keyExists = false;

            String WellIDString = "";

            // Well(s): Locate the Well ID to pass to the LR-Tool

            string wellID = "";
            string postUset = "";

            if (dictWellIDDesc.Count > 0)
            {
                // keyExists records whether the caption was found in dictWellIDDesc; only then is
                // the report started.
                keyExists = dictWellIDDesc.TryGetValue(sender.ToString(), out WellIDString);
                string[] split_string = WellIDString.Split(new Char[] { '#' });

                if (split_string.Length > 0)
                {
                    wellID = split_string[0];
                }
                if (split_string.Length > 1)
                {
                    postUset = split_string[1];
                    postUset = postUset.Replace("@", "#");
                }

                if(!string.IsNullOrEmpty(postUset))
                {
                    // PostUset for the given WellID
                    cEgLib.SetWellItemPostUset(postUset);
                }
                sIdentify = wellID;
            }
            else
            {
                keyExists = true;  // Set to bypass error

                //  NOW HANDLE GENERIC COMPARES ON OTHERS OTHER THAN WELLS!!!
                int markerIndex = sender.ToString().IndexOf(" (");
                // Cuts at the first " (" in the caption. Example: "12#3 (X)" becomes "12#3", which
                // GenerateRpt then formats for its layer.
                sIdentify = sender.ToString().Substring(0, markerIndex);
            }

            

            if (keyExists)
            {
                // Uses the DispLayer of the identify made on the last mouse release.
                GenerateRpt(egIdentify);
            }
            else
            {
                System.Windows.Forms.MessageBox.Show("Error lanching list report!");
            }
        }
        #endregion
    }
}
