using System;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;

namespace EgMapTemplate
{
    /// <summary>
    /// Summary description for EgIExtToolbar.
    /// </summary>
    [Guid("fe3f403e-7158-4e6a-9823-8bfcb6b7ba9b")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("EgMapTemplate.EgIExtToolbar")]
    public sealed class EgIExtToolbar : BaseToolbar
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
            MxCommandBars.Register(regKey);

        }

        /// <summary>
        /// Required method for ArcGIS Component Category unregistration -
        /// Do not modify the contents of this method with the code editor.
        /// </summary>
        private static void ArcGISCategoryUnregistration(Type registerType)
        {
            string regKey = string.Format("HKEY_CLASSES_ROOT\\CLSID\\{{{0}}}", registerType.GUID);
            MxCommandBars.Unregister(regKey);

        }

        #endregion
        #endregion

        public EgIExtToolbar()
        {
            // Each string is the Guid of a registered command; an entry whose command is not
            // registered does not appear as a working item.
            AddItem("{adb44f5a-b2e4-4c72-a2d4-b46a2c190f6e}");
            BeginGroup(); //Separator
            AddItem("{d2b8d4f5-efff-476e-9568-fd5121628a4c}");
            AddItem("{0878505c-d29b-4430-9a6b-63cc1f7b3b8a}");
            AddItem("{69fdb62b-f2a8-4231-9827-79d9d85f3255}");

            BeginGroup(); // Separator
            // This Guid must match the Guid attribute on EgUSAtemplate.
            AddItem("{15abd7c3-d454-4ba3-a083-4f6c684e22e4}"); // USA Template
            BeginGroup(); // Separator
            AddItem(PickOneButton.GetUID()); // Pick One Button
            AddItem("{cb93bfc6-4eca-4eae-b274-befcdbca68d0}");
            // This Guid must match the Guid attribute on PickByWindowButton.
            AddItem("{8de0654a-c614-44d5-9bbd-c05177b070ce}"); // Pick By Window Button
            AddItem("{719ed165-a399-4cb2-a8f0-44a4994a95ad}");
            AddItem("{c209e126-4e37-4f63-af8a-adeed001ee08}");
            BeginGroup(); // Separator
            AddItem("{992bb60c-f0f6-4fad-b78b-330ce7342e5e}");
        }

        public override string Caption
        {
            get
            {
                return "Rensanor GIS Toolbar (10.1)";
            }
        }

        /// <summary>
        /// This name is a fixed identifier, while Caption is the text the user sees.
        /// </summary>
        public override string Name
        {
            get
            {
                return "EgIExtToolbar";
            }
        }
    }
}
