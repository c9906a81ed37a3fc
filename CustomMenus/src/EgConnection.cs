/*
 * Provides an ArcMap command that, when clicked, asks EgLib to connect to the database by calling
 * ConnectDB(false). COM registration files the class under its CLSID key in the ArcMap commands
 * category, so ArcMap can list it. OnCreate keeps the hook as an IApplication. The Enabled
 * property then looks up the loaded EgAppExt extension on every read, and turns the command off at
 * the eInspect and eParent template levels.
 */
using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.SystemUI;
using EgWrapper;
using EgExtensionCommon;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;

namespace CustomMenus
{
    /// <summary>
    /// Summary description for EgConnection.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.EgConnection")]
    [Guid("6f8f48fe-bfbc-4b2a-b1e7-25eced548743")]
    public sealed class EgConnection : BaseCommand
    {
        #region COM Registration Function(s)
        /// <summary>
        /// Runs when the assembly is registered for COM, and hands the type to the category helper
        /// so ArcMap can list the command.
        /// </summary>
        [ComRegisterFunction()]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        static void UnregisterFunction(Type registerType)
        {
            ArcGISCategoryUnregistration(registerType);
        }

        /// <summary>
        /// Builds the key from the class GUID. The doubled braces in the format produce literal
        /// braces, so this type gives
        /// HKEY_CLASSES_ROOT\CLSID\{6f8f48fe-bfbc-4b2a-b1e7-25eced548743}, which
        /// MxCommands.Register files under the ArcMap commands category.
        /// </summary>
        static void ArcGISCategoryRegistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKey);
          
        }

        /// <summary>
        /// Undoes the registration above with the same key string, so both helpers must format the
        /// GUID the same way.
        /// </summary>
        static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKey);
           
        }
        #endregion

        /// <summary>
        /// Set only in OnCreate; Enabled reads it to find the extension.
        /// </summary>
        private IApplication m_application;
        public EgConnection()
        {
            base.m_category = ""; //localizable text 
            base.m_caption = "Connection to Oracle Database";  //localizable text 
            base.m_message = "";  //localizable text
            base.m_toolTip = "";  //localizable text
            base.m_name = "CustomMenus_EgConnection";   //unique id, non-localizable (e.g. "MyCategory_MyCommand")
        }
        /// <summary>
        /// Runs once when the framework creates the command. A null hook leaves m_application null
        /// and m_enabled at its base default.
        /// </summary>
        public override void OnCreate(object hook)
        {
            if (hook == null)
                return;

            // Null if the hook is not an IApplication; Enabled then keeps the command off.
            m_application = hook as IApplication;

            //Disable if it is not ArcMap
            if (hook is IMxApplication)
            {
                // The Enabled override below does not read m_enabled; it recomputes its answer
                // from the extension each time.
                m_enabled = true;
            }
            else
                m_enabled = false;
        }

        /// <summary>
        /// Recomputed on each read, so a change of template level in the extension turns the
        /// command on or off without a new OnCreate.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (m_application == null)
                    return false;
                // A throwaway EgAppExt supplies its ID as the CLSID to look up. The variable is
                // then replaced by the instance loaded in the application.
                EgAppExt extApp = new EgAppExt();
                // Null when the extension is absent, and the command is then off.
                extApp = m_application.FindExtensionByCLSID(extApp.ID) as EgAppExt;
                if (extApp == null)
                    return false;
                // Example: at eInspect or eParent the command is off; at any other level, with the
                // extension loaded, it is on.
                if (extApp.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect ||
                    extApp.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eParent)
                {
                    return false;
                }
                return true;
            }
        }

        public override void OnClick()
        {
            EgLib lib = new EgLib();
            // The connection work is done in EgLib; the argument false is passed through
            // unchanged.
            lib.ConnectDB(false);
        }
    }
}
