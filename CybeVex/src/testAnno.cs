using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.ADF.BaseClasses;
using ESRI.ArcGIS.ADF.CATIDs;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.DataSourcesGDB;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.esriSystem;

namespace CybeVex
{
    /// <summary>
    /// ArcMap command that finds the first layer whose name contains leaseBlockText and turns its
    /// labels into geodatabase annotation.
    /// </summary>
    [Guid("a3b4c97f-4415-4a8a-9ef2-4a874377c7a1")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("CybeVex.testAnno")]
    public sealed class testAnno : BaseCommand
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
            // The CLSID key is built from the class GUID, and the braces are doubled to escape
            // them in string.Format.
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
		private IApplication m_app = null;

        public testAnno()
        {
            base.m_category = "Rensanor GIS"; //localizable text
            base.m_caption = "Create Anno";  //localizable text 
            base.m_message = "Create Annotation";  //localizable text
            base.m_toolTip = "Create Anno";  //localizable text
            base.m_name = "CREATE_ANNOTATION";   //unique id, non-localizable (e.g. "MyCategory_MyCommand")

            try
            {
                string bitmapResourceName = GetType().Name + ".bmp";
                base.m_bitmap = new Bitmap(GetType(), bitmapResourceName);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message, "Invalid Bitmap");
            }
        }

        /// <summary>
        /// The command is enabled only when the hook yields an active view; any failure while
        /// reading the hook also leaves it disabled.
        /// </summary>
        public override void OnCreate(object hook)
        {
            if (hook == null)
                return;

            try
            {
                m_hookHelper = new HookHelperClass();
				m_hookHelper.Hook = hook;
				m_app = hook as IApplication;
				if (m_hookHelper.ActiveView == null)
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

        public override void OnClick()
        {
            CreateAnnotation(m_app);
        }

        /// <summary>
        /// Walks the top-level layers until one converts. bFound stops only the outer loop; a group
        /// layer still visits all of its sublayers, so several matches inside one group are all
        /// converted.
        /// </summary>
        public void CreateAnnotation(IApplication pApp)
        {
            IMap map = null;
            // A map or page layout control hooks no application: its map comes from the hook.
            IMxDocument mxdoc = pApp == null ? null : (IMxDocument)pApp.Document;
            map = mxdoc == null ? m_hookHelper.FocusMap : mxdoc.FocusMap;
            int index = 0;
            bool bFound = false;
            while (index < map.LayerCount && !bFound)
            {
                ILayer pLayer = map.get_Layer(index);
                string sLayerName = "";
                FindLayerName(map, pLayer, ref sLayerName, ref bFound);
                index++;
            }
        }

        /// <summary>
        /// Recurses into group layers; only feature layers are matched, by a case-sensitive
        /// substring of the name.
        /// </summary>
        private void FindLayerName(IMap pMap, ILayer pLayer, ref string sName, ref bool bFound)
        {
            if (pLayer is IFeatureLayer)
            {
                sName = ((IFeatureLayer)pLayer).Name;
                if (sName.IndexOf("leaseBlockText") != -1)
                {
                    bFound = true;
                    ConvertLabelsToGDBAnnotationSingleLayer(pMap, pLayer, false);
                }
            }
            else if (pLayer is IGroupLayer)
            {
                ICompositeLayer compLayer = pLayer as ICompositeLayer;
                for (int j = 0; j < compLayer.Count; j++)
                {
                    ILayer subLayer = compLayer.get_Layer(j);
                    FindLayerName(pMap, subLayer, ref sName, ref bFound);
                }
            }
        }

        //metod to convert labels to GDB Annotation Feature class
        private void ConvertLabelsToGDBAnnotationSingleLayer(IMap pMap, ILayer pLayer,
                bool featureLinked)
        {
            // Conversion covers all features and writes database annotation; the cancel tracker is
            // passed but never cancelled here.
            IConvertLabelsToAnnotation pConvertLabelsToAnnotation = new ConvertLabelsToAnnotationClass();
            ESRI.ArcGIS.esriSystem.ITrackCancel tc = new CancelTracker();
            //Initialize Method
            pConvertLabelsToAnnotation.Initialize(pMap, esriAnnotationStorageType.esriDatabaseAnnotation,
                esriLabelWhichFeatures.esriAllFeatures, true, tc, null);
            IGeoFeatureLayer pGeoFeatureLayer = (pLayer as IGeoFeatureLayer);
            if (pGeoFeatureLayer != null)
            {
                //define workspace and featureclass
                String strGDBName = @"C:\Temp\TestGeodatabase.gdb";
                IWorkspaceFactory wsf = new FileGDBWorkspaceFactoryClass();
                // The geodatabase is opened from a fixed path and must already exist, or
                // OpenFromFile throws.
                IWorkspace ws = wsf.OpenFromFile(strGDBName, 0);
                IFeatureClass pFeatureClass = pGeoFeatureLayer.FeatureClass;
                IFeatureWorkspace pFWS = ws as IFeatureWorkspace;
                // The annotation joins the source's feature dataset only when that lies in this
                // geodatabase; otherwise it goes to the geodatabase's root.
                IFeatureDataset pFeatureDataset = pFeatureClass.FeatureDataset;
                if (pFeatureDataset != null && pFeatureDataset.Workspace != ws) pFeatureDataset = null;
                //Add Feature Layer
                pConvertLabelsToAnnotation.AddFeatureLayer(pGeoFeatureLayer as IFeatureLayer,
                    pGeoFeatureLayer.Name + "_Anno", pFWS, pFeatureDataset, featureLinked, false, false,
                    true, true, "");
                //Convert labels
                pConvertLabelsToAnnotation.ConvertLabels();
                //Add result to map
                IEnumLayer pAnnoEnumLayer = pConvertLabelsToAnnotation.AnnoLayers;
                //Turn off labeling for original layer
                pGeoFeatureLayer.DisplayAnnotation = false;
                // Labels are switched off on the source layer before the annotation layers are
                // added, so the text is not drawn twice.
                pMap.AddLayers(pAnnoEnumLayer, true);
                //Refresh TOC and map
                IActiveView activeView = pMap as IActiveView;
                activeView.Refresh();
            }
        }
    }
}
