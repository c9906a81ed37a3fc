using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using EgWrapper;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;

namespace CustomMenus
{
    /// <summary>
    /// Sets the database server that the connection uses: the library asks for it and connects.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CustomMenus.EgSetServer")]
    [Guid("3b0d6e1a-7c52-4f09-9a6e-2d8c4b1f5e73")]
    public sealed class EgSetServer : BaseCommand
    {
        #region COM Registration Function(s)
        [ComRegisterFunction()]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Register(regKey);
        }

        [ComUnregisterFunction()]
        [ComVisible(false)]
        static void UnregisterFunction(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommands.Unregister(regKey);
        }
        #endregion

        public EgSetServer()
        {
            base.m_category = ""; //localizable text 
            base.m_caption = "Set Database Server";  //localizable text 
            base.m_message = "";  //localizable text
            base.m_toolTip = "";  //localizable text
            base.m_name = "CustomMenus_EgSetServer";   //unique id, non-localizable (e.g. "MyCategory_MyCommand")
        }

        public override void OnCreate(object hook)
        {
            if (hook == null)
                return;

            //Disable if it is not ArcMap
            if (hook is IMxApplication)
                m_enabled = true;
            else
                m_enabled = false;
        }

        public override void OnClick()
        {
            EgLib lib = new EgLib();
            lib.ConnectDB(false);
        }
    }
}
