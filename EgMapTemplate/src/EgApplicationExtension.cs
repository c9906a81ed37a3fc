/*
 * Keeps the current pick mode and the list of picked item strings in one ArcMap extension object,
 * which the pick commands find by this class's GUID and then read and change. ArcMap calls Startup
 * and Shutdown around the extension's lifetime, and it sets State when the user turns the
 * extension on or off. The COM registration functions add the class to the ArcMap extension
 * category. The class persists nothing through the variant stream: Load only releases the stream,
 * and Save asks the wrapper library to save.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows;

using ESRI.ArcGIS;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry ;
using ESRI.ArcGIS.SystemUI;
using ESRI.ArcGIS.esriSystem;

namespace EgMapTemplate
{
    /// <summary>
    /// <para>Extension that holds the current pick mode and the picked items.</para>
    /// </summary>
    [Guid("bbb695b5-3393-472d-bc5d-7cfa78da695e")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EgMapTemplate.EgApplicationExtension")]
    public class EgApplicationExtension : IExtension, IExtensionConfig, IPersistVariant
    {
        #region Member Variables
        /// <summary>
        /// Set by Startup from the initialization data and cleared by Shutdown.
        /// </summary>
        private IApplication m_application;
        /// <summary>
        /// Starts at the enum's zero value, so the first State assignment always passes the
        /// setter's early-return check.
        /// </summary>
        private esriExtensionState m_enableState;
        public enum E_PICK_MODE
        {
            ePickOne = 0,
            ePickMultiple = 1,
            ePickWindow = 2,
            ePickCustom = 3
        };
        /// <summary>
        /// As an unassigned field it starts at 0, which is ePickOne.
        /// </summary>
        private E_PICK_MODE m_ePickMode;
        /// <summary>
        /// The getter hands out this same instance, so callers clear it and append to it directly,
        /// with no copy made.
        /// </summary>
        private List<string> m_listPickedItems = new List<string>();
        #endregion
        #region COM Registration Function(s)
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
            // The doubled braces in the format string produce literal braces, so the GUID of this
            // class gives "HKEY_CLASSES_ROOT\CLSID\{bbb695b5-3393-472d-bc5d-7cfa78da695e}".
            String regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);

            ESRI.ArcGIS.ADF.CATIDs.MxExtension.Register(regKey);
        }
        /// <summary>
        /// Required method for ArcGIS Component Category unregistration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            String regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);

            ESRI.ArcGIS.ADF.CATIDs.MxExtension.Unregister(regKey);
        }

        #endregion
        #endregion

        #region Properties

        public E_PICK_MODE PickMode
        {
            get
            {
                return m_ePickMode;
            }
            set
            {
                m_ePickMode = value;
            }
        }
        /// <summary>
        /// The setter swaps in a new list, and any reference taken earlier through the getter keeps
        /// pointing at the old one.
        /// </summary>
        public List<string> PickedItems
        {
            get
            {
                return m_listPickedItems;
            }
            set
            {
                m_listPickedItems = value;
            }
        }
        #endregion

        #region IExtension Implementations
        public string Name
        {
            get
            {
                return "EgApplicationExtension";
            }
        }

        public void Shutdown()
        {
            m_application = null;
        }

        /// <summary>
        /// Initializes data when the extension is loaded.
        /// </summary>
        /// <param name="initializationData">IApplication</param>
        public void Startup(ref object initializationData)
        {
            // The as-cast yields null when the data is not an IApplication, and the field then
            // stays null.
            m_application = initializationData as IApplication;

            if (m_application == null)
                return;
        }
        #endregion

        #region IExtensionConfig Implementations
        public string Description
        {
            get
            {
                return "EgApplicationExtension\r\nCopyright ©  2009\r\n\r\nThis extension is created from a .Net template.";
            }
        }

        public string ProductName
        {
            get
            {
                return "My Extension";
            }
        }

        public esriExtensionState State
        {
            get
            {
                return m_enableState;
            }
            // A request equal to the stored state is ignored, unless the stored state is still 0.
            // A request for esriESEnabled becomes enabled, and a request for 0 or esriESDisabled
            // becomes disabled.
            set
            {
                // Check to see if the enable state is already set to the value given.
                if (m_enableState != 0 && value == m_enableState)
                {
                    return;
                }

                switch (value)
                {
                    case (esriExtensionState.esriESEnabled):
                        {
                            // DO NOT allow the extension to be enabled by ArcMap once it has been disabled.
                            if (m_enableState == esriExtensionState.esriESUnavailable)
                            {
                                // Once the stored state is esriESUnavailable, a request to enable
                                // raises a COMException to the caller instead of changing the
                                // state.
                                throw new COMException("Cannot enable extension");
                            }

                            esriExtensionState retVal = StateCheck(true);
                            m_enableState = retVal;
                            break;
                        }
                    // A request for the zero value is treated the same as a request to disable.
                    case 0:
                    case (esriExtensionState.esriESDisabled):
                        {
                            esriExtensionState retVal = StateCheck(false);

                            if (retVal != m_enableState)
                            {
                                m_enableState = retVal;
                            }
                            break;
                        }
                    // Any other requested value, esriESUnavailable included, leaves the stored
                    // state as it is.
                    default:
                        {
                            break;
                        }
                }
                return;
            }
        }
        #region Helper Functions
        /// <summary>
        /// Maps the request straight to enabled or disabled. It never returns esriESUnavailable.
        /// </summary>
        private esriExtensionState StateCheck(bool requestEnable)
        {
            if (requestEnable)
                return esriExtensionState.esriESEnabled;
            return esriExtensionState.esriESDisabled;
        }
        #endregion

        #endregion

        #region IPersistVariant Implementations
        public UID ID
        {
            get
            {
                UID myguid = new UIDClass();
                // The "B" format gives the GUID inside braces, which is the same form as the
                // "{bbb695b5-...}" string the pick commands use to find this extension.
                myguid.Value = GetType().GUID.ToString("B");
                return myguid;
            }
        }

        public void Load(IVariantStream Stream)
        {
            // Reads nothing from the stream and only releases its runtime-callable wrapper.
            Marshal.ReleaseComObject(Stream);
        }

        public void Save(IVariantStream Stream)
        {

            // Saving goes through the wrapper library's SaveMPI instead of writing to the stream.
            // The stream is released afterward.
            EgWrapper.EgLib cEgLib = new EgWrapper.EgLib();
            cEgLib.SaveMPI();
            Marshal.ReleaseComObject(Stream);
        }
        #endregion

    }
}
