/*
 * Implements an ArcMap desktop extension exposed to COM. At registration, its CLSID key is added
 * to the ArcMap extension category. The host then calls Startup with the application object, reads
 * and sets State to enable or disable it, and calls Shutdown. Alongside that contract it holds a
 * settings manager and a few values exposed as public get/set properties: map name, previous map
 * name, template level and template type. State changes pass through StateCheck, and the
 * IPersistVariant methods store nothing.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using EgSettings;

using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Framework;


namespace EgExtensionCommon
{
    /// <summary>
    /// ClassInterfaceType.None exposes only the implemented interfaces to COM. The fixed Guid is
    /// the CLSID that appears in the registry key built during registration and in the ID property.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None),
    ProgId("EgExtensionCommon.EgAppExt"),
    Guid("9858f26b-d299-4035-a3bf-6ffdcfbb8998")]
    public class EgAppExt : IExtension, IExtensionConfig, IPersistVariant
    {
        #region COM Registration Function(s)
        /// <summary>
        /// Runs when the assembly is registered for COM, with registerType being this class.
        /// </summary>
        [ComRegisterFunction]
        [ComVisible(false)]
        static void RegisterFunction(Type registerType)
        {
            // Required for ArcGIS Component Category Registrar support
            ArcGISCategoryRegistration(registerType);
        }

        [ComUnregisterFunction]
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
            // The doubled braces are escapes for literal braces, and Guid formats in its default D
            // style, so the key reads
            // HKEY_CLASSES_ROOT\CLSID\{9858f26b-d299-4035-a3bf-6ffdcfbb8998}.
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            // Adds the class key to the ArcMap extension component category, which is how ArcMap
            // discovers the extension.
            MxExtension.Register(regKey);
        }

        /// <summary>
        /// Required method for ArcGIS Component Category unregistration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            // Must build the same key as registration so the category entry that was added is the
            // one removed.
            MxExtension.Unregister(regKey);
        }

        #endregion
        #endregion
        /// <summary>
        /// Each instance starts with its own manager. The setter swaps in a new one, so anyone
        /// holding the earlier reference keeps the old instance.
        /// </summary>
        private CEgSettingsManager m_settingManager = new CEgSettingsManager();

        public enum E_TEMPLATE_LEVEL
        {
            eBlank = 0,
            eExternal = 1,
            eParent = 2,
            eTemplate = 3,
            eConcession = 4,
            eInspect = 5
        }

        public enum E_Template_Type
        {
            eUSAONSHORE = 0,
            eGULFMEXICO = 1,
            eALASKAOFFSHORE = 2
        }

        public CEgSettingsManager SettingsManager
        {
            set { m_settingManager = value; }
            get { return m_settingManager; }
        }

        #region "Test"

        private string m_strMapName;

        public string MapName
        {
            get { return m_strMapName; }
            set { m_strMapName = value; }
        }

        /// <summary>
        /// Stays eParent until assigned, just as TempType stays eGULFMEXICO.
        /// </summary>
        private E_TEMPLATE_LEVEL m_eTempLevel = E_TEMPLATE_LEVEL.eParent;

        public E_TEMPLATE_LEVEL TempLevel
        {
            get { return m_eTempLevel; }
            set { m_eTempLevel = value; }
        }

        /// <summary>
        /// Starts as an empty string, whereas MapName stays null until assigned.
        /// </summary>
        private string m_strPreviousMapName = "";

        public string PreviousMapName
        {
            get { return m_strPreviousMapName; }
            set { m_strPreviousMapName = value; }
        }

        private E_Template_Type m_eTempType = E_Template_Type.eGULFMEXICO; //Default
        public E_Template_Type TempType
        {
            set { m_eTempType = value; }
            get { return m_eTempType; }
        }

        #endregion
        #region IExtension Members

        private IApplication m_application;
        /// <summary>
        /// Holds the default 0 until State is first set, and the State setter treats 0 specially.
        /// </summary>
        private esriExtensionState m_enableState;

        public string Name
        {
            get { return "EgAppExt"; }
        }

        public void Shutdown()
        {
            m_application = null;
        }

        /// <summary>
        /// ArcMap passes the IApplication here. The as cast leaves m_application null for any other
        /// object instead of throwing.
        /// </summary>
        public void Startup(ref object initializationData)
        {
            // The only Object you can expect here is the Application Object. 
            m_application = initializationData as IApplication;
            if (m_application == null)
                return;
        }

        #endregion

        #region IExtensionConfig Members

        public string Description
        {
            get { return "EgAppExt\r\nCopyright ©  2009\r\n\r\nThis extension is created from a .Net template."; }
        }

        public string ProductName
        {
            get { return "My Extension"; }
        }

        public esriExtensionState State
        {
            set
            {
                // Nothing to do here.
                if (m_enableState != 0 && value == m_enableState)
                    return;


                switch (value)
                {
                    case esriExtensionState.esriESEnabled:
                        {
                            // Enabling is refused from Unavailable with a COMException, which
                            // reaches the host as a failed HRESULT.
                            if (m_enableState == esriExtensionState.esriESUnavailable)
                                throw new COMException("Cannot enable extension");
                            else
                            {
                                m_enableState = StateCheck(true);
                            }


                            break;
                        }
                    // A request of 0 is treated as a disable. For example, setting 0 on a fresh
                    // instance leaves State as esriESDisabled.
                    case 0:
                    case esriExtensionState.esriESDisabled:
                        {
                            esriExtensionState new_state = StateCheck(false);
                            if (new_state != m_enableState)
                            {
                                m_enableState = new_state;
                            }
                            break;
                        }
                    default:
                        break;
                }


            }
            get
            {
                return m_enableState;
            }
        }

        

        /// <summary>
        /// Maps the request directly: true yields esriESEnabled and false yields esriESDisabled. No
        /// other state comes out, so this is the single point where an availability check would
        /// decide the result.
        /// </summary>
        private esriExtensionState StateCheck(bool requestEnable)
        {
            // Do any additional code used to check if the 
            // extension can be "turned on" 
            if (requestEnable)
            {
                // Extension is available and we want to turn it on
                return esriExtensionState.esriESEnabled;
            }
            else
            {
                // We're currently enabled and we want to turn it off
                return esriExtensionState.esriESDisabled;
            }
        }

        public UID ID
        {
            get
            {

                UID extID = new UIDClass();
                // The B format wraps the GUID in braces, matching the CLSID form used at
                // registration. A new UID object is created on every read.
                extID.Value = this.GetType().GUID.ToString("B");


                return extID;
            }
        }

        #endregion

        #region IPersistVariant Members


        /// <summary>
        /// Releases the stream's runtime callable wrapper without reading from it, so nothing is
        /// restored, which matches Save writing nothing.
        /// </summary>
        public void Load(IVariantStream Stream)
        {
            // Not used yet, just release.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(Stream);
        }

        /// <summary>
        /// Releases the stream immediately, so no settings are written into the document.
        /// </summary>
        public void Save(IVariantStream Stream)
        {
            // Not used yet, just release.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(Stream);

        }

        #endregion

      
    }
}
