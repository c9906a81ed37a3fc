/*
 * Provides an ArcMap tool that collects several picked areas or blocks into the shared pick
 * extension. Clicking the tool looks up that extension by its CLSID, sets its pick mode to
 * multiple and clears its picked list. Each mouse release then runs an identify at the cursor
 * position through EgIdentifyPickItems. The fields it asks for depend on the template level held
 * in the common EgAppExt extension. Matches from every release are appended to the same list, so
 * the list grows until the tool is clicked again.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Windows.Forms;

using System.Runtime.InteropServices;
using System.Configuration.Install; // added for installer attribute
using System.ComponentModel; // added for installer attribute  

using ESRI.ArcGIS;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase; 
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.esriSystem;
using EgExtensionCommon;
using EgSettings;
using EgMapTemplate;
using SysaRix;

namespace EgMapTemplate
{
    /// <summary>
    /// Summary description for PickMultipleButton.
    /// </summary>
    [Guid("cb93bfc6-4eca-4eae-b274-befcdbca68d0")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EgMapTemplate.PickMultipleButton")]
    public sealed class PickMultipleButton : BaseTool
    {
        #region class private members
        /// <summary>
        /// Set to null by OnCreate when there is no active view, when the hook is not an
        /// IApplication, or when setup throws; the tool then stays disabled.
        /// </summary>
        private IHookHelper m_hookHelper = null;
        private IApplication m_app = null;
        /// <summary>
        /// Assigned only in OnClick, and OnMouseUp then appends to its list, so OnMouseUp depends
        /// on OnClick having run first.
        /// </summary>
        private EgApplicationExtension m_AppExt = null;
        /// <summary>
        /// Fixed value that OnClick writes into the shared extension.
        /// </summary>
        private EgApplicationExtension.E_PICK_MODE m_ePickMode = EgApplicationExtension.E_PICK_MODE.ePickMultiple;
        /// <summary>
        /// The initial value is replaced on every mouse release by the level read from the common
        /// extension.
        /// </summary>
        private EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL m_eTempLevel = EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eTemplate;
        #endregion
        List<string> m_listIdentifyFields = new List<string>();

        #region COM Registration Function(s)
        [ComVisible(false)]
        [ComRegisterFunction()]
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
            // The doubled braces give literal braces, so the key ends in
            // "\CLSID\{cb93bfc6-4eca-4eae-b274-befcdbca68d0}".
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKey);
            // Registers the tool in the ArcMap command category and also in the controls command
            // category, and the unregister path removes both.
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

        public PickMultipleButton()
        {
            this.m_category = "Intellex GIS"; //localizable text
            this.m_caption = "PICK_MULTIPLE";  //localizable text
            this.m_message = "Pick multiple area/block";  //localizable text 
            this.m_toolTip = "Pick Multiple";  //localizable text 
            this.m_name = "PICKMODE_MULTIPLE";   //unique id, non-localizable (e.g. "MyCategory_ArcMapCommand")

            // The bitmap and the cursor come from embedded resources named after the type,
            // "PickMultipleButton.bmp" and "PickMultipleButton.cur". If the bitmap fails to load,
            // the cursor is not tried, and the tool keeps its defaults.
            try
            {
                string bitmapResourceName = GetType().Name + ".bmp";
                this.m_bitmap = new Bitmap(GetType(), bitmapResourceName);
                m_cursor = new System.Windows.Forms.Cursor(GetType(),GetType().Name + ".cur");
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex.Message, "Invalid Bitmap");
            }
        }

        #region Overriden Class Methods

        /// <summary>
        /// Occurs when this command is created
        /// </summary>
        /// <param name="hook">Instance of the application</param>
        public override void OnCreate(object hook)
        {
            try
            {
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = hook;
                m_app = hook as IApplication;

                // Both an active view and an IApplication hook are needed, because OnClick and
                // OnMouseUp call FindExtensionByCLSID on m_app.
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

            UID id = new UIDClass();
            id.Value = "{bbb695b5-3393-472d-bc5d-7cfa78da695e}";

            // The CLSID matches the Guid attribute on EgApplicationExtension, so this lookup
            // returns the running instance of that extension.
            m_AppExt = m_app.FindExtensionByCLSID(id) as EgApplicationExtension;

            m_AppExt.PickMode = m_ePickMode;
            // Clearing here makes each click of the tool start a new multiple selection.
            m_AppExt.PickedItems.Clear();


        }

        /// <summary>
        /// Left empty because picking happens only when the mouse button is released.
        /// </summary>
        public override void OnMouseDown(int Button, int Shift, int X, int Y)
        {
        }

        public override void OnMouseMove(int Button, int Shift, int X, int Y)
        {
        }

        public override void OnMouseUp(int Button, int Shift, int X, int Y)
        {
            // A new identifier is built on every release, so no earlier results carry over into
            // it.
            EgIdentifyPickItems cIdentify = new EgIdentifyPickItems(m_hookHelper);
            List<string> listFields = new List<string>();
            listFields.Clear();
            EgExtensionCommon.EgAppExt cEg = new EgExtensionCommon.EgAppExt();
            EgExtensionCommon.EgAppExt pAppExt = m_app.FindExtensionByCLSID(cEg.ID) as EgExtensionCommon.EgAppExt;
            // The level is read again on every release, so a level change made elsewhere takes
            // effect on the next pick.
            m_eTempLevel = pAppExt.TempLevel;
            // select areas
            if (m_eTempLevel == EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eTemplate)
            {
                // At the template level only the area code identifies an item.
                listFields.Add("AreaCode");
                cIdentify.IdentifyFields = listFields;
                cIdentify.identifyFeatures(X, Y);
                if (cIdentify.PickedItems.Count > 0)
                {
                    string s1 = cIdentify.PickedItems[0];
                    // AddRange appends without checking for repeats, so picking the same feature
                    // twice stores it twice.
                    m_AppExt.PickedItems.AddRange(cIdentify.PickedItems);
                }
            }
            else if (m_eTempLevel == EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL.eConcession)
            {
                // At the concession level the area code, block number and extension are requested
                // together. At any other level nothing is identified and the list is left
                // unchanged.
                listFields.Add("AreaCode");
                listFields.Add("BlockNum");
                listFields.Add("Extension");
                cIdentify.IdentifyFields = listFields;
                cIdentify.identifyFeatures(X, Y);
                if (cIdentify.PickedItems.Count > 0)
                {
                    string s1 = cIdentify.PickedItems[0];
                    m_AppExt.PickedItems.AddRange(cIdentify.PickedItems);
                }
            }
        }
        #endregion
    }
}
