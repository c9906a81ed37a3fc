/*
 * A command that opens the USA onshore template map document from the home folder recorded in the
 * registry. If the focus map is named "EG_USA", it replaces that map's layers with a layer file.
 * It then records the template level and type on the application extension and through EgLib.
 * OnCreate enables the command only when the hook is an application with an active view. OnClick
 * loads the template, then starts a two-second timer whose first tick stops it and makes the
 * pick-one tool current.
 */
using System;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem ;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Geometry;

using SysaRix;
using EgWrapper;
using EgSettings;
using EgExtensionCommon;
using CybeVex;

namespace EgMapTemplate
{
    /// <summary>
    /// Summary description for EgUSAtemplate.
    /// </summary>
    [Guid("15abd7c3-d454-4ba3-a083-4f6c684e22e4")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EgMapTemplate.EgUSAtemplate")]
    public sealed class EgUSAtemplate : ESRI.ArcGIS.ADF.BaseClasses.BaseCommand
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
            // The doubled braces in the format string emit literal braces, so the key ends in the
            // class GUID wrapped in braces.
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            // The same key is registered under both the ArcMap command category and the controls
            // command category.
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
        /// m_app and m_hookHelper are set in OnCreate and read by LoadTemplate and SetCurrentTool;
        /// m_Clock is one timer per instance, reused by every click.
        /// </summary>
        private IApplication    m_app;
        private IHookHelper     m_hookHelper;     
        private System.Windows.Forms.Timer m_Clock = new System.Windows.Forms.Timer();
		
        public EgUSAtemplate()
        {
            base.m_category = "Rensanor GIS"; //localizable text 
            base.m_caption = "USA";  //localizable text 
            base.m_message = "USA Template";  //localizable text 
            base.m_toolTip = "USA";  //localizable text 
            base.m_name = "EG_USA_TEMPLATE";   //unique id, non-localizable (e.g. "MyCategory_ArcMapCommand")
            
            try
            {
                // The resource name comes from the class name, giving "EgUSAtemplate.bmp"; if no
                // such resource is embedded, the exception is traced and the button has no image.
                string bitmapResourceName = base.GetType().Name +".bmp";
                base.m_bitmap = new System.Drawing.Bitmap(base.GetType(), bitmapResourceName);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message, "Invalid Bitmap");
            }
        }

        public override void OnCreate(object hook)
        {
            if (hook == null) { return; }

            try
            {
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;
                m_app = hook as IApplication;
                // Both an active view and an IApplication hook are required; if either is missing
                // the helper is dropped, and the command is disabled below.
                if (m_hookHelper.ActiveView == null || m_app == null) { m_hookHelper = null; }
            }
            catch {m_hookHelper = null; }

            if (m_hookHelper == null) { base.m_enabled = false; }
            else { base.m_enabled = true; }
        }
		
        public override void OnClick()
        {
            // The template is loaded before the timer starts, so the tool change always follows
            // the document change.
            LoadTemplate();
            // The handler of an earlier click is taken off first, so repeated clicks make
            // SetCurrentTool run once per tick.
            m_Clock.Tick -= new EventHandler(SetCurrentTool);
            m_Clock.Tick += new EventHandler(SetCurrentTool);
            // The interval is in milliseconds, so the tool is set about two seconds after the
            // click.
            m_Clock.Interval = 2000;
            m_Clock.Start();
        }

        private void LoadTemplate()
        {
            // The template document and layer file are both found under the registry home path, in
            // its Template\USAonShore folder.
            string homePath = EgUtRegistry.S_GetRegistry(EgUtRegistry.HomePath, EgUtRegistry.HomeKey, false);
            string mxdPath = homePath + @"\Template\USAonShore\EG_USA.mxd";

            IApplication pApp = m_hookHelper.Hook as IApplication;
            pApp.OpenDocument(mxdPath);

            // Only a focus map named "EG_USA" gets its layers replaced; any other map keeps the
            // layers the document opened with.
            if (m_hookHelper.FocusMap.Name == "EG_USA") //USA Template is Selected
            {
                m_hookHelper.FocusMap.ClearLayers(); //Clear the Layers in the Template
                ILayerFile pLayerFile = new LayerFileClass();
                pLayerFile.Open(homePath + @"\Template\USAonShore\USA.lyr");
                m_hookHelper.FocusMap.AddLayer(pLayerFile.Layer);
                pLayerFile.Close();
            }

            // This new EgAppExt serves only to supply the ID; the state changed below belongs to
            // the instance registered with the application.
            EgAppExt appExt = new EgAppExt();
            EgAppExt eExt = m_app.FindExtensionByCLSID(appExt.ID) as EgAppExt;
            EgLib      pEgLib = new EgLib();

            // Template settings are reloaded only when coming from the external level; at any
            // other level the current settings stay.
            if (eExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eExternal)
                pEgLib.LoadTemplateSettings();

            // Level and type are written both to the extension and, as ints, to EgLib, so the two
            // stay in step.
            eExt.TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eTemplate;
            pEgLib.SetTemplateLevel((int)EgAppExt.E_TEMPLATE_LEVEL.eTemplate);

            eExt.TempType = EgAppExt.E_Template_Type.eUSAONSHORE;
            pEgLib.SetTemplateType((int)EgAppExt.E_Template_Type.eUSAONSHORE);

            pEgLib.SetAppPointer(pApp);
        }

        private void SetCurrentTool(object source, EventArgs myEventArgs)
        {
            // Stopping first makes each start of the timer fire once; the next click starts it
            // again.
            m_Clock.Stop();
            IApplication pApp = m_hookHelper.Hook as IApplication;
            pApp.CurrentTool = null;

            ICommandItem pCmd;
            UID uid = new UIDClass();
            // The pick-one tool's UID is looked up among the document's command bars and that item
            // becomes the current tool.
            uid.Value = PickOneButton.GetUID();
            pCmd = pApp.Document.CommandBars.Find(uid, false, false);
            pApp.CurrentTool = pCmd;
        }
    }
}
