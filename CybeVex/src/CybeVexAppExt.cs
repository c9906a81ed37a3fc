/*
 * Registers an ArcMap extension through COM and tracks whether it is enabled. Registration and
 * unregistration build the class's HKEY_CLASSES_ROOT\CLSID key from its Guid attribute and pass it
 * to the ArcMap extension category. The host hands the application to Startup, may read and set
 * State, and calls Shutdown, which drops that reference. The extension also holds an
 * EgMxdConverter that is created with it and can be replaced through MxdConverter, while Load and
 * Save only release the stream they are given.
 */
using System;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.ADF.CATIDs;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;

namespace CybeVex
{
    /// <summary>
    /// The root class for Extension.
    /// </summary>
    [Guid("bdd92572-5641-470a-b7ce-89e9843642c2")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CybeVex.CybeVexAppExt")]
    public class CybeVexAppExt : IExtension, IExtensionConfig, IPersistVariant
    {
        /// <summary>
        /// Set by Startup and cleared by Shutdown; stays null when the startup data is not an
        /// IApplication.
        /// </summary>
        private IApplication m_application;
        private esriExtensionState m_enableState;

        #region COM Registration Function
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

        static void ArcGISCategoryRegistration(Type registerType)
        {
            // The doubled braces produce literal braces, so the key ends in \CLSID\{guid}, the
            // braced form used for CLSID keys.
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            // This is the ArcMap specific command category.
            MxExtension.Register(regKey);
        }

        static void ArcGISCategoryUnregistration(Type registerType)
        {
            // Builds the same key as registration, so the category entry is removed from the place
            // where it was added.
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            // This is the ArcMap specific command category.
            MxExtension.Unregister(regKey);
        }
        #endregion

        public CybeVexAppExt()
        {
        }

        public string Name
        {
            get { return "CybeVexAppExt"; }
        }

        public void Shutdown()
        {
            m_application = null;
        }

        public void Startup(ref object initializationData)
        {
            // The as-cast gives null instead of throwing when the host passes something other than
            // an IApplication.
            m_application = initializationData as IApplication;
            if (m_application == null)  return;
        }

        public string Description
        {
            get { 
                return "CybeVexAppExt\r\n" +
                "Copyright ©  2010\r\n\r\n" +
                "This extension is created from a .Net template.";
            }
        }

        public string ProductName
        {
            get { return "My Extension"; }
        }

        public esriExtensionState State
        {
            get { return m_enableState; }
            // Setting the current state again is ignored, except while Unavailable, when every
            // request is processed. A request for Unavailable is stored as Disabled, because both
            // cases go through StateCheck(false). For example, setting Unavailable on an Enabled
            // extension leaves it Disabled.
            set 
            {
                if (m_enableState != esriExtensionState.esriESUnavailable && value == m_enableState)
                    return;

                switch (value)
                {
                    case esriExtensionState.esriESEnabled:
                        // Enabling is refused with a COMException while the extension is
                        // Unavailable.
                        if (m_enableState == esriExtensionState.esriESUnavailable)
                            throw new COMException("Cannot enable extension");

                        m_enableState = StateCheck(true);
                        break;

                    case esriExtensionState.esriESDisabled:
                    case esriExtensionState.esriESUnavailable:
                        esriExtensionState tmpState = StateCheck(false);
                        if (tmpState != m_enableState)
                            m_enableState = tmpState;
                        break;
                }
            }
        }

        /// <summary>
        /// Maps the request straight to Enabled or Disabled with no availability check, so it never
        /// returns Unavailable.
        /// </summary>
        private esriExtensionState StateCheck(bool requestEnable)
        {
            if (requestEnable)
                return esriExtensionState.esriESEnabled;
            else
                return esriExtensionState.esriESDisabled;
        }

        public UID ID
        {
            get 
            {
                UID uid = new UIDClass();
                // Format "B" writes the GUID inside braces, the same value as the class's Guid
                // attribute.
                uid.Value = this.GetType().GUID.ToString("B");
                return uid;
            }
        }

        public void Load(IVariantStream Stream)
        {
            // Nothing is read; the call only releases the stream's runtime callable wrapper.
            Marshal.ReleaseComObject(Stream);
        }

        public void Save(IVariantStream Stream)
        {
            // Nothing is written before the stream wrapper is released.
            Marshal.ReleaseComObject(Stream);
        }

        public CybeVex.EgMxdConverter MxdConverter
        {
            get { return m_MxdConverter; }
            set { m_MxdConverter = value; }
        }

        /// <summary>
        /// Created with the extension, so MxdConverter returns a converter even if its setter is
        /// never called.
        /// </summary>
        private EgMxdConverter m_MxdConverter = new EgMxdConverter();
    }
}
