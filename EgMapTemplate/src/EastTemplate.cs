using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using EgExtensionCommon;
using EgWrapper;
using SysaRix;

namespace EgMapTemplate
{
    /// <summary>
    /// Summary description for EastTemplate.
    /// </summary>
    [Guid("0878505c-d29b-4430-9a6b-63cc1f7b3b8a")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EgMapTemplate.EastTemplate")]
    public sealed class EastTemplate : BaseCommand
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

        private IHookHelper m_hookHelper = null;
        private IApplication m_app;
        private Timer m_Clock = new Timer();

        public EastTemplate()
        {
            base.m_category = "Rensanor GIS"; //localizable text 
            base.m_caption = "EAST_GULF";  //localizable text 
            base.m_message = "East Gulf of Mexico Template";  //localizable text
            base.m_toolTip = "East Gulf of Mexico Template";  //localizable text
            base.m_name = "EAST_GULF_TEMPLATE";   //unique id, non-localizable (e.g. "MyCategory_ArcMapCommand")
            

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
        /// <summary>
        /// Occurs when this command is created
        /// </summary>
        /// <param name="hook">Instance of the application</param>
        public override void OnCreate(object hook)
        {
            if (hook == null)
                return;

            try
            {
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;
                m_app = hook as IApplication;


                // The command is enabled only when the hook is the application and exposes an
                // active view. Any failure while hooking leaves it disabled.
                if (m_hookHelper.ActiveView == null || m_app == null)
                {
                    m_hookHelper = null;
                }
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


        /// <summary>
        /// Occurs when this command is clicked
        /// </summary>
        public override void OnClick()
        {
            
            LoadTemplate();

            // The handler of an earlier click is taken off first, so one tick calls SetCurrentTool
            // once.
            m_Clock.Tick -= new EventHandler(SetCurrentTool);
            m_Clock.Tick += new EventHandler(SetCurrentTool);

            // Set the Interval property of the Timer object (myTimer)
            // to two seconds (2000 milliseconds).
            m_Clock.Interval = 2000;
            // Start the timer.
            m_Clock.Start();
        }

        private void LoadTemplate()
        {
            string strHome = SysaRix.EgUtRegistry.S_GetRegistry(SysaRix.EgUtRegistry.HomePath, SysaRix.EgUtRegistry.HomeKey, false);

            // The path is built by plain concatenation, so the home value read from the registry
            // must not end in a backslash or the path gets a doubled separator.
            string mxdpath = strHome + @"\Template\GulfMexico\eastgom.mxd";
            this.m_app.OpenDocument(mxdpath);
                   

            // The template layers are replaced only when the opened document's focus map is named
            // "eastgom". If the open fails or another map has focus, the layers are left as they
            // are.
            if (this.m_hookHelper.FocusMap.Name == "eastgom")
            {
                // The map is cleared first so the template layer is the only layer and a reopen
                // does not stack copies.
                this.m_hookHelper.FocusMap.ClearLayers();

                ILayerFile pLayerFile = new LayerFileClass();
                pLayerFile.Open(strHome + @"\Template\GulfMexico\EAST_GOM_TEMPLATE.lyr");

                this.m_hookHelper.FocusMap.AddLayer(pLayerFile.Layer);
                // The layer file is closed only after its layer has been added to the map.
                pLayerFile.Close();
            }

            // Update Ext
            EgAppExt AppExt = new EgAppExt();
            // The extension is looked up through a new instance's ID, and the result is not
            // checked for null. If the extension is not loaded, the next line throws.
            EgAppExt pAppExt = m_app.FindExtensionByCLSID(AppExt.ID) as EgAppExt;

            EgWrapper.EgLib cEgLib = new EgLib();
            // Stored template settings are reloaded only when the extension is leaving the external
            // level. The check must run before TempLevel is overwritten below.
            if (pAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eExternal)
                cEgLib.LoadTemplateSettings();

            pAppExt.TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eTemplate;
            // The extension and the library keep separate copies of the level and type. Each
            // assignment is pushed to the library straight after, so the two stay in step.
            cEgLib.SetTemplateLevel((int)pAppExt.TempLevel);

            // Set the Template Type to Gulf of Mexico
            pAppExt.TempType = EgAppExt.E_Template_Type.eGULFMEXICO;
            cEgLib.SetTemplateType((int)pAppExt.TempType);
            
        }

        /// <summary>
        /// This runs once per timer start. It stops the clock first so the tool switch is not
        /// repeated every interval.
        /// </summary>
        private void SetCurrentTool(object source, System.EventArgs myEventArgs)
        {
            m_Clock.Stop();

            // The current tool is cleared before the pick button is set.
            this.m_app.CurrentTool = null;

            ICommandItem command;
            UID commandUID = new UIDClass();
            commandUID.Value = "EgMapTemplate.PickOneButton";
            // Find returns null if the pick button is not on any command bar, and the current tool
            // then stays cleared.
            command = m_app.Document.CommandBars.Find(commandUID, false, false);

            this.m_app.CurrentTool = command;
        }
        #endregion
    }
}
