using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using EgExtensionCommon;
using ESRI.ArcGIS.Geodatabase;

using System.Diagnostics;

using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.esriSystem;



namespace EgMapTemplate
{
    [Guid("f15658c9-34da-46db-b95a-502e5a321c19")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EgMapTemplate.EgPrintCGM")]
    public sealed class EgPrintCGM : BaseCommand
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
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            // This command is registered only in the ArcMap command category, not in the Controls
            // category.
            MxCommands.Register(regKey);
        }
        /// <summary>
        /// Required method for ArcGIS Component Category unregistration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKey);
        }

        #endregion
        #endregion

        IApplication m_application;
        public EgPrintCGM()
        {
            base.m_category = "Rensanor GIS"; //localizable text 
            base.m_caption = "PRINT CGM";  //localizable text
            base.m_message = "Print CGM";  //localizable text
            base.m_toolTip = "Print CGM";  //localizable text
            base.m_name = "EgMapTemplate_PrintCGM";   //unique id, non-localizable (e.g. "MyCategory_ArcMapCommand")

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

            m_application = hook as IApplication;
            // Only ArcMap application hooks can enable this command. Any other host leaves it
            // disabled.
            if (hook is IMxApplication)
            {
                m_enabled = true;
                
                EgAppExt EgExt = new EgAppExt();
                // The extension result is used without a null check, so the extension must already
                // be loaded when the command is created.
                EgAppExt pAppExt = m_application.FindExtensionByCLSID(EgExt.ID) as EgAppExt;
                // Enablement is decided once, when the command is created, from the template level
                // at that moment. A later change to the level does not change it here.
                if (pAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                {
                    // Set Command enable only during Template view Mode
                    m_enabled = true;
                    return;
                }
                // Every level other than eInspect disables the command.
                m_enabled = false;
            }
            else
                m_enabled = false;
        }

        /// <summary>
        /// Occurs when this command is clicked
        /// </summary>
        public override void OnClick()
        {
        }
        #endregion
    }
}
