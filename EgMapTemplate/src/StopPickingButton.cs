using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;
using EgExtensionCommon;
using SysaRix;
using CybeVex;
using EgWrapper;

namespace EgMapTemplate
{
    /// <summary>
    /// Summary description for StopPickingButton.
    /// </summary>
    [Guid("719ed165-a399-4cb2-a8f0-44a4994a95ad")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EgMapTemplate.StopPickingButton")]
    public sealed class StopPickingButton : BaseCommand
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

        private EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL m_eTempLevel = EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eTemplate;
        private IHookHelper m_hookHelper = null;
        private IApplication m_app;
	EgApplicationExtension m_AppExt;
        EgWrapper.EgLib cEgLib = new EgLib();

        private EgExtensionCommon.EgAppExt AppExt;
        EgExtensionCommon.EgAppExt Ext = new EgAppExt();
	
        public StopPickingButton()
        {
            base.m_category = "Rensanor GIS"; //localizable text 
            base.m_caption = "STOP_PICKING";  //localizable text
            base.m_message = "Stop Picking Multiple";  //localizable text
            base.m_toolTip = "Stop Picking";  //localizable text
            base.m_name = "PICKMODE_STOP_PICK";   //unique id, non-localizable (e.g. "MyCategory_ArcMapCommand")

            try
            {
                string bitmapResourceName = GetType().Name + ".bmp";
                base.m_bitmap = new Bitmap(GetType(), bitmapResourceName);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message, "Invalid Bitmap");
            }
        }

        #region Overridden Class Methods

        public override void OnCreate(object hook)
        {
            if (hook == null)
                return;

            try
            {
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;
                m_app = hook as IApplication;

                if (m_hookHelper.ActiveView == null)
                {
                    m_hookHelper = null;
                }
                AppExt = m_app.FindExtensionByCLSID(Ext.ID) as EgAppExt;
                
            }
            catch
            {
                m_hookHelper = null;
            }

            if (m_hookHelper == null)
                base.m_enabled = false;
            else
                base.m_enabled = true;
        }

