using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Carto;
using EgExtensionCommon;
using EgWrapper;
using SysaRix;

namespace EgMapTemplate
{
    /// <summary>
    /// Summary description for GulfMexicoTemplate.
    /// </summary>
    [Guid("69fdb62b-f2a8-4231-9827-79d9d85f3255")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EgMapTemplate.GulfMexicoTemplate")]
    public sealed class GulfMexicoTemplate : BaseCommand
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

        public GulfMexicoTemplate()
        {
            base.m_category = "Rensanor GIS"; //localizable text 
            base.m_caption = "GULF_MEXICO";  //localizable text 
            base.m_message = "Gulf of Mexico Template";  //localizable text
            base.m_toolTip = "Gulf of Mexico Template";  //localizable text
            base.m_name = "GULF_MEXICO_TEMPLATE";   //unique id, non-localizable (e.g. "MyCategory_ArcMapCommand")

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

                // The command is enabled only for an application hook with an active view. An
                // exception while hooking also disables it.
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

            // The handler of an earlier click is taken off first, so repeated clicks still run
            // SetCurrentTool once on the next tick.
            m_Clock.Tick -= new EventHandler(SetCurrentTool);
            m_Clock.Tick += new EventHandler(SetCurrentTool);

            // Switch to the pick tool after two seconds (2000 milliseconds).
            m_Clock.Interval = 2000;
            m_Clock.Start();
        }

        private void LoadTemplate()
        {
            string strHome = SysaRix.EgUtRegistry.S_GetRegistry(SysaRix.EgUtRegistry.HomePath, SysaRix.EgUtRegistry.HomeKey, false);

            // The file name and the map name checked below must agree. The layers are swapped only
            // when the focus map is named "index_gom".
            string mxdpath = strHome + @"\Template\GulfMexico\index_gom.mxd";
            this.m_app.OpenDocument(mxdpath);

            if (this.m_hookHelper.FocusMap.Name == "index_gom")
            {
                // The existing layers are cleared so the single template layer replaces them
                // instead of stacking up on a repeated click.
                this.m_hookHelper.FocusMap.ClearLayers();

                ILayerFile pLayerFile = new LayerFileClass();
                pLayerFile.Open(strHome + @"\Template\GulfMexico\GOM_TEMPLATE.lyr");

                this.m_hookHelper.FocusMap.AddLayer(pLayerFile.Layer);
                pLayerFile.Close();
            }

            // Update Ext
            EgAppExt AppExt = new EgAppExt();
            // The extension is found through a new instance's ID and used without a null check, so
            // it must be loaded for this command to work.
            EgAppExt pAppExt = m_app.FindExtensionByCLSID(AppExt.ID) as EgAppExt;

            EgWrapper.EgLib cEgLib = new EgLib();
            // Saved template settings are reloaded only when leaving the external level. This has to
            // be tested before TempLevel is set to the template state.
            if (pAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eExternal)
                cEgLib.LoadTemplateSettings();

            pAppExt.TempLevel = EgAppExt.E_TEMPLATE_LEVEL.eTemplate;
            // Each change to TempLevel and TempType is mirrored into the library at once, so both
            // sides hold the same state.
            cEgLib.SetTemplateLevel((int)pAppExt.TempLevel);

            // Set the Template Type to Gulf of Mexico
            pAppExt.TempType = EgAppExt.E_Template_Type.eGULFMEXICO;
            cEgLib.SetTemplateType((int)pAppExt.TempType);
        }

        private void SetCurrentTool(object source, System.EventArgs myEventArgs)
        {
            // The timer is stopped first, so the switch to the pick tool happens once per click
            // and does not repeat.
            m_Clock.Stop();

            this.m_app.CurrentTool = null;

            ICommandItem command;
            UID commandUID = new UIDClass();
            commandUID.Value = "EgMapTemplate.PickOneButton";
            // Find returns null when the pick button is not placed on any bar, and the current
            // tool is then left empty.
            command = m_app.Document.CommandBars.Find(commandUID, false, false);

            this.m_app.CurrentTool = command;
        }
        #endregion
    }
}
