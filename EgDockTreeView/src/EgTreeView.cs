/*
 * Shows the layers handled by the EgLib library as a checkbox tree, and keeps three things in step
 * for each layer: the node checkbox, the library's on/off state and, at inspect level, the
 * matching ArcGIS map layer. RefreshTree builds the tree once at load and seeds LayerOnStateMap.
 * UpdateTree, UpdateTemplateTree and ClearTreeSettings later push a fresh state into the nodes,
 * the library and both dictionaries. A node click stores the node and its layer in currSelTreeNode
 * and m_currSelLayer, and the On, Off, Configuration and Rebuild handlers act on that pair.
 * Turning a layer on goes through the library and then shows or builds a map layer; at external
 * level it first asks for map bounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.Runtime.InteropServices;

using SysaRix;
using EgWrapper;
using EgExtensionCommon;
using ESRI.ArcGIS.Controls;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Framework;
using ESRI.ArcGIS.ArcMapUI;
using ESRI.ArcGIS.Carto;
using CybeVex;
using E_EG_LAYER = SysaRix.CommonTypes.E_EG_LAYER;

namespace EgDockTreeView
{
    /// <summary>
    /// Each layer node's Name, the key given to Nodes.Add, links the node to the Find lookups and
    /// both dictionaries. Its Text is turned into a layer ID by GetLayerIDFromString, so a layer
    /// node needs Name and Text equal. Folder and root nodes get Text only. Their Name is empty, so
    /// they never appear in either dictionary.
    /// </summary>
    public class EgTreeView : Form
    {
        /// <summary>
        /// The Load event wired here runs RefreshTree, which passes m_app to the library. m_app is
        /// therefore whatever CurrApp has set by the time the form loads.
        /// </summary>
        public EgTreeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// routine executes at form-load time; 
        /// Dock a new listview and splitter with the treeview; 
        /// Add tree nodes and hide the checkboxes of the folder nodes;
        /// </summary>
        public void TreeView_Load(object sender, EventArgs e)
        {

            // This list view is a new local control, separate from the designer's listView1. Both
            // are docked Fill.
            ListView newListView = new ListView();
            Splitter splitter = new Splitter();
            // Re-docks the tree to the top, replacing the Left dock set in InitializeComponent.
            // The splitter sits at the bottom. MinSize keeps the control next to it at least 75
            // pixels, and MinExtra leaves at least 100 pixels for the remaining area.
            treeView1.Dock = DockStyle.Top;
            splitter.Dock = DockStyle.Bottom;
            splitter.MinExtra = 100;
            splitter.MinSize = 75;
            newListView.Dock = DockStyle.Fill;
            // RefreshTree must run first because Nodes[0] exists only after it adds the Offshore
            // root. Its Dictionary.Add calls throw on duplicate keys, so this load path can run
            // only once per form instance.
            RefreshTree();
            // Starting at the first root is enough: HideParentCheckBoxes follows NextNode, so it
            // also reaches the Onshore root and every folder below both roots.
            HideParentCheckBoxes(treeView1.Nodes[0]);         

            // Docked controls are laid out according to their order in Controls, so the order of
            // this array decides which of the list view, splitter and tree takes space first.
            this.Controls.AddRange(new Control[] { newListView, splitter, treeView1 });
        }

        /// <summary>
        /// Resets every layer to the state stored in the current template. For each layer it reads
        /// GetTemplateLayerState, writes that value into the library, sets the node's checkbox and
        /// replaces the LayerOnStateMap entry. It then copies the whole map into LayerHasDataMap.
        /// The tree must already be built: Find returns an empty array for an unknown name, and
        /// tnFound[0] then throws IndexOutOfRangeException.
        /// </summary>
        public void UpdateTemplateTree()
        {
            // Find with searchAllChildren true matches on node Name at any depth, so it reaches
            // leaves inside folders such as Shot Points. Only the first match is used.
            TreeNode[] tnFound = treeView1.Nodes.Find("Wells", true);
            bool bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eWELLS);
            // The two trailing false arguments differ from the true/true/query call used when the
            // user turns a layer on.
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eWELLS, bLayerOn, false, false);
            // Setting Checked in code does not raise NodeMouseClick, so none of the click logic
            // runs here.
            tnFound[0].Checked = bLayerOn;
            // Removing and then adding works whether or not the key exists, because Remove returns
            // false for a missing key. The effect is the same as assigning through the indexer.
            LayerOnStateMap.Remove("Wells");
            LayerOnStateMap.Add("Wells", bLayerOn);

            tnFound = treeView1.Nodes.Find("Leases", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eLEASES);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eLEASES, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Leases");
            LayerOnStateMap.Add("Leases", bLayerOn);

            tnFound = treeView1.Nodes.Find("Lease Blocks", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eLEASEBLOCKS);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eLEASEBLOCKS, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Lease Blocks");
            LayerOnStateMap.Add("Lease Blocks", bLayerOn);

            tnFound = treeView1.Nodes.Find("Pipelines", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.ePIPELINES);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.ePIPELINES, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Pipelines");
            LayerOnStateMap.Add("Pipelines", bLayerOn);

            tnFound = treeView1.Nodes.Find("Prospects", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.ePROSPECT);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.ePROSPECT, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Prospects");
            LayerOnStateMap.Add("Prospects", bLayerOn);

            tnFound = treeView1.Nodes.Find("Concessions", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eCONCESSIONS);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eCONCESSIONS, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Concessions");
            LayerOnStateMap.Add("Concessions", bLayerOn);

            tnFound = treeView1.Nodes.Find("Fairways", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eFAIRWAYS);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eFAIRWAYS, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Fairways");
            LayerOnStateMap.Add("Fairways", bLayerOn);

            tnFound = treeView1.Nodes.Find("3 Mile Lines", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eTHREEMILES);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eTHREEMILES, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("3 Mile Lines");
            LayerOnStateMap.Add("3 Mile Lines", bLayerOn);

            tnFound = treeView1.Nodes.Find("8 G Lines", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.e8GLINES);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.e8GLINES, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("8 G Lines");
            LayerOnStateMap.Add("8 G Lines", bLayerOn);

            tnFound = treeView1.Nodes.Find("Shorelines", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eSHORELINES);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eSHORELINES, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Shorelines");
            LayerOnStateMap.Add("Shorelines", bLayerOn);

            tnFound = treeView1.Nodes.Find("Water Depth", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eWATERDEPTHS);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eWATERDEPTHS, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Water Depth");
            LayerOnStateMap.Add("Water Depth", bLayerOn);

            tnFound = treeView1.Nodes.Find("Tick Marks", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eTICKMARKS);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eTICKMARKS, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Tick Marks");
            LayerOnStateMap.Add("Tick Marks", bLayerOn);

            tnFound = treeView1.Nodes.Find("Final Border", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eFINALBORDER);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eFINALBORDER, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Final Border");
            LayerOnStateMap.Add("Final Border", bLayerOn);

            tnFound = treeView1.Nodes.Find("2D Shotpoints", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eSHOTPOINTS2D);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eSHOTPOINTS2D, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("2D Shotpoints");
            LayerOnStateMap.Add("2D Shotpoints", bLayerOn);

            tnFound = treeView1.Nodes.Find("3D Shotpoints", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eSHOTPOINTS3D);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eSHOTPOINTS3D, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("3D Shotpoints");
            LayerOnStateMap.Add("3D Shotpoints", bLayerOn);

            tnFound = treeView1.Nodes.Find("APDs", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eAPD);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eAPD, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("APDs");
            LayerOnStateMap.Add("APDs", bLayerOn);

            tnFound = treeView1.Nodes.Find("Plans", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.ePLANS);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.ePLANS, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Plans");
            LayerOnStateMap.Add("Plans", bLayerOn);

            tnFound = treeView1.Nodes.Find("Platforms", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.ePLATFORMS);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.ePLATFORMS, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Platforms");
            LayerOnStateMap.Add("Platforms", bLayerOn);

            tnFound = treeView1.Nodes.Find("Lease Term Data", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eLTI);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eLTI, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Lease Term Data");
            LayerOnStateMap.Add("Lease Term Data", bLayerOn);

            tnFound = treeView1.Nodes.Find("Units", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eUNIT);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eUNIT, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Units");
            LayerOnStateMap.Add("Units", bLayerOn);

            tnFound = treeView1.Nodes.Find("Planning Area", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.ePLANAREA);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.ePLANAREA, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Planning Area");
            LayerOnStateMap.Add("Planning Area", bLayerOn);

            tnFound = treeView1.Nodes.Find("Fields", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eFIELD);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eFIELD, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Fields");
            LayerOnStateMap.Add("Fields", bLayerOn);

            tnFound = treeView1.Nodes.Find("Field Blocks", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eFIELDBLK);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eFIELDBLK, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Field Blocks");
            LayerOnStateMap.Add("Field Blocks", bLayerOn);

            tnFound = treeView1.Nodes.Find("Sands", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eSAND);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eSAND, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Sands");
            LayerOnStateMap.Add("Sands", bLayerOn);

            tnFound = treeView1.Nodes.Find("Reservoirs", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eRESERVOIR);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eRESERVOIR, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Reservoirs");
            LayerOnStateMap.Add("Reservoirs", bLayerOn);

            tnFound = treeView1.Nodes.Find("County Lines", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eCOUNTYLINE);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eCOUNTYLINE, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("County Lines");
            LayerOnStateMap.Add("County Lines", bLayerOn);

            tnFound = treeView1.Nodes.Find("State Lines", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eSTATELINE);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eSTATELINE, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("State Lines");
            LayerOnStateMap.Add("State Lines", bLayerOn);

            // For this layer and the two onshore layers after it, the template state is only shown
            // and recorded. SetEGLayerOn is not called for them.
            tnFound = treeView1.Nodes.Find("Land Culture", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eCULTURE);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Land Culture");
            LayerOnStateMap.Add("Land Culture", bLayerOn);

            tnFound = treeView1.Nodes.Find("Survey Abstract", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eSRVABS);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Survey Abstract");
            LayerOnStateMap.Add("Survey Abstract", bLayerOn);
            
            tnFound = treeView1.Nodes.Find("Township Section", true);
            bLayerOn = m_cEgLib.GetTemplateLayerState(E_EG_LAYER.eTWNSEC);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Township Section");
            LayerOnStateMap.Add("Township Section", bLayerOn);

            // After this loop, LayerHasDataMap holds the same value as LayerOnStateMap for every
            // key. For example, if Wells is on, LayerHasDataMap["Wells"] becomes true and
            // QueryFlag("Wells") returns false.
            List<string> keyList = new List<string>(LayerOnStateMap.Keys);
            foreach (string s in keyList)
            {
                bool bLayerHasData = false;
                // The key comes from the same map, so TryGetValue always finds it here. The false
                // initial value matters only for a missing key.
                LayerOnStateMap.TryGetValue(s, out bLayerHasData);
                if (LayerHasDataMap.ContainsKey(s))
                {
                    LayerHasDataMap.Remove(s);
                }
                LayerHasDataMap.Add(s, bLayerHasData);
            }
        }
        
        /// <summary>
        /// Works the same way as UpdateTemplateTree, but the source is the library's live
        /// GetEGLayerOn state instead of the template. Each layer is therefore written back to the
        /// library with the value just read. SetAppPointer runs first so the library works against
        /// the current application.
        /// </summary>
        public void UpdateTree()
        {
            m_cEgLib.SetAppPointer(m_app);
            TreeNode[] tnFound = treeView1.Nodes.Find("Wells", true);
            bool bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eWELLS);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eWELLS, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Wells");
            LayerOnStateMap.Add("Wells", bLayerOn);

            tnFound = treeView1.Nodes.Find("Leases", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eLEASES);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eLEASES, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Leases");
            LayerOnStateMap.Add("Leases", bLayerOn);

            tnFound = treeView1.Nodes.Find("Lease Blocks", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eLEASEBLOCKS);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eLEASEBLOCKS, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Lease Blocks");
            LayerOnStateMap.Add("Lease Blocks", bLayerOn);

            tnFound = treeView1.Nodes.Find("Pipelines", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.ePIPELINES);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.ePIPELINES, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Pipelines");
            LayerOnStateMap.Add("Pipelines", bLayerOn);

            tnFound = treeView1.Nodes.Find("Prospects", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.ePROSPECT);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.ePROSPECT, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Prospects");
            LayerOnStateMap.Add("Prospects", bLayerOn);

            tnFound = treeView1.Nodes.Find("Concessions", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eCONCESSIONS);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eCONCESSIONS, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Concessions");
            LayerOnStateMap.Add("Concessions", bLayerOn);

            tnFound = treeView1.Nodes.Find("Fairways", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eFAIRWAYS);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eFAIRWAYS, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Fairways");
            LayerOnStateMap.Add("Fairways", bLayerOn);

            tnFound = treeView1.Nodes.Find("3 Mile Lines", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eTHREEMILES);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eTHREEMILES, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("3 Mile Lines");
            LayerOnStateMap.Add("3 Mile Lines", bLayerOn);

            tnFound = treeView1.Nodes.Find("8 G Lines", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.e8GLINES);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.e8GLINES, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("8 G Lines");
            LayerOnStateMap.Add("8 G Lines", bLayerOn);

            tnFound = treeView1.Nodes.Find("Shorelines", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eSHORELINES);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eSHORELINES, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Shorelines");
            LayerOnStateMap.Add("Shorelines", bLayerOn);

            tnFound = treeView1.Nodes.Find("Water Depth", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eWATERDEPTHS);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eWATERDEPTHS, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Water Depth");
            LayerOnStateMap.Add("Water Depth", bLayerOn);

            tnFound = treeView1.Nodes.Find("Tick Marks", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eTICKMARKS);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eTICKMARKS, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Tick Marks");
            LayerOnStateMap.Add("Tick Marks", bLayerOn);

            tnFound = treeView1.Nodes.Find("Final Border", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eFINALBORDER);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eFINALBORDER, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Final Border");
            LayerOnStateMap.Add("Final Border", bLayerOn);

            tnFound = treeView1.Nodes.Find("2D Shotpoints", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eSHOTPOINTS2D);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eSHOTPOINTS2D, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("2D Shotpoints");
            LayerOnStateMap.Add("2D Shotpoints", bLayerOn);

            tnFound = treeView1.Nodes.Find("3D Shotpoints", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eSHOTPOINTS3D);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eSHOTPOINTS3D, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("3D Shotpoints");
            LayerOnStateMap.Add("3D Shotpoints", bLayerOn);

            tnFound = treeView1.Nodes.Find("APDs", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eAPD);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eAPD, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("APDs");
            LayerOnStateMap.Add("APDs", bLayerOn);

            tnFound = treeView1.Nodes.Find("Plans", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.ePLANS);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.ePLANS, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Plans");
            LayerOnStateMap.Add("Plans", bLayerOn);

            tnFound = treeView1.Nodes.Find("Platforms", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.ePLATFORMS);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.ePLATFORMS, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Platforms");
            LayerOnStateMap.Add("Platforms", bLayerOn);

            tnFound = treeView1.Nodes.Find("Lease Term Data", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eLTI);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eLTI, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Lease Term Data");
            LayerOnStateMap.Add("Lease Term Data", bLayerOn);

            tnFound = treeView1.Nodes.Find("Units", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eUNIT);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eUNIT, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Units");
            LayerOnStateMap.Add("Units", bLayerOn);

            tnFound = treeView1.Nodes.Find("Planning Area", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.ePLANAREA);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.ePLANAREA, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Planning Area");
            LayerOnStateMap.Add("Planning Area", bLayerOn);

            tnFound = treeView1.Nodes.Find("Fields", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eFIELD);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eFIELD, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Fields");
            LayerOnStateMap.Add("Fields", bLayerOn);

            tnFound = treeView1.Nodes.Find("Field Blocks", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eFIELDBLK);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eFIELDBLK, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Field Blocks");
            LayerOnStateMap.Add("Field Blocks", bLayerOn);

            tnFound = treeView1.Nodes.Find("Sands", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eSAND);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eSAND, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Sands");
            LayerOnStateMap.Add("Sands", bLayerOn);

            tnFound = treeView1.Nodes.Find("Reservoirs", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eRESERVOIR);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eRESERVOIR, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Reservoirs");
            LayerOnStateMap.Add("Reservoirs", bLayerOn);

            tnFound = treeView1.Nodes.Find("County Lines", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eCOUNTYLINE);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eCOUNTYLINE, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("County Lines");
            LayerOnStateMap.Add("County Lines", bLayerOn);

            tnFound = treeView1.Nodes.Find("State Lines", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eSTATELINE);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eSTATELINE, bLayerOn, false, false);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("State Lines");
            LayerOnStateMap.Add("State Lines", bLayerOn);

            tnFound = treeView1.Nodes.Find("Land Culture", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eCULTURE);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Land Culture");
            LayerOnStateMap.Add("Land Culture", bLayerOn);

            tnFound = treeView1.Nodes.Find("Survey Abstract", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eSRVABS);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Survey Abstract");
            LayerOnStateMap.Add("Survey Abstract", bLayerOn);

            tnFound = treeView1.Nodes.Find("Township Section", true);
            bLayerOn = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eTWNSEC);
            tnFound[0].Checked = bLayerOn;
            LayerOnStateMap.Remove("Township Section");
            LayerOnStateMap.Add("Township Section", bLayerOn);

            // Same copy as in UpdateTemplateTree. Every layer now shown on counts as having data,
            // so QueryFlag returns false for it.
            List<string> keyList = new List<string>(LayerOnStateMap.Keys);
            foreach (string s in keyList)
            {
                bool bLayerHasData = false;
                LayerOnStateMap.TryGetValue(s, out bLayerHasData);
                if (LayerHasDataMap.ContainsKey(s))
                {
                    LayerHasDataMap.Remove(s);
                }
                LayerHasDataMap.Add(s, bLayerHasData);
            }
        }

        /// <summary>
        /// Returns true when the layer is not recorded as having data, and also when the key is
        /// missing, because TryGetValue then leaves false. Example: with LayerHasDataMap["Sands"]
        /// false the result is true; after a successful turn-on stores true, the result is false.
        /// The value becomes the fourth argument of SetEGLayerOn, and in
        /// onToolStripMenuItem_MouseUp a true value forces a new map layer.
        /// </summary>
        private bool QueryFlag(string strNode)
        {           
            bool bLayerHasData = false;
            LayerHasDataMap.TryGetValue(strNode, out bLayerHasData);
            return !bLayerHasData;            
        }

        /// <summary>
        /// Sets both dictionaries to false for every key. It then forces each layer off in the
        /// library and unchecks its node, except for the last three onshore layers, which are read
        /// again afterwards. Those three keep LayerHasDataMap false even when they are on, so
        /// QueryFlag stays true for them.
        /// </summary>
        public void ClearTreeSettings()
        {
            m_cEgLib.SetAppPointer(m_app);
            bool bState = false;
            // The key list is copied first because the loop removes and re-adds keys in
            // LayerOnStateMap itself. Enumerating Keys directly while doing that throws
            // InvalidOperationException.
            List<string> keyList = new List<string>(LayerOnStateMap.Keys);
            foreach (string s in keyList)
            {
                LayerOnStateMap.Remove(s);
                LayerOnStateMap.Add(s, bState);
                if (LayerHasDataMap.ContainsKey(s))
                {
                    LayerHasDataMap.Remove(s);
                }
                LayerHasDataMap.Add(s, bState);
            }
            
            TreeNode[] tnFound = treeView1.Nodes.Find("Wells", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eWELLS, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Leases", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eLEASES, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Lease Blocks", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eLEASEBLOCKS, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Pipelines", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.ePIPELINES, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Prospects", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.ePROSPECT, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Concessions", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eCONCESSIONS, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Fairways", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eFAIRWAYS, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("3 Mile Lines", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eTHREEMILES, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("8 G Lines", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.e8GLINES, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Shorelines", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eSHORELINES, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Water Depth", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eWATERDEPTHS, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Tick Marks", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eTICKMARKS, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Final Border", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eFINALBORDER, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("2D Shotpoints", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eSHOTPOINTS2D, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("3D Shotpoints", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eSHOTPOINTS3D, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("APDs", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eAPD, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Plans", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.ePLANS, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Platforms", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.ePLATFORMS, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Lease Term Data", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eLTI, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Units", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eUNIT, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Planning Area", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.ePLANAREA, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Fields", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eFIELD, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Field Blocks", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eFIELDBLK, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Sands", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eSAND, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("Reservoirs", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eRESERVOIR, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("County Lines", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eCOUNTYLINE, bState, false, false);
            tnFound[0].Checked = bState;

            tnFound = treeView1.Nodes.Find("State Lines", true);
            m_cEgLib.SetEGLayerOn(E_EG_LAYER.eSTATELINE, bState, false, false);
            tnFound[0].Checked = bState;

            // The last three onshore nodes are not forced off. They are re-read from the library,
            // and LayerOnStateMap gets the same state as the checkbox.
            tnFound = treeView1.Nodes.Find("Land Culture", true);
            // Assigning through the indexer has the same effect here as the Remove and Add pairs
            // used elsewhere.
            bState = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eCULTURE);
            tnFound[0].Checked = bState;
            LayerOnStateMap["Land Culture"] = bState;

            tnFound = treeView1.Nodes.Find("Survey Abstract", true);
            bState = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eSRVABS);
            tnFound[0].Checked = bState;
            LayerOnStateMap["Survey Abstract"] = bState;

            tnFound = treeView1.Nodes.Find("Township Section", true);
            bState = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eTWNSEC);
             
            tnFound[0].Checked = bState;
            LayerOnStateMap["Township Section"] = bState;
        }

        /// <summary>
        /// routine executes at form-load time; executes only once;
        /// associate treeview1: generate tree nodes;
        /// </summary>
        public void RefreshTree()
        {
            // Every node created below gets a checkbox. HideParentCheckBoxes removes the checkbox
            // image from the folders and roots once this method returns.
            treeView1.CheckBoxes = true;            
            bool state;

            // The library needs the application pointer before the GetEGLayerOn calls below.
            m_cEgLib.SetAppPointer(m_app);

            //check boxes for each node
            TreeNode offshore = treeView1.Nodes.Add("Offshore");

            // Name and Text are both set to the layer string. Name serves Find and the
            // dictionaries, and Text is what GetLayerIDFromString turns into a layer ID. Changing
            // one without the other breaks that link.
            TreeNode wells = offshore.Nodes.Add("Wells", "Wells");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eWELLS);
            wells.Checked = state;
            // Add throws ArgumentException if the key already exists. This is why the tree can be
            // built only once per form.
            LayerOnStateMap.Add(wells.Name, state);

            TreeNode leases = offshore.Nodes.Add("Leases", "Leases");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eLEASES);
            leases.Checked = state;
            LayerOnStateMap.Add(leases.Name, state);

            TreeNode leaseBlocks = offshore.Nodes.Add("Lease Blocks", "Lease Blocks");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eLEASEBLOCKS);
            leaseBlocks.Checked = state;
            LayerOnStateMap.Add(leaseBlocks.Name, state);

            TreeNode pipelines = offshore.Nodes.Add("Pipelines", "Pipelines");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.ePIPELINES);
            pipelines.Checked = state;
            LayerOnStateMap.Add(pipelines.Name, state);

            TreeNode prospects = offshore.Nodes.Add("Prospects", "Prospects");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.ePROSPECT);
            prospects.Checked = state;
            LayerOnStateMap.Add(prospects.Name, state);

            TreeNode concessions = offshore.Nodes.Add("Concessions", "Concessions");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eCONCESSIONS);
            concessions.Checked = state;
            LayerOnStateMap.Add(concessions.Name, state);

            TreeNode fairways = offshore.Nodes.Add("Fairways", "Fairways");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eFAIRWAYS);
            fairways.Checked = state;
            LayerOnStateMap.Add(fairways.Name, state);

            TreeNode mile3lines = offshore.Nodes.Add("3 Mile Lines", "3 Mile Lines");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eTHREEMILES);
            mile3lines.Checked = state;
            LayerOnStateMap.Add(mile3lines.Name, state);

            TreeNode g8lines = offshore.Nodes.Add("8 G Lines", "8 G Lines");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.e8GLINES);
            g8lines.Checked = state;
            LayerOnStateMap.Add(g8lines.Name, state);

            TreeNode shorelines = offshore.Nodes.Add("Shorelines", "Shorelines");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eSHORELINES);
            shorelines.Checked = state;
            LayerOnStateMap.Add(shorelines.Name, state);

            TreeNode waterdepth = offshore.Nodes.Add("Water Depth", "Water Depth");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eWATERDEPTHS);
            waterdepth.Checked = state;
            LayerOnStateMap.Add(waterdepth.Name, state);

            TreeNode tickmarks = offshore.Nodes.Add("Tick Marks", "Tick Marks");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eTICKMARKS);
            tickmarks.Checked = state;
            LayerOnStateMap.Add(tickmarks.Name, state);

            TreeNode finalBorder = offshore.Nodes.Add("Final Border", "Final Border");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eFINALBORDER);
            finalBorder.Checked = state;
            LayerOnStateMap.Add(finalBorder.Name, state);

            // The folder node is added with text only. It has no Name and no dictionary entry, and
            // Find never returns it.
            TreeNode shotPointFolder = offshore.Nodes.Add("Shot Points");
            // Create child nodes in top tree                
            // add shotpoint folder with 2D and 3D children
            TreeNode shotPoint2D = shotPointFolder.Nodes.Add("2D Shotpoints", "2D Shotpoints");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eSHOTPOINTS2D);
            shotPoint2D.Checked = state;
            LayerOnStateMap.Add(shotPoint2D.Name, state);

            TreeNode shotPoint3D = shotPointFolder.Nodes.Add("3D Shotpoints", "3D Shotpoints");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eSHOTPOINTS3D);
            shotPoint3D.Checked = state;
            LayerOnStateMap.Add(shotPoint3D.Name, state);

            // Like Shot Points, this folder and the Misc Lease Layers and Field Layers folders
            // below hold only leaf layers and have no state of their own.
            TreeNode miscWellFolder = offshore.Nodes.Add("Misc Wells Layers");
            TreeNode wellApds = miscWellFolder.Nodes.Add("APDs", "APDs");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eAPD);
            wellApds.Checked = state;
            LayerOnStateMap.Add(wellApds.Name, state);

            TreeNode wellPlans = miscWellFolder.Nodes.Add("Plans", "Plans");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.ePLANS);
            wellPlans.Checked = state;
            LayerOnStateMap.Add(wellPlans.Name, state);

            TreeNode wellPlatforms = miscWellFolder.Nodes.Add("Platforms", "Platforms");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.ePLATFORMS);
            wellPlatforms.Checked = state;
            LayerOnStateMap.Add(wellPlatforms.Name, state);

            TreeNode miscLeaseFolder = offshore.Nodes.Add("Misc Lease Layers");
            TreeNode leaseTermData = miscLeaseFolder.Nodes.Add("Lease Term Data", "Lease Term Data");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eLTI);
            leaseTermData.Checked = state;
            LayerOnStateMap.Add(leaseTermData.Name, state);

            TreeNode leaseUnits = miscLeaseFolder.Nodes.Add("Units", "Units");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eUNIT);
            leaseUnits.Checked = state;
            LayerOnStateMap.Add(leaseUnits.Name, state);

            TreeNode leaseArea = miscLeaseFolder.Nodes.Add("Planning Area", "Planning Area");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.ePLANAREA);
            leaseArea.Checked = state;
            LayerOnStateMap.Add(leaseArea.Name, state);

            TreeNode fieldsFolder = offshore.Nodes.Add("Field Layers");
            TreeNode fields = fieldsFolder.Nodes.Add("Fields", "Fields");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eFIELD);
            fields.Checked = state;
            LayerOnStateMap.Add(fields.Name, state);

            TreeNode fieldBlocks = fieldsFolder.Nodes.Add("Field Blocks", "Field Blocks");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eFIELDBLK);
            fieldBlocks.Checked = state;
            LayerOnStateMap.Add(fieldBlocks.Name, state);

            TreeNode sands = fieldsFolder.Nodes.Add("Sands", "Sands");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eSAND);
            sands.Checked = state;
            LayerOnStateMap.Add(sands.Name, state);

            TreeNode reservoirs = fieldsFolder.Nodes.Add("Reservoirs", "Reservoirs");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eRESERVOIR);
            reservoirs.Checked = state;
            LayerOnStateMap.Add(reservoirs.Name, state);

            // Second root. Offshore was added first, so it is Nodes[0], where TreeView_Load starts
            // HideParentCheckBoxes.
            TreeNode onshore = treeView1.Nodes.Add("Onshore");

            TreeNode onshoreCountyLines = onshore.Nodes.Add("County Lines", "County Lines");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eCOUNTYLINE);
            onshoreCountyLines.Checked = state;
            LayerOnStateMap.Add(onshoreCountyLines.Name, state);

            TreeNode onshoreStateLines = onshore.Nodes.Add("State Lines", "State Lines");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eSTATELINE);
            onshoreStateLines.Checked = state;
            LayerOnStateMap.Add(onshoreStateLines.Name, state);

            TreeNode onshoreLandCulture = onshore.Nodes.Add("Land Culture", "Land Culture");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eCULTURE);
            onshoreLandCulture.Checked = state;
            LayerOnStateMap.Add(onshoreLandCulture.Name, state);

            TreeNode onshoreAbstract = onshore.Nodes.Add("Survey Abstract", "Survey Abstract");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eSRVABS);
            onshoreAbstract.Checked = state;
            LayerOnStateMap.Add(onshoreAbstract.Name, state);

            TreeNode onshoreTownship = onshore.Nodes.Add("Township Section", "Township Section");
            state = m_cEgLib.GetEGLayerOn(E_EG_LAYER.eTWNSEC);
            onshoreTownship.Checked = state;
            LayerOnStateMap.Add(onshoreTownship.Name, state);

            // Repaints the form and the tree so the initial checkbox states appear at once.
            this.Refresh();
            treeView1.Update();
        }

        /// <summary>
        /// A double click on a layer node opens the configuration dialog directly, after setting
        /// which context menu items are enabled. It acts on currSelTreeNode and m_currSelLayer,
        /// which only the single-click handler sets. If no layer node was clicked before,
        /// currSelTreeNode is null and reading Checked throws NullReferenceException.
        /// </summary>
        private void treeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // check if top tree nodes
            string strNodeCaption = e.Node.Text;
            // The two roots are checked by caption, because they have no layer ID and no
            // dictionary entry.
            if (strNodeCaption == "Offshore" || strNodeCaption == "Onshore")
            {
                return;
            }

            // Creates a throwaway EgAppExt only to read its ID, then looks up the running
            // extension with that ID. If the extension is not loaded, the as cast yields null and
            // reading TempLevel throws NullReferenceException.
            EgAppExt egAppExt = m_app.FindExtensionByCLSID(new EgAppExt().ID) as EgAppExt;
            // Rebuild is offered only at the inspect template level.
            if (egAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
            {
                rebuildToolStripMenuItem.Enabled = true;
            }
            else
            {
                rebuildToolStripMenuItem.Enabled = false;
            }


            // check current node
            if (currSelTreeNode.Checked == true)
            {
                // if selected layer is on
                onToolStripMenuItem.Enabled = false;
                offToolStripMenuItem.Enabled = true;
            }

            // Exactly one of these two blocks runs, because Checked does not change between them.
            // Only the action that would change the layer's state is left enabled, and that
            // matters for the next time the context menu is shown.
            if (currSelTreeNode.Checked == false)
            {
                // if selected layer is off
                onToolStripMenuItem.Enabled = true;
                offToolStripMenuItem.Enabled = false;
            }
            
            // Passes the tree event's arguments through, because TreeNodeMouseClickEventArgs
            // derives from MouseEventArgs. The configure handler ignores both arguments.
            configureToolStripMenuItem_MouseUp(sender, e);
            
        }
        /// <summary>
        /// send the node to the EGWrapper,converting the string to layerID
        /// do this for mouse clicks on tree
        /// </summary>
        public void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // check if top tree nodes
            string strNodeCaption = e.Node.Text;
            // An early return here leaves currSelTreeNode and m_currSelLayer as the previous click
            // set them.
            if (strNodeCaption == "Offshore" || strNodeCaption == "Onshore")
            {
                return;
            }

            m_cEgLib.SetAppPointer(m_app);

            // eBEGIN serves as the no-layer value. Every menu handler tests for it before doing
            // anything.
            E_EG_LAYER eLayer = E_EG_LAYER.eBEGIN;
            //translate the node caption to the layerID, or to the unknown layer

            EgSettings.CEgSettings cCommon = new EgSettings.CEgSettings();

            // Node text is used as the layer name, so folder captions fall through to eBEGIN.
            eLayer = cCommon.GetLayerIDFromString(strNodeCaption);
            // The layer and node are stored for both mouse buttons, before any menu is shown. This
            // is how the On, Off, Configuration and Rebuild handlers know their target.
            m_currSelLayer = eLayer;

            currSelTreeNode = e.Node;

            EgAppExt egAppExt = m_app.FindExtensionByCLSID(new EgAppExt().ID) as EgAppExt;

            // Folder nodes and any caption that GetLayerIDFromString does not recognise end here
            // without any change.
            if (eLayer != E_EG_LAYER.eBEGIN)
            {
                // A left click acts only when the checkbox no longer matches the recorded state; a
                // click on the label leaves them equal. Example: LayerOnStateMap["Wells"] is false
                // and the node now shows checked, so the entry becomes true and the On handler
                // runs.
                if (e.Button == MouseButtons.Left)
                {
                    bool bPrevState = false;
                    LayerOnStateMap.TryGetValue(e.Node.Name, out bPrevState);
                    if (bPrevState != e.Node.Checked)
                    {
                        // Only if the user has chnaged the check state of the checkbox
                        // Remove this layer and place the last state of correct layer
                        LayerOnStateMap.Remove(e.Node.Name);
                        // The new state is recorded before the On or Off handler runs. Each
                        // handler writes the same value again.
                        LayerOnStateMap.Add(e.Node.Name, e.Node.Checked);
                        
                        // update on-off according to checkbox state of clicked node
                        if (e.Node.Checked == true)
                        {
                            // Acts as a return channel: onToolStripMenuItem_MouseUp sets it to
                            // false when the bounds dialog is cancelled or SetEGLayerOn fails. At
                            // external level it also sets it to false after adding the layer, so
                            // this path then unchecks the node and turns the library layer off
                            // again.
                            m_bCurrentLayerOn = true;
                            onToolStripMenuItem_MouseUp(sender, null);
                            // Means user wanted a layer on but could not add it
                            // Eg.: In case of complete onshore layer list
                            if (m_bCurrentLayerOn == false)
                            {
                                e.Node.Checked = false;
                                LayerOnStateMap.Remove(e.Node.Name);
                                LayerOnStateMap.Add(e.Node.Name, false);
                                // Uses the two-argument SetEGLayerOn form, as the Off handler
                                // does, to put the library back in step with the unchecked node.
                                m_cEgLib.SetEGLayerOn(m_currSelLayer, false);
                                return;
                            }
                        }
                        else if (e.Node.Checked == false)
                        {
                            // The menu handlers ignore their MouseEventArgs, so null is passed.
                            offToolStripMenuItem_MouseUp(sender, null);
                        }
                        // Returning here skips the right-button branch, which runs only when the
                        // click was not a left click.
                        return;
                    }    
                }

                // pop-up context menu
                else if (e.Button == MouseButtons.Right)
                {
                    // Same enabling rules as the double-click handler, applied before the menu is
                    // shown.
                    if (egAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                    {
                        rebuildToolStripMenuItem.Enabled = true;
                    }
                    else
                    {
                        rebuildToolStripMenuItem.Enabled = false;
                    }


                    // check current node
                    if (currSelTreeNode.Checked == true)
                    {
                        // if selected layer is on
                        onToolStripMenuItem.Enabled = false;
                        offToolStripMenuItem.Enabled = true;
                    }

                    if (currSelTreeNode.Checked == false)
                    {
                        // if selected layer is off
                        onToolStripMenuItem.Enabled = true;
                        offToolStripMenuItem.Enabled = false;
                    }
                    // The menu is shown at the click point, in the tree's own coordinates, and
                    // targets the node just stored in currSelTreeNode.
                    contextMenuStrip1.Show(treeView1, e.Location);
                }
            }
        }

        /// <summary>
        /// Opens the library's configuration dialog for the selected layer. At inspect level a
        /// confirmed dialog also regenerates the map layer, so the change shows at once.
        /// </summary>
        private void configureToolStripMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            // Config_Dialog returns false when the dialog is not confirmed, and then nothing else
            // happens. Clicks on roots or folders leave m_currSelLayer at eBEGIN, so the dialog is
            // never opened for them.
            bool bOK = false;
            if (m_currSelLayer != E_EG_LAYER.eBEGIN)
            {
                m_cEgLib.SetAppPointer(m_app);
                bOK = m_cEgLib.Config_Dialog(m_currSelLayer);
                if (bOK == true)
                {
                    EgAppExt egAppExt = m_app.FindExtensionByCLSID(new EgAppExt().ID) as EgAppExt;
                    if (egAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                    {
                        // Regenerates the map layer so the changed configuration takes effect in
                        // the document.
                        CreateMXDLayer(m_currSelLayer);
                    }
                }
            }
        }

        /// <summary>
        /// Marks the layer off in the map, the library and the checkbox. At inspect level it also
        /// hides the first map layer whose name contains the layer's string, then refreshes the
        /// view and table of contents.
        /// </summary>
        private void offToolStripMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_currSelLayer != E_EG_LAYER.eBEGIN)
            {
                // The recorded state is updated first, so the click handler's next comparison sees
                // this node as off.
                LayerOnStateMap.Remove(currSelTreeNode.Name);
                LayerOnStateMap.Add(currSelTreeNode.Name, false);

                m_cEgLib.SetAppPointer(m_app);                
                // The two-argument form differs from the four-argument call used to turn a layer
                // on.
                m_cEgLib.SetEGLayerOn(m_currSelLayer, false);
                currSelTreeNode.Checked = false;

                EgAppExt egAppExt = m_app.FindExtensionByCLSID(new EgAppExt().ID) as EgAppExt;
                if (egAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                {
                    IMxDocument pIMxDoc = m_app.Document as IMxDocument;
                    ILayer pCurrLayer = null;          
                    // Only the focus map's top-level layers are searched. Matching is by
                    // substring, so the first layer whose name contains the layer string is hidden
                    // and any later matches are left as they are.
                    for (int i = 0; i < pIMxDoc.FocusMap.LayerCount; i++)
                    {
                        pCurrLayer = pIMxDoc.FocusMap.get_Layer(i);
                        string sName = EgSettings.CEgSettings.GetLayerStringFromID(m_currSelLayer);
                        if (pCurrLayer.Name.Contains(sName))
                        {
                            if (pCurrLayer != null)
                            {
                                if (pCurrLayer.Visible == true)
                                {
                                    pCurrLayer.Visible = false;
                                }
                                // Marks the view contents as changed, redraws the map and
                                // refreshes the table of contents, so the hidden layer disappears
                                // from both.
                                pIMxDoc.ActiveView.ContentsChanged();
                                pIMxDoc.ActiveView.Refresh();
                                pIMxDoc.UpdateContents();
                                // Returning after the first match stops the search. If nothing
                                // matches, the library state and checkbox are already off, and the
                                // map is left untouched.
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns the selected layer on. At GTG level the user first picks map bounds, and
        /// cancelling sets m_bCurrentLayerOn to false so the click handler reverts the checkbox. On
        /// success at inspect level, the existing map layer is shown or a new one is created.
        /// </summary>
        private void onToolStripMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            bool bFoundLayerInDoc = false;
            if (m_currSelLayer != E_EG_LAYER.eBEGIN)
            {
                EgAppExt egAppExt = m_app.FindExtensionByCLSID(new EgAppExt().ID) as EgAppExt;

                // The entry is set to true before any dialog appears. Nothing in this method
                // restores it on the early returns below; only the click handler does, through
                // m_bCurrentLayerOn.
                LayerOnStateMap.Remove(currSelTreeNode.Name);
                LayerOnStateMap.Add(currSelTreeNode.Name, true);

                if (egAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eExternal)//for ExG/GtG
                {
                    m_cEgLib.SaveSettingsForExternalMap(C_EXTERNAL_SETTINGS.ToCharArray());// THIS IS A MUST
                    // Modal chooser owned by this form. Its radio buttons decide in
                    // PrepareForExternalMap which bounds are used.
                    ExternalMapBoundChooser extMap = new ExternalMapBoundChooser();
                    DialogResult ret = extMap.ShowDialog(this);

                    bool bCancelled = false;
                    if (ret == DialogResult.OK)
                    {
                        // PrepareForExternalMap returns false only when the user-bound dialog is
                        // cancelled. Any other outcome counts as ready.
                        if (PrepareForExternalMap(extMap) == false)
                        {
                            // User Pressed Cancel on External User Chooser
                            // Do not check If not sure it will operate properly
                            // This is only for GTG

                            bCancelled = true;
                        }
                    }
                    else
                    {
                        // User Pressed Cancel on External Map Bound Chooser
                        bCancelled = true;
                    }

                    if (bCancelled)
                    {
                        m_bCurrentLayerOn = false;
                        return;
                    }
                }

                m_cEgLib.SetAppPointer(m_app);                               
                // Read once, before LayerHasDataMap changes below. It is then used both in the
                // library call and to decide whether a new map layer is needed.
                bool bQueryState = QueryFlag(currSelTreeNode.Name);
                bool bOK;
                bOK = m_cEgLib.SetEGLayerOn(m_currSelLayer, true, true, bQueryState);
                // On failure, the checkbox and LayerHasDataMap stay as they were here. The click
                // handler reverts the node through m_bCurrentLayerOn.
                if (!bOK)
                {
                    // Very Important;                   
                    m_bCurrentLayerOn = false;
                    return;
                }
                currSelTreeNode.Checked = true;
                // Records that the layer now has data, so QueryFlag returns false for it from now
                // on.
                LayerHasDataMap.Remove(currSelTreeNode.Name);
                LayerHasDataMap.Add(currSelTreeNode.Name, true);
                if (egAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eInspect)
                {
                    IMxDocument pIMxDoc = m_app.Document as IMxDocument;
                    ILayer pCurrLayer = null;         
                    // The same top-level substring search as in the Off handler, but it shows the
                    // first matching layer and then stops.
                    for (int i = 0; i < pIMxDoc.FocusMap.LayerCount; i++)
                    {
                        pCurrLayer = pIMxDoc.FocusMap.get_Layer(i);
                        string sName = EgSettings.CEgSettings.GetLayerStringFromID(m_currSelLayer);
                        if (pCurrLayer.Name.Contains(sName))
                        {                                                        
                            if (pCurrLayer != null)
                            {
                                if (pCurrLayer.Visible == false)
                                {
                                    pCurrLayer.Visible = true;
                                }
                                pIMxDoc.ActiveView.ContentsChanged();
                                pIMxDoc.ActiveView.Refresh();
                                pIMxDoc.UpdateContents();
                                // after this operation, layer created successfully
                                bFoundLayerInDoc = true;
                                break; //jump out of this for loop
                            }
                        }
                    }

                    // A layer that had no data before this call gets a new map layer even if a
                    // matching one was found. Example: the first time Sands is turned on,
                    // QueryFlag gives true and CreateMXDLayer runs. Next time it gives false and
                    // the existing layer is just made visible.
                    if (bQueryState == true)
                    {
                        bFoundLayerInDoc = false;
                    }

                    if (bFoundLayerInDoc == false)
                    {
                        CreateMXDLayer(m_currSelLayer);

                        // After the border layer is created, the view zooms to the border's bounds
                        // if a bounds file for this map exists.
                        if (m_currSelLayer == E_EG_LAYER.eFINALBORDER)
                        {
                            // Zoom to the min-x... of selected border
                            double dMinx = 0;
                            double dMiny = 0;
                            double dMaxx = 0;
                            double dMaxy = 0;
                            // The bounds file is located from the registry work path and the focus
                            // map's name. Example: with work path C:\Work and a map named Layers,
                            // the file is C:\Work\MXD Files\Shapefiles_Layers\FileFbdrBounds.txt.
                            string sWorkPath = SysaRix.EgUtRegistry.S_GetRegistry(SysaRix.EgUtRegistry.WorkPath, SysaRix.EgUtRegistry.WorkKey, true);
                            string sDocName = pIMxDoc.FocusMap.Name;
                            string sTxtPath = sWorkPath + "\\MXD Files\\Shapefiles_" + sDocName + "\\FileFbdrBounds.txt";
                            if (System.IO.File.Exists(sTxtPath))
                            {
                                using (System.IO.StreamReader streamReader = System.IO.File.OpenText(sTxtPath))
                                {
                                    string line;
                                    // Each line is split on single spaces into a name and a value;
                                    // lines with fewer than two parts are skipped. Names are
                                    // matched with Contains, and a later line overrides an earlier
                                    // one. Two spaces in a row leave an empty second part,
                                    // TryParse fails, and the value becomes 0.
                                    while ((line = streamReader.ReadLine()) != null)
                                    {
                                        char[] delimiter = { ' ' };
                                        string[] sData = line.Split(delimiter);
                                        if (sData.Length >= 2)
                                        {
                                            string sVar = sData[0];
                                            string sVal = sData[1];
                                            if (sVar.Contains("FINALBORDER_BOUNDS_MINX"))
                                            {
                                                double.TryParse(sVal, out dMinx);
                                            }
                                            if (sVar.Contains("FINALBORDER_BOUNDS_MINY"))
                                            {
                                                double.TryParse(sVal, out dMiny);
                                            }
                                            if (sVar.Contains("FINALBORDER_BOUNDS_MAXX"))
                                            {
                                                double.TryParse(sVal, out dMaxx);
                                            }
                                            if (sVar.Contains("FINALBORDER_BOUNDS_MAXY"))
                                            {
                                                double.TryParse(sVal, out dMaxy);
                                            }
                                        }
                                    }
                                }
                            }
                            {
                                // Zooming depends only on a nonzero min x. A missing file or a min
                                // x of exactly 0 leaves the view extent unchanged.
                                if (dMinx != 0)
                                {
                                    // The full-extent envelope is overwritten with the file's
                                    // bounds and then grown by 1.2 around its centre. Example: a
                                    // box 10 units wide becomes 12 wide, one unit more on each
                                    // side.
                                    IEnvelope env = pIMxDoc.ActiveView.FullExtent;
                                    env.XMin = dMinx;
                                    env.YMin = dMiny;
                                    env.XMax = dMaxx;
                                    env.YMax = dMaxy;
                                    env.Expand(1.2, 1.2, true);
                                    pIMxDoc.ActiveView.Extent = env;
                                }
                            }
                        }
                    }
                }
                else if (egAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eExternal)
                {
                    // At external level the layer is added, and the flag is set to false even
                    // though this succeeded. The click handler's use of that flag is described
                    // there.
                    AddLayerToExternalMap();
                    m_bCurrentLayerOn = false;
                }
            }
        }

        /// <summary>
        /// Asks the library to rebuild the selected layer and, if that succeeds, creates its map
        /// layer again. There is no eBEGIN check here. The menu item is enabled only at inspect
        /// level, and the dialog handlers set it before the menu opens.
        /// </summary>
        private void rebuildToolStripMenuItem_MouseUp(object sender, MouseEventArgs e)
        {
            m_cEgLib.SetAppPointer(m_app);
            bool bOK;
            bOK = m_cEgLib.Rebuild(m_currSelLayer, true);
            if (bOK)
            {
                //- Add-layer code --------------------------------------------------------------------
                CreateMXDLayer(m_currSelLayer);
            }
        }

        /// <summary>
        /// Every map-layer creation in this form goes through here. The converter comes from an
        /// extension found by a fixed CLSID. It gets the application before ConvertSingleLayer
        /// runs. If that extension is not loaded, the as cast yields null and the next line throws
        /// NullReferenceException.
        /// </summary>
        private void CreateMXDLayer(E_EG_LAYER eLayer)
        {
            UID pUID = new UIDClass();
            pUID.Value = "{bdd92572-5641-470a-b7ce-89e9843642c2}";
            CybeVexAppExt pMxdBldrExt = m_app.FindExtensionByCLSID(pUID) as CybeVexAppExt;
            EgMxdConverter cMxdConverter = pMxdBldrExt.MxdConverter;
            cMxdConverter.APP = m_app; 
            cMxdConverter.ConvertSingleLayer(eLayer);
        }

        /// <summary>
        /// Writes diagnostics about the current view: it shows the full extent's false origin,
        /// units and domain in message boxes, then logs the view extent before and after projecting
        /// it. The projected and transformation objects created from the two numeric codes are not
        /// kept. Requires CurrApp to be set, because m_hookHelper supplies the view.
        /// </summary>
        public void ProjectEx1()
        {
            EgLog log = new EgLog();
            log.LogMsg("\r\n In function public void ProjectEx1", 0);
            IEnvelope pExtent = m_hookHelper.ActiveView.Extent;
            IEnvelope pFullExtent = m_hookHelper.ActiveView.FullExtent;
            ISpatialReferenceFactory sprf = new SpatialReferenceEnvironmentClass();
            ISpatialReference pGeoCS = sprf.CreateGeographicCoordinateSystem((int)esriSRGeoCSType.esriSRGeoCS_WGS1984);
            sprf.CreateProjectedCoordinateSystem(102008);
            sprf.CreateGeoTransformation(1181);
            ISpatialReference pSpatialRef = pFullExtent.SpatialReference;
            double dFalseX, dFalseY, dXYUnits;
            pSpatialRef.GetFalseOriginAndUnits(out dFalseX, out dFalseY, out dXYUnits);
            MessageBox.Show("high precision coordinate grid definition:\nfalse x: " + dFalseX + ", false y: " + dFalseY + ", scale factor: " + dXYUnits);
            double dXMin, dXMax, dYMin, dYMax;
            pSpatialRef.GetDomain(out dXMin, out dXMax, out dYMin, out dYMax);
            MessageBox.Show("Domain : " + dXMin + ", " + dXMax + ", " + dYMin + ", " + dYMax);
            string sReport = "Print envelope coordinates before projection:\n" + pExtent.XMin + " , " + pExtent.YMin + " , " + pExtent.XMax + " , " + pExtent.YMax + "\n\n\n";
            IGeometry2 pGeom = pExtent as IGeometry2;
            // ProjectEx changes pGeom in place, and pGeom is the same object as pExtent, so the
            // second report reads the projected values.
            pGeom.ProjectEx(pGeoCS, esriTransformDirection.esriTransformReverse, null, false, 0, 0);
            sReport = sReport + "Print envelope coordinates after projection:\n" + pExtent.XMin + " , " + pExtent.YMin + " , " + pExtent.XMax + " , " + pExtent.YMax;
            log.LogMsg(sReport, 0);
        }

        /// <summary>
        /// Produces lower-left and upper-right bounds and passes them to the library's external
        /// inspect call. User-typed values are taken as already in lat/long. The view or full
        /// extent is projected to a NAD 1927 geographic system. Returns false only when the
        /// user-bound dialog is cancelled; otherwise it returns true.
        /// </summary>
        private bool PrepareForExternalMap(ExternalMapBoundChooser extMap)
        {
            IEnvelope pExtent = m_hookHelper.ActiveView.Extent;
            IEnvelope pFullExtent = m_hookHelper.ActiveView.FullExtent;
            IEnvelope pUserEnv = new EnvelopeClass();
            m_cEgLib.SetAppPointer(m_app);
            bool bBoundsReady = false;
            IGeometry2 pGeom;
            if (extMap.radioUser.Checked)
            {
                ExternalMapUserBound userBound = new ExternalMapUserBound();
                if (userBound.ShowDialog(this) == DialogResult.OK)
                {
                    pUserEnv.YMin = Convert.ToDouble(userBound.textBox_LL_LAT.Text);
                    pUserEnv.YMax = Convert.ToDouble(userBound.textBox_UR_LAT.Text);
                    pUserEnv.XMin = Convert.ToDouble(userBound.textBox_LL_LON.Text);
                    pUserEnv.XMax = Convert.ToDouble(userBound.textBox_UR_LON.Text);
                    pGeom = pUserEnv as IGeometry2;
                    bBoundsReady = true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // pPrevious now refers to the same envelope as pExtent. If the viewport branch
                // projects that envelope below, the projected values show through pPrevious as
                // well.
                pPrevious = pExtent;
                ISpatialReferenceFactory sprf = new SpatialReferenceEnvironmentClass();
                // The transformation created from this code is not kept or passed to ProjectEx
                // below.
                sprf.CreateGeoTransformation(1184);
                ISpatialReference pNad27 = sprf.CreateGeographicCoordinateSystem((int)esriSRGeoCSType.esriSRGeoCS_NAD1927);
                if (extMap.radioViewPort.Checked)
                {
                    pGeom = pExtent as IGeometry2;
                }
                else
                {
                    pGeom = pFullExtent as IGeometry2;
                }
                // The chosen envelope is projected in place with no explicit transformation, so
                // its coordinates become NAD 1927 longitude and latitude.
                pGeom.ProjectEx(pNad27, esriTransformDirection.esriTransformReverse, null, false, 0, 0);
                bBoundsReady = true;
            }

            if (bBoundsReady)
            {
                double dLLlong = pGeom.Envelope.XMin;
                double dLLlat = pGeom.Envelope.YMin;
                double dURlong = pGeom.Envelope.XMax;
                double dURlat = pGeom.Envelope.YMax;
                // Clamps the box to the dataset's limits before it is logged and sent to the
                // library.
                ValidateBoundary(ref dLLlong, ref dLLlat, ref dURlong, ref dURlat);
                string sReport = "Print envelope coordinates after projection:\n" + dLLlong + " , " + dLLlat + " , " + dURlong + " , " + dURlat;
                EgLog log = new EgLog();
                log.LogMsg("\r\n In function PrepareForExternalMap\r\n", 0);
                log.LogMsg(sReport, 0);
                // The library call takes latitude before longitude for each corner, the reverse of
                // the envelope's X/Y order.
                m_cEgLib.Inspect_ExternalMXD(dLLlat, dLLlong, dURlat, dURlong, 115);
            }
            return true;
        }

        /// <summary>
        /// Clamps a lat/long box to the limits of the selected layer's dataset. It starts from
        /// longitude -111 to -74 and latitude 17 to 43. The dataset name comes from the first USET
        /// entry of the first POST entry in the layer's external settings. A matching row in
        /// DatasetBoundary.txt then replaces the default limits. An empty POST_LIST or USET_LIST
        /// makes the [0] index throw ArgumentOutOfRangeException.
        /// </summary>
        private void ValidateBoundary(ref double dLLlong, ref double dLLlat, ref double dURlong, ref double dURlat)
        {
            double dMinLong = -111;
            double dMinLat = 17;
            double dMaxLong = -74;
            double dMaxLat = 43;
            UID pUID = new UIDClass();
            pUID.Value = "{9858f26b-d299-4035-a3bf-6ffdcfbb8998}";
            // Here the extension is found through a fixed CLSID string, not through new
            // EgAppExt().ID as elsewhere. A null result makes the next line throw.
            EgAppExt egAppExt = m_app.FindExtensionByCLSID(pUID) as EgAppExt;
            EgSettings.CEgSettingsManager settingsManager = egAppExt.SettingsManager;
            string sWorkPath = SysaRix.EgUtRegistry.S_GetRegistry(SysaRix.EgUtRegistry.WorkPath, SysaRix.EgUtRegistry.WorkKey, true);
            string sSettingsFile = sWorkPath + "\\savefiles\\ExternalSettings.mpi";
            // Reloads the settings from the file that the external map flow saves under the
            // savefiles folder, so the DATASET read below reflects the current external settings.
            settingsManager.ReadNewSettings(sSettingsFile);
            EgSettings.CEgSettings layerSettings = settingsManager.GetLayerSettings(m_currSelLayer);
            List<string> postList = new List<string>();
            postList.Clear();
            layerSettings.GetListString("POST_LIST", postList);
            List<string> usetList = new List<string>();
            usetList.Clear();
            layerSettings.GetListString(postList[0] + "\\USET_LIST", usetList);
            string sUsetKey = postList[0] + "\\" + usetList[0];
            string sDataset = "";
            layerSettings.GetString(sUsetKey + "\\DATASET", ref sDataset);
            string sHomePath = SysaRix.EgUtRegistry.S_GetRegistry(SysaRix.EgUtRegistry.HomePath, SysaRix.EgUtRegistry.HomeKey, false);
            string sBoundaryFile = sHomePath + "\\Template\\DatasetBoundary.txt";
            string line = null;
            if (System.IO.File.Exists(sBoundaryFile))
            {
                System.IO.StreamReader streamReader = System.IO.File.OpenText(sBoundaryFile);
                // Rows are expected as name, min long, min lat, max long and max lat, separated by
                // single spaces. An empty line ends the search. A row with any other number of
                // parts shows Internal Error and stops, leaving the defaults. Names are compared
                // case-insensitively.
                while ((line = streamReader.ReadLine()) != null)
                {
                    if (line == "")
                    {
                        break;
                    }
                    char[] delimiter = { ' ' };
                    string[] sData = line.Split(delimiter);
                    if (sData.Length != 5)
                    {
                        MessageBox.Show("Internal Error");
                        break;
                    }
                    if (sData[0].ToUpper() == sDataset.ToUpper())
                    {
                        dMinLong = Convert.ToDouble(sData[1]);
                        dMinLat = Convert.ToDouble(sData[2]);
                        dMaxLong = Convert.ToDouble(sData[3]);
                        dMaxLat = Convert.ToDouble(sData[4]);
                        break;
                    }
                }
                streamReader.Close();
            }

            // Only the lower-left corner is raised and the upper-right corner lowered. Example
            // with the defaults: a lower-left latitude of 10 becomes 17, and an upper-right
            // longitude of -70 becomes -74. Values already inside the limits are kept.
            if (dLLlong < dMinLong)
            {
                dLLlong = dMinLong;
            }
            if (dLLlat < dMinLat)
            {
                dLLlat = dMinLat;
            }
            if (dURlong > dMaxLong)
            {
                dURlong = dMaxLong;
            }
            if (dURlat > dMaxLat)
            {
                dURlat = dMaxLat;
            }
        }

        /// <summary>
        /// Records the node as on, checks it and creates a map layer for the selected layer each
        /// time it is called, without searching the document first. It does nothing while
        /// m_currSelLayer is eBEGIN.
        /// </summary>
        private void AddLayerToExternalMap()
        {
            bool bFoundLayerInDoc = false;
            if (m_currSelLayer != E_EG_LAYER.eBEGIN)
            {
                LayerOnStateMap.Remove(currSelTreeNode.Name);
                LayerOnStateMap.Add(currSelTreeNode.Name, true);

                m_cEgLib.SetAppPointer(m_app);
                currSelTreeNode.Checked = true;
                if (bFoundLayerInDoc == false)
                {
                    CreateMXDLayer(m_currSelLayer);
                }
            }
        }

        /// <summary>
        /// Makes sLayer a name that no top-level layer of the focus map has. On an exact match it
        /// increments the counter, builds "Eg " plus the layer string plus the counter, and checks
        /// again. Example: with layer string S and map layers named X and "Eg S1", a call with X
        /// and 0 tries "Eg S1", finds it, and ends with "Eg S2". The recursion depth equals the
        /// number of taken names met.
        /// </summary>
        private void CreateLayerNameForExternalMap(ref string sLayer, int nCounter, E_EG_LAYER eLayer)
        {
            IMxDocument pIMxDoc = m_app.Document as IMxDocument;
            ILayer pCurrLayer = null;            
            bool bFound = false;
            for (int i = 0; i < pIMxDoc.FocusMap.LayerCount; i++)
            {
                pCurrLayer = pIMxDoc.FocusMap.get_Layer(i);              
                if (pCurrLayer.Name == sLayer)
                {
                    if (pCurrLayer != null)
                    {
                        bFound = true;
                        break;
                    }
                }
            }
            if (bFound == true)
            {
                // Generate new name
                nCounter++;
                string sName = EgSettings.CEgSettings.GetLayerStringFromID(eLayer);
                sLayer = "Eg " + sName + nCounter;
                CreateLayerNameForExternalMap(ref sLayer, nCounter, eLayer);
            }
        }

        /// <summary>
        /// Runs the external flow without a click: it asks for bounds, turns the library layer on,
        /// records the data and adds the map layer. At external level it then sets both
        /// m_bCurrentLayerOn and the node's LayerOnStateMap entry back to false, while the checkbox
        /// stays checked. At other levels it only turns the layer on in the library and checks the
        /// node.
        /// </summary>
        private void PopulateExternalData()
        {
            if (m_currSelLayer != E_EG_LAYER.eBEGIN)
            {
                EgAppExt egAppExt = m_app.FindExtensionByCLSID(new EgAppExt().ID) as EgAppExt;

                LayerOnStateMap.Remove(currSelTreeNode.Name);
                LayerOnStateMap.Add(currSelTreeNode.Name, true);
                if (egAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eExternal)//for ExG/GtG
                {
                    // Saved before the bounds dialog opens, as in the On handler. The name matches
                    // the base name of the .mpi file that ValidateBoundary reads.
                    m_cEgLib.SaveSettingsForExternalMap(C_EXTERNAL_SETTINGS.ToCharArray());// THIS IS A MUST
                    ExternalMapBoundChooser extMap = new ExternalMapBoundChooser();
                    DialogResult ret = extMap.ShowDialog(this);

                    bool bCancelled = false;
                    if (ret == DialogResult.OK)
                    {
                        if (PrepareForExternalMap(extMap) == false)
                        {
                            // User Pressed Cancel on External User Chooser
                            // Do not check If not sure it will operate properly
                            // This is only for GTG

                            bCancelled = true;
                        }
                    }
                    else
                    {
                        // User Pressed Cancel on External Map Bound Chooser
                        bCancelled = true;
                    }

                    if (bCancelled)
                    {
                        m_bCurrentLayerOn = false;
                        return;
                    }
                }

                m_cEgLib.SetAppPointer(m_app);
                bool bOK;
                // QueryFlag is read before LayerHasDataMap is set to true below, so a layer not
                // yet known to have data is passed true.
                bOK = m_cEgLib.SetEGLayerOn(m_currSelLayer, true, true, QueryFlag(currSelTreeNode.Name));
                if (!bOK)
                {
                    // Very Important;                   
                    m_bCurrentLayerOn = false;
                    return;
                }
                currSelTreeNode.Checked = true;
                LayerHasDataMap.Remove(currSelTreeNode.Name);
                LayerHasDataMap.Add(currSelTreeNode.Name, true);
                if (egAppExt.TempLevel == EgAppExt.E_TEMPLATE_LEVEL.eExternal)
                {
                    AddLayerToExternalMap();
                    m_bCurrentLayerOn = false;
                    LayerOnStateMap.Remove(currSelTreeNode.Name);
                    LayerOnStateMap.Add(currSelTreeNode.Name, false);
                }
            }
        }

        /// <summary>
        /// Removes the checkbox image from every node that has children: the two roots and the
        /// folders. Leaf layer nodes keep theirs. It walks the sibling chain from node and recurses
        /// into each first child. For the Offshore root both conditions match, so its subtree is
        /// walked twice, with the same result.
        /// </summary>
        private void HideParentCheckBoxes(TreeNode node)
        {            
            for (TreeNode source = node; source != null; source = source.NextNode)
            {
                if (source.Text.Contains("Offshore"))
                {
                    // State image index 0 means no state image, so the checkbox disappears while
                    // the node itself stays.
                    SetNodeStateImageIndex(source, 0);
                    HideParentCheckBoxes(source.FirstNode);
                }
                if (source.FirstNode != null)
                {
                    SetNodeStateImageIndex(source, 0);
                    HideParentCheckBoxes(source.FirstNode);
                }
            }
        }

        /// <summary>
        /// Sets or clears the tree item's extended disabled flag, which shows the node greyed.
        /// </summary>
        public static void GrayNode(TreeNode node, bool gray)
        {
            SetNodeStateEx(node, Win32.TVIS_EX_DISABLED, gray);
        }

        /// <summary>
        /// Sets only the state-image bits of one tree item. TVIF_HANDLE selects the item by its
        /// handle, and TVIF_STATE with a stateMask of 0xF000 limits the change to bits 12 to 15.
        /// Example: index 2 becomes 0x2000, and index 0 clears the bits, hiding the checkbox.
        /// Reading node.Handle creates the item handle if needed.
        /// </summary>
        public static void SetNodeStateImageIndex(TreeNode node, int index)
        {
            Win32.TVITEMEX tvi = new Win32.TVITEMEX();
            tvi.mask = Win32.TVIF_STATE | Win32.TVIF_HANDLE;
            tvi.hItem = node.Handle;
            tvi.stateMask = Win32.TVIS_STATEIMAGEMASK;
            tvi.state = Win32.IndexToStateIndexMask(index);

            Win32.SendMessage(node.TreeView.Handle, Win32.TVM_SETITEM, 0, ref tvi);
        }

        /// <summary>
        /// Read-modify-write of the item's extended state. TVM_GETITEM with TVIF_STATEEX loads the
        /// current uStateEx, the flag is ORed in or masked out, and TVM_SETITEM writes it back.
        /// Example: uStateEx 0 with TVIS_EX_DISABLED set becomes 0x2; clearing it returns 0. Both
        /// return values are ignored.
        /// </summary>
        public static void SetNodeStateEx(TreeNode node, uint stateEx, bool set)
        {
            Win32.TVITEMEX tvi = new Win32.TVITEMEX();
            tvi.mask = Win32.TVIF_STATEEX | Win32.TVIF_HANDLE;
            tvi.hItem = node.Handle;

            int ret = Win32.SendMessage(node.TreeView.Handle, Win32.TVM_GETITEM, 0, ref tvi);

            if (set)
            {
                tvi.uStateEx = tvi.uStateEx | stateEx;
            }
            else
            {
                tvi.uStateEx = tvi.uStateEx & ~stateEx;
            }

            ret = Win32.SendMessage(node.TreeView.Handle, Win32.TVM_SETITEM, 0, ref tvi);
        }

        // P/Invoke declarations
        private class Win32
        {
            /// <summary>
            /// TV_FIRST plus 12 and plus 13 are the ANSI get-item and set-item messages. No text is
            /// exchanged, because the masks never include TVIF_TEXT.
            /// </summary>
            public const int TVM_GETITEM = 0x1100 + 12;
            public const int TVM_SETITEM = 0x1100 + 13;

            public const uint TVIF_STATE = 0x0008;
            public const uint TVIF_HANDLE = 0x0010;
            public const uint TVIF_STATEEX = 0x0100;

            public const int TVIS_STATEIMAGEMASK = 0xF000;

            public const int TVIS_EX_DISABLED = 0x0002;

            /// <summary>
            /// Passed by reference to native code. C# structs default to sequential layout, so the
            /// field order and types must follow the native TVITEMEX structure exactly.
            /// </summary>
            public struct TVITEMEX
            {
                public uint mask;
                public IntPtr hItem;
                public uint state;
                public uint stateMask;
                public IntPtr pszText;
                public int cchTextMax;
                public int iImage;
                public int iSelectedImage;
                public int cChildren;
                public IntPtr lParam;
                public int iIntegral;
                public uint uStateEx;
                public IntPtr hwnd;
                public int iExpandedImage;
            }

            /// <summary>
            /// The ref parameter sends a pointer to the struct. For TVM_GETITEM the native control
            /// writes the requested fields back into it.
            /// </summary>
            [DllImport("user32.dll")]
            public static extern int SendMessage(IntPtr hWnd, uint msg, int wParam, ref TVITEMEX item);

            /// <summary>
            /// Moves a state image index into bits 12 to 15. Example: 1 becomes 0x1000. Only
            /// indexes 0 to 15 fit the 0xF000 mask.
            /// </summary>
            public static uint IndexToStateIndexMask(int index)
            {
                return (uint)(index << 12);
            }
        }

        /// <summary>
        /// Disposes the designer's component container, which owns the context menu, before the
        /// base form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout: the tree docked left at 223 pixels wide, listView1 filling
        /// the rest, and the context menu with On, Off, Configuration and Rebuild. TreeView_Load
        /// later re-docks the tree to the top. The menu actions are wired to MouseUp, not Click, so
        /// keyboard activation of an item does not run them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.onToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.offToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.configurationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.rebuildToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.listView1 = new System.Windows.Forms.ListView();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.ContextMenuStrip = this.contextMenuStrip1;
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Left;
            this.treeView1.Location = new System.Drawing.Point(0, 0);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(223, 424);
            this.treeView1.TabIndex = 0;
            this.treeView1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseDoubleClick);
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.onToolStripMenuItem,
            this.offToolStripMenuItem,
            this.toolStripSeparator1,
            this.configurationToolStripMenuItem,
            this.toolStripSeparator2,
            this.rebuildToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(151, 104);
            // 
            // onToolStripMenuItem
            // 
            this.onToolStripMenuItem.Name = "onToolStripMenuItem";
            this.onToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.onToolStripMenuItem.Text = "On";
            this.onToolStripMenuItem.MouseUp += new System.Windows.Forms.MouseEventHandler(this.onToolStripMenuItem_MouseUp);
            // 
            // offToolStripMenuItem
            // 
            this.offToolStripMenuItem.Name = "offToolStripMenuItem";
            this.offToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.offToolStripMenuItem.Text = "Off";
            this.offToolStripMenuItem.MouseUp += new System.Windows.Forms.MouseEventHandler(this.offToolStripMenuItem_MouseUp);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(147, 6);
            // 
            // configurationToolStripMenuItem
            // 
            this.configurationToolStripMenuItem.Name = "configurationToolStripMenuItem";
            this.configurationToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.configurationToolStripMenuItem.Text = "Configuration";
            this.configurationToolStripMenuItem.MouseUp += new System.Windows.Forms.MouseEventHandler(this.configureToolStripMenuItem_MouseUp);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(147, 6);
            // 
            // rebuildToolStripMenuItem
            // 
            this.rebuildToolStripMenuItem.Name = "rebuildToolStripMenuItem";
            this.rebuildToolStripMenuItem.Size = new System.Drawing.Size(150, 22);
            this.rebuildToolStripMenuItem.Text = "Rebuild";
            this.rebuildToolStripMenuItem.MouseUp += new System.Windows.Forms.MouseEventHandler(this.rebuildToolStripMenuItem_MouseUp);
            // 
            // listView1
            // 
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.Location = new System.Drawing.Point(223, 0);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(0, 424);
            this.listView1.TabIndex = 1;
            this.listView1.UseCompatibleStateImageBehavior = false;
            // 
            // EgTreeView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(221, 424);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.treeView1);
            this.Name = "EgTreeView";
            this.Text = "EgTreeView";
            this.Load += new System.EventHandler(this.TreeView_Load);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Each assignment also creates a new HookHelper hooked to the application.
        /// PrepareForExternalMap and ProjectEx1 read the active view through it, and it stays null
        /// until this setter runs.
        /// </summary>
        public ESRI.ArcGIS.Framework.IApplication CurrApp
        {
            get { return m_app; }
            set 
            { 
                m_app = value;
                m_hookHelper = new HookHelperClass();
                m_hookHelper.Hook = m_app;
            }
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ListView listView1;
        public System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem onToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem offToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem configurationToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rebuildToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;

        /// <summary>
        /// A single library wrapper is shared by all handlers. Most entry points call
        /// SetAppPointer(m_app) on it before using it.
        /// </summary>
        private EgLib m_cEgLib = new EgLib();
        /// <summary>
        /// Holds the enum's default value until the first layer node is clicked. The click handler
        /// sets eBEGIN for captions it does not recognise.
        /// </summary>
        private E_EG_LAYER m_currSelLayer;
        /// <summary>
        /// PrepareForExternalMap replaces this with the view extent, before projecting, when the
        /// bounds come from the view.
        /// </summary>
        IEnvelope pPrevious = new EnvelopeClass();
        /// <summary>
        /// Null until the first click on a non-root node. The menu handlers and the double-click
        /// handler read it without a null check.
        /// </summary>
        TreeNode currSelTreeNode;
        IApplication m_app;

        #region External Data Variables
        /// <summary>
        /// Maps each layer node's Name to the on/off state last recorded by this form. The click
        /// handler compares it with the checkbox to tell a real toggle from a label click.
        /// </summary>
        IDictionary<string, bool> LayerOnStateMap = new Dictionary<string, bool>();
        /// <summary>
        /// Maps each layer node's Name to whether the layer is known to have data. A successful
        /// turn-on sets true, the update methods copy LayerOnStateMap into it, and
        /// ClearTreeSettings sets false. QueryFlag reads it.
        /// </summary>
        IDictionary<string, bool> LayerHasDataMap = new Dictionary<string, bool>();

        IHookHelper m_hookHelper;
        /// <summary>
        /// Set to true by the click handler before it calls the On handler. It is set to false on a
        /// cancelled bounds dialog, on a failed SetEGLayerOn and after an external add; the click
        /// handler reads it when the On handler returns.
        /// </summary>
        bool m_bCurrentLayerOn = false;
        /// <summary>
        /// Converted to a char array for SaveSettingsForExternalMap before each external bounds
        /// dialog.
        /// </summary>
        private const string C_EXTERNAL_SETTINGS = "ExternalSettings";
        #endregion

    }
}
