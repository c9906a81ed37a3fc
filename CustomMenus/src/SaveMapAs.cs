using System;
using System.IO;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Framework;
using CybeVex;
using EgSettings;
using EgExtensionCommon;
using SysaRix;
using EgWrapper;
using System.Windows.Forms;

namespace CustomMenus
{
    /// <summary>
    /// Saves the map document under a new name. If a matching .mpi settings file exists under the
    /// work path's Savefiles folder, it is renamed to follow the map.
    /// </summary>
    [Guid("1784dcfd-0786-4a77-b60b-bbb1b56a461a")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.SaveMapAs")]
    public sealed class SaveMapAs : BaseCommand
    {
        #region COM Registration Function(s)
        [System.Runtime.InteropServices.ComVisible(false)]
        [System.Runtime.InteropServices.ComRegisterFunction]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            string regKeyATCmds = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKeyATCmds);
        }
        [System.Runtime.InteropServices.ComVisible(false)]
        [System.Runtime.InteropServices.ComUnregisterFunction]
        static void UnregisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            string regKeyATCmds = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKeyATCmds);
        }
        #endregion
        /// <summary>
        /// The existing .mpi path of the map at this click; it is cleared on every click.
        /// </summary>
        private string strCurrMpi = "";
        private IApplication m_application;
        public SaveMapAs()
        {
            base.m_category = "Intellex GIS"; //localizable text
            base.m_caption = "Save Intellex Map As"; 
            base.m_message = "";  //localizable text
            base.m_toolTip = "Save Intellex Map";  //localizable text
            base.m_name = "CustomMenus_PUblishMap";   //unique id, non-localizable (e.g. "MyCategory_ArcMapCommand")
        }

        public override void OnCreate(object hook)
        {
            if (hook == null)
                return;

            m_application = hook as IApplication;

            //Disable if it is not ArcMap
            if (hook is IMxApplication)
            {
                base.m_enabled = true;
             }
            else
                base.m_enabled = false;
        }

        /// <summary>
        /// Enabled only once TempLevel is eInspect, and never without m_application or EgAppExt.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                if (m_application == null)
                    return false;
                EgAppExt pExtSrc = new EgAppExt();
                EgAppExt pEgAppExt = m_application.FindExtensionByCLSID(pExtSrc.ID) as EgAppExt;
                if (pEgAppExt == null)
                    return false;
                if (pEgAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                    return true;
                return false;
            }
        }

        public override void OnClick()
        {
            EgAppExt pExtSrc = new EgAppExt();
            EgAppExt pEgAppExt = m_application.FindExtensionByCLSID(pExtSrc.ID) as EgAppExt;
            string PrevMapTitle = m_application.Document.Title.ToString();
            // The name ends before ".mxd" in any case, or is the whole title without it. For
            // example, "Parcels.mxd" and "Parcels.MXD" give "Parcels".
            int iMxd = PrevMapTitle.IndexOf(".mxd", StringComparison.OrdinalIgnoreCase);
            string PrevMapName = iMxd < 0 ? PrevMapTitle : PrevMapTitle.Substring(0, iMxd);
            // Records the name before the save so the extension knows the map's previous name.
            pEgAppExt.PreviousMapName = PrevMapName;

            IApplication pApplication = m_application;
            EgMxdConverter pMxdConverter = new EgMxdConverter();
            pMxdConverter.APP = pApplication;
            string szMxdPath = "";

            // The work path comes from the registry. With a work path of C:\Work this gives
            // C:\Work\Savefiles\.
            string strSaveFilesPath = EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true) + @"\Savefiles\";

            string strMpiPath = "";
            if (string.IsNullOrEmpty(szMxdPath))
            {
                // With that work path, a map named Parcels gives C:\Work\Savefiles\Parcels.mpi.
                strMpiPath = strSaveFilesPath + PrevMapName + ".mpi";
            }
            else
            {
                strMpiPath = @"\" + PrevMapName + ".mpi";
            }

            // strCurrMpi is only set when the settings file is actually there. Otherwise it
            // stays empty.
            strCurrMpi = "";
            if (File.Exists(strMpiPath))
            {                          
                strCurrMpi = strMpiPath;
            }

            // The title is read again after this call, so this step must come before the name
            // comparison.
            m_application.SaveAsDocument(null, false);

            if (!string.IsNullOrEmpty(strCurrMpi))
            {
                // The name is taken as PrevMapName was. For example, "Roads.mxd" gives "Roads".
                string _currMap = m_application.Document.Title.ToString();
                iMxd = _currMap.IndexOf(".mxd", StringComparison.OrdinalIgnoreCase);
                _currMap = iMxd < 0 ? _currMap : _currMap.Substring(0, iMxd);
                // Takes the file name between the last backslash and the four-character extension.
                // For example, C:\Work\Savefiles\Parcels.mpi gives "Parcels".
                string oMapName = strCurrMpi.Substring(strCurrMpi.LastIndexOf(@"\") + 1, strCurrMpi.Length - (strCurrMpi.LastIndexOf(@"\") + 1) - 4);

                // If the title is unchanged, the names match and the settings file is left where
                // it is.
                if (_currMap != oMapName)
                {
                    MessageBox.Show("Map name has been changed! The corresponding mpi settings will also be changed.");
                    string strSettingsPath = EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true) + @"\Savefiles\";
                    string strNewMPIPath = strSettingsPath + _currMap + ".mpi";
                    // Moves Parcels.mpi to Roads.mpi in the same folder, over a Roads.mpi saved
                    // before. File.Move throws if the source is gone.
                    File.Delete(strNewMPIPath);
                    File.Move(strCurrMpi, strNewMPIPath);
                }
            }
        }
    }
}