        public override void OnClick()
        {
            EgAppExt AppExtId = new EgAppExt();
            EgAppExt pAppExt = m_app.FindExtensionByCLSID(AppExtId.ID) as EgAppExt;

            UID ExtensionUID = new UIDClass();
            ExtensionUID.Value = "{bbb695b5-3393-472d-bc5d-7cfa78da695e}";
            this.m_AppExt = m_app.FindExtensionByCLSID(ExtensionUID) as EgApplicationExtension;

            // Clicks do anything only in multiple-pick mode. The template level then picks the
            // step: in the state step the picked areas are loaded, and in the area step the map
            // document is built.
            if (m_AppExt.PickMode == EgApplicationExtension.E_PICK_MODE.ePickMultiple)
            {
                // Template Level = Select Template State; with nothing picked the template stays
                if (pAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eTemplate && m_AppExt.PickedItems.Count > 0)
                {
                    // Get Scale for check
                    double Scale = m_hookHelper.FocusMap.ReferenceScale;
                    
                    //Clear Layer
                    m_hookHelper.FocusMap.ClearLayers();

                    // Enum Active Layers
                    for(int i=0;i<m_AppExt.PickedItems.Count;i++)
                    {
                        // Each picked entry in the state step names a layer file under
                        // Template\GulfMexico, and the .lyr extension is appended.
                        string strItemName = m_AppExt.PickedItems[i];

                        // Call layerfile
                        ILayerFile pLayerFile = new LayerFileClass();

                        string strHome = EgUtRegistry.S_GetRegistry(EgUtRegistry.HomePath, EgUtRegistry.HomeKey, false);
                        string strFileName = strHome + @"\Template\GulfMexico\" + strItemName + ".lyr";

                        pLayerFile.Open(strFileName);

                        this.m_hookHelper.FocusMap.AddLayer(pLayerFile.Layer);
                        pLayerFile.Close();
                    }

                    //Refresh Map
                    Scale = m_hookHelper.FocusMap.ReferenceScale;
                    // The reference scale is reset to 0 so symbols are not scaled to the old
                    // reference while the new layers are shown.
                    this.m_hookHelper.FocusMap.ReferenceScale = 0;

                    // Set Extent
                    ESRI.ArcGIS.Geometry.IEnvelope pEnvelope = new ESRI.ArcGIS.Geometry.EnvelopeClass();
                    // The envelope starts from layer 0 and is grown to the union of all layer
                    // extents.
                    pEnvelope = this.m_hookHelper.FocusMap.get_Layer(0).AreaOfInterest.Envelope;

                    for (int i = 0; i <= this.m_hookHelper.FocusMap.LayerCount - 1; i++)
                    {
                        ILayer pLayer = this.m_hookHelper.FocusMap.get_Layer(i);

                        if (pEnvelope.XMax < pLayer.AreaOfInterest.Envelope.XMax)
                            pEnvelope.XMax = pLayer.AreaOfInterest.Envelope.XMax;
                        if (pEnvelope.YMax < pLayer.AreaOfInterest.Envelope.YMax)
                            pEnvelope.YMax = pLayer.AreaOfInterest.Envelope.YMax;

                        if (pEnvelope.XMin > pLayer.AreaOfInterest.Envelope.XMin)
                            pEnvelope.XMin = pLayer.AreaOfInterest.Envelope.XMin;
                        if (pEnvelope.YMin > pLayer.AreaOfInterest.Envelope.YMin)
                            pEnvelope.YMin = pLayer.AreaOfInterest.Envelope.YMin;
                    }
                    // Setting the full extent to the union lets the whole set of picked areas be
                    // zoomed to.
                    this.m_hookHelper.ActiveView.FullExtent = pEnvelope;
                    
                    // Clear PickList
                    m_AppExt.PickedItems.Clear();

                    // Update Ext
                    pAppExt.TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eConcession;
                    // Both the extension and this field move to the area step, so the next click
                    // builds the map document.
                    m_eTempLevel = EgAppExt.E_TEMPLATE_LEVEL.eConcession;
                }
                // Template Level = Select Template Area
                else if (pAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eConcession)
                {
                    // Build MXD
                    // Make Picked Item List to EGLib type

                    string strItemList = "";
                    string strSplit = ",";
                    
                    // Check enough the number of Items
                    if (m_AppExt.PickedItems.Count > 0)
                    {
                        // Change Splited #, => EG Lib Type
                        for (int i = 0; i < m_AppExt.PickedItems.Count; i++)
                        {
                            string strPickedItem = m_AppExt.PickedItems[i];

                            //split item of picked item with #
                            char[] delimiter = new char[] { '#' };
                            // Entries are expected as AREA#BLOCK#EXT. Missing parts stay empty and
                            // tokens after the third are ignored.
                            string[] strTokens = strPickedItem.Split(delimiter);
                            int j = 0;
                            string strAreaCode = "";
                            string strBlockNum = "";
                            string strExtension = "";
                            // Compose ItemList
                            foreach (string strToken in strTokens)
                            {
                                j++;

                                if (j == 1) { strAreaCode = strToken; }
                                if (j == 2) { strBlockNum = strToken; }
                                if (j == 3) { strExtension = strToken; }
                            }

                            // The second and third tokens are joined with no separator, so "A#B#C"
                            // becomes "A#BC". Entries are separated by commas, with no trailing
                            // comma.
                            strItemList = strItemList +
                                    strAreaCode +
                                    "#" +
                                    strBlockNum +
                                    strExtension;

                            if (i < m_AppExt.PickedItems.Count - 1)
                            {
                                strItemList += strSplit;
                            }
                        }

                        char[] chrItemList = strItemList.ToCharArray();
                        cEgLib.SetAppPointer(m_app);

                        bool bPublishMap = false;
                        EgSettings.CEgSettings settings = null;
                        settings = AppExt.SettingsManager.GetLayerSettings(CommonTypes.E_EG_LAYER.eTEMPLATE);
                        if (settings != null)
                          settings.GetBoolean("PUBLISHMAP", ref bPublishMap);
                        // The library gets the list and the comma delimiter. The publish flag
                        // stays false when no template-layer settings exist.
                        if (cEgLib.Inspect_Multiple(chrItemList, strSplit.ToCharArray()[0], bPublishMap) == true)
                        {
                            IApplication pApp = m_hookHelper.Hook as IApplication;

                            // Create New MxdFile
                            EgMxdConverter pEgMxdConverter = new EgMxdConverter();
                            pEgMxdConverter.APP = pApp;
                        
                            string strFileName = "";
                            // CreateMXDFile fills strFileName through the ref argument. The
                            // document is opened only when the call reports success.
                            if (pEgMxdConverter.CreateMXDFile(ref strFileName) == true)
                            {

                                pApp.OpenDocument(strFileName);

                                // The reference scale is set after the open, on this thread, which
                                // owns the hook's focus map.
                                SetReferenceScale();

                                UID BuilderUID = new UIDClass();
                                BuilderUID.Value = "{bdd92572-5641-470a-b7ce-89e9843642c2}";
                                CybeVexAppExt pBuilderExt = m_app.FindExtensionByCLSID(BuilderUID) as CybeVexAppExt;
                                // The builder extension is given the converter and is used without
                                // a null check.
                                pBuilderExt.MxdConverter = pEgMxdConverter;

                                if (pAppExt.SettingsManager.MapBounds.FeetMap == true)
                                {
                                    m_hookHelper.ActiveView.FocusMap.MapScale =
                                    pAppExt.SettingsManager.MapBounds.Scale * 12;
                                    m_hookHelper.ActiveView.FocusMap.DistanceUnits = ESRI.ArcGIS.esriSystem.esriUnits.esriFeet;
                                    m_hookHelper.ActiveView.FocusMap.MapUnits = ESRI.ArcGIS.esriSystem.esriUnits.esriFeet;
                                }
                                else
                                {
                                    // The map scale is a ratio, the same whatever the units.
                                    m_hookHelper.ActiveView.FocusMap.MapScale =
                                    pAppExt.SettingsManager.MapBounds.Scale * 12;
                                    m_hookHelper.ActiveView.FocusMap.DistanceUnits = ESRI.ArcGIS.esriSystem.esriUnits.esriMeters;
                                    m_hookHelper.ActiveView.FocusMap.MapUnits = ESRI.ArcGIS.esriSystem.esriUnits.esriMeters;
                                }

                                // Update Ext
                                pAppExt.TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eInspect;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// This runs on the thread that built the map. It looks up the extension by a fixed CLSID
        /// and uses the result without a null check.
        /// </summary>
        private void SetReferenceScale()
        {
            // Notify to Page layout that Map is changed.
            UID ExtensionUID = new UIDClass();
            ExtensionUID.Value = "{9858f26b-d299-4035-a3bf-6ffdcfbb8998}";
            EgAppExt eAppExt = m_app.FindExtensionByCLSID(ExtensionUID) as EgAppExt;

            // The reference scale is set to the configured scale times 12 whatever the units, as
            // the map scale is. For example, 100 gives 1200.
            m_hookHelper.FocusMap.ReferenceScale = 
                eAppExt.SettingsManager.MapBounds.Scale * 12;
            IActiveView pActiveView = m_hookHelper.FocusMap as IActiveView;
            pActiveView.Refresh();
        }

        #endregion
    }
}
