// Stand-in for EgWrapper.EgLib, the engine library that parts 002, 003 and 004 call: it reads the map
// data from the company database (Oracle), and neither the engine nor its database can be had here.
// This file holds the engine's state and settings members. The on/off state of each layer lives in
// the current settings (the CEgSettings of each layer in the EgAppExt settings manager, a bool
// "<post>\ON_OFF"), which are read from and written to .mpi files in the format that
// CEgSettingsManager.ReadNewSettings reads. The data members are in EgLibData.cs, over the local data
// store of EgStore.cs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using ESRI.ArcGIS.Framework;
using EgExtensionCommon;
using EgSettings;
using SysaRix;
using E_EG_LAYER = SysaRix.CommonTypes.E_EG_LAYER;
using E_TEMPLATE_LEVEL = EgExtensionCommon.EgAppExt.E_TEMPLATE_LEVEL;

namespace EgWrapper
{
    /// <summary>
    /// Callers make a new EgLib for each call, so the engine's state is static and every instance
    /// shares it.
    /// </summary>
    public partial class EgLib
    {
        private const string C_DEFAULT_MPI = "\\Settings\\Default.mpi";
        private const string C_TEMPLATE_MPI = "\\Settings\\Template.mpi";

        private static IApplication m_app;
        private static int m_nTemplateLevel = (int)E_TEMPLATE_LEVEL.eParent;
        // The template type the parts set (EgAppExt.E_Template_Type); the data members tell a block
        // key from a county key by the key itself.
        private static int m_nTemplateType = (int)EgAppExt.E_Template_Type.eGULFMEXICO;
        private static string m_strWellPostUset = "";
        // The current settings while no application (and so no EgAppExt) is known.
        private static CEgSettingsManager m_settingsManager = new CEgSettingsManager();
        private static CEgSettingsManager m_templateSettings;
        // CEgSettings is read key by key only, so the keys of each layer's settings (in file order)
        // are learnt from every settings file read, and written back from these.
        private static Dictionary<E_EG_LAYER, List<SettingKey>> m_dicKeys = new Dictionary<E_EG_LAYER, List<SettingKey>>();

        private class SettingKey
        {
            public string ID;
            public int Type;
        }

        #region State

        public void SetAppPointer(IApplication app)
        {
            m_app = app;
        }

        public void SetTemplateLevel(int nLevel)
        {
            m_nTemplateLevel = nLevel;
        }

        public void SetTemplateType(int nType)
        {
            m_nTemplateType = nType;
        }

        /// <summary>
        /// An external map (one this program didn't make): layers are built into it one at a time.
        /// </summary>
        public void SetExternalMode()
        {
            m_nTemplateLevel = (int)E_TEMPLATE_LEVEL.eExternal;
        }

        public void SetEGLayerOn(E_EG_LAYER eLayer, bool bOn)
        {
            SetEGLayerOn(eLayer, bOn, false, false);
        }

        /// <summary>
        /// Records the layer's on/off state in the current settings. With bBuild, a layer turned on
        /// in a map (inspect or external level) is built into the map's export folder: queried anew
        /// with bQuery, or when the folder has none of it yet. False when the layer has no settings
        /// or could not be built.
        /// </summary>
        public bool SetEGLayerOn(E_EG_LAYER eLayer, bool bOn, bool bBuild, bool bQuery)
        {
            CEgSettings settings = CurrentSettings().GetLayerSettings(eLayer);
            if (settings == null)
            {
                return false;
            }
            foreach (string strPost in GetPosts(settings))
            {
                settings.SetBoolean(strPost + "\\ON_OFF", bOn);
                AddKey(settings.LayerID, strPost + "\\ON_OFF", CEgSetItem.C_SET_BOOL);
            }
            if (!bOn || !bBuild)
            {
                return true;
            }
            if (m_nTemplateLevel != (int)E_TEMPLATE_LEVEL.eInspect && m_nTemplateLevel != (int)E_TEMPLATE_LEVEL.eExternal)
            {
                // No map yet (template levels): the state is all there is to set.
                return true;
            }
            return BuildLayer(settings.LayerID, bQuery);
        }

        public bool GetEGLayerOn(E_EG_LAYER eLayer)
        {
            return IsLayerOn(CurrentSettings(), eLayer);
        }

        /// <summary>
        /// The layer's on/off state in the template defaults.
        /// </summary>
        public bool GetTemplateLayerState(E_EG_LAYER eLayer)
        {
            if (m_templateSettings == null)
            {
                m_templateSettings = new CEgSettingsManager();
                m_templateSettings.ReadNewSettings(HomeFolder() + C_TEMPLATE_MPI);
            }
            return IsLayerOn(m_templateSettings, eLayer);
        }

        /// <summary>
        /// The post and user set ("POST#USET") of the well the next well report is for.
        /// </summary>
        public void SetWellItemPostUset(string strPostUset)
        {
            m_strWellPostUset = strPostUset;
        }

        public Point GetCurMousePosition()
        {
            return Control.MousePosition;
        }

        #endregion

        #region Settings

        /// <summary>
        /// Saves the current settings as the current map's WORK\savefiles\&lt;map&gt;.mpi, while that
        /// map is the open one (the inspect level).
        /// </summary>
        public void SaveMPI()
        {
            string strMap = CurrentMapName();
            if (strMap != "" && m_nTemplateLevel == (int)E_TEMPLATE_LEVEL.eInspect)
            {
                WriteMapSettings(CurrentSettings(), strMap);
            }
        }

        public void SaveSettingsForExternalMap(char[] name)
        {
            WriteSettingsFile(CurrentSettings(), SaveFilesFolder() + "\\" + new string(name) + ".mpi");
        }

        public void SaveSettings()
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.Title = "Save Settings";
            dialog.Filter = "Settings (*.mpi)|*.mpi";
            dialog.InitialDirectory = SaveFilesFolder().Replace('\\', Path.DirectorySeparatorChar);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                WriteSettingsFile(CurrentSettings(), dialog.FileName);
            }
        }

        /// <summary>
        /// Loads the layer settings of a settings file the user chooses (the map keeps its bounds);
        /// in a map, the map is then extracted anew with them. True when one was loaded.
        /// </summary>
        public bool LoadSettings()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Title = "Load Settings";
            dialog.Filter = "Settings (*.mpi)|*.mpi";
            dialog.InitialDirectory = SaveFilesFolder().Replace('\\', Path.DirectorySeparatorChar);
            if (dialog.ShowDialog() != DialogResult.OK || !ReadLayerSettings(dialog.FileName))
            {
                return false;
            }
            if (m_nTemplateLevel == (int)E_TEMPLATE_LEVEL.eInspect)
            {
                return Rebuild(E_EG_LAYER.eALL_LAYERS, true);
            }
            return true;
        }

        public void SaveSettingsAsDefault()
        {
            Directory.CreateDirectory(WorkFolder() + "\\Settings");
            WriteSettingsFile(CurrentSettings(), WorkFolder() + C_DEFAULT_MPI);
        }

        /// <summary>
        /// Restores the user's default settings (those shipped, when the user saved none).
        /// </summary>
        public void Reset_Settings()
        {
            ReadLayerSettings(StartSettingsFile());
        }

        public void LoadTemplateSettings()
        {
            ReadLayerSettings(HomeFolder() + C_TEMPLATE_MPI);
        }

        /// <summary>
        /// Loads a map's .mpi (bounds and layer settings) as the current settings.
        /// </summary>
        public bool LoadMapSettings(char[] path)
        {
            string strFile = new string(path);
            if (!File.Exists(strFile))
            {
                return false;
            }
            return ReadSettingsFile(CurrentSettings(), strFile);
        }

        /// <summary>
        /// Shows the layer's settings for editing. On OK they become the current settings, and a
        /// map's layer is built anew with them.
        /// </summary>
        public bool Config_Dialog(E_EG_LAYER eLayer)
        {
            CEgSettings settings = CurrentSettings().GetLayerSettings(eLayer);
            if (settings == null)
            {
                return false;
            }
            List<SettingKey> listKeys = KeysOf(settings.LayerID);
            string[] labels = new string[listKeys.Count];
            string[] values = new string[listKeys.Count];
            for (int i = 0; i < listKeys.Count; i++)
            {
                labels[i] = listKeys[i].ID;
                values[i] = ValueText(settings, listKeys[i]);
            }
            EgLibDialog dialog = new EgLibDialog(CEgSettings.GetLayerStringFromID(eLayer) + " Settings", labels, values);
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            for (int i = 0; i < listKeys.Count; i++)
            {
                SetValueText(settings, listKeys[i], dialog.Values[i]);
            }
            // In a map the edits are kept in its .mpi, which the map builder reads: a layer that is
            // on is built anew with them.
            if (m_nTemplateLevel == (int)E_TEMPLATE_LEVEL.eInspect)
            {
                if (GetEGLayerOn(eLayer))
                {
                    BuildLayer(settings.LayerID, true);
                }
                else
                {
                    SaveMPI();
                }
            }
            return true;
        }

        /// <summary>
        /// The paper size (inches) and scale of the current map bounds: the map units an inch of
        /// paper holds, and the engine's maps are in degrees.
        /// </summary>
        public bool GetMapOutputParams(ref float fWidth, ref float fHeight, ref float fScale)
        {
            CEgMapBounds bounds = CurrentSettings().MapBounds;
            if (bounds.Scale <= 0 || bounds.LonMax <= bounds.LonMin || bounds.LatMax <= bounds.LatMin)
            {
                return false;
            }
            // About 364,000 feet to a degree of latitude; a degree of longitude is shorter by the
            // cosine of the latitude. The map scale is Scale * 12, in feet and meter maps, as the
            // parts set it.
            double dFeetPerDegree = 364000.0;
            double dMidLat = (bounds.LatMin + bounds.LatMax) / 2 * Math.PI / 180;
            double dWidthFeet = (bounds.LonMax - bounds.LonMin) * dFeetPerDegree * Math.Cos(dMidLat);
            double dHeightFeet = (bounds.LatMax - bounds.LatMin) * dFeetPerDegree;
            double dMapScale = bounds.Scale * 12;
            fWidth = (float)(dWidthFeet * 12 / dMapScale);
            fHeight = (float)(dHeightFeet * 12 / dMapScale);
            fScale = (float)(dMapScale / 12 / dFeetPerDegree);
            return true;
        }

        #endregion

        #region Current settings

        /// <summary>
        /// The current settings: the EgAppExt's settings manager, once an application is set. Empty
        /// settings (nothing read yet) start from the user's default settings.
        /// </summary>
        private static CEgSettingsManager CurrentSettings()
        {
            CEgSettingsManager manager = m_settingsManager;
            if (m_app != null)
            {
                EgAppExt egAppExt = m_app.FindExtensionByCLSID(new EgAppExt().ID) as EgAppExt;
                if (egAppExt != null)
                {
                    manager = egAppExt.SettingsManager;
                }
            }
            if (manager.GetLayerIDs().Count == 0)
            {
                ReadSettingsFile(manager, StartSettingsFile());
            }
            return manager;
        }

        /// <summary>
        /// The user's default settings, else the shipped ones.
        /// </summary>
        private static string StartSettingsFile()
        {
            string strUserDefault = WorkFolder() + C_DEFAULT_MPI;
            if (File.Exists(strUserDefault))
            {
                return strUserDefault;
            }
            return HomeFolder() + C_DEFAULT_MPI;
        }

        private static bool IsLayerOn(CEgSettingsManager manager, E_EG_LAYER eLayer)
        {
            CEgSettings settings = manager.GetLayerSettings(eLayer);
            bool bOn = false;
            if (settings != null)
            {
                settings.GetBoolean(GetPosts(settings)[0] + "\\ON_OFF", ref bOn);
            }
            return bOn;
        }

        private static List<string> GetPosts(CEgSettings settings)
        {
            List<string> listPosts = new List<string>();
            if (!settings.GetListString("POST_LIST", listPosts) || listPosts.Count == 0)
            {
                listPosts.Add("Default");
            }
            return listPosts;
        }

        private static string GetUset(CEgSettings settings, string strPost)
        {
            List<string> listUsets = new List<string>();
            if (!settings.GetListString(strPost + "\\USET_LIST", listUsets) || listUsets.Count == 0)
            {
                return "Set1";
            }
            return listUsets[0];
        }

        /// <summary>
        /// Reads a settings file as the current settings but keeps the map bounds (the map stays the
        /// same map).
        /// </summary>
        private static bool ReadLayerSettings(string strFile)
        {
            CEgSettingsManager manager = CurrentSettings();
            CEgMapBounds bounds = manager.MapBounds;
            manager.MapBounds = new CEgMapBounds();
            bool bRead = File.Exists(strFile) && ReadSettingsFile(manager, strFile);
            manager.MapBounds = bounds;
            return bRead;
        }

        /// <summary>
        /// Reads a settings file into the manager, after learning its keys; a file that isn't in the
        /// .mpi format is not read (it would only show "Internal Error").
        /// </summary>
        private static bool ReadSettingsFile(CEgSettingsManager manager, string strFile)
        {
            if (!LearnKeys(strFile))
            {
                return false;
            }
            manager.ReadNewSettings(strFile);
            return true;
        }

        private static List<SettingKey> KeysOf(E_EG_LAYER eLayer)
        {
            List<SettingKey> listKeys;
            if (!m_dicKeys.TryGetValue(eLayer, out listKeys))
            {
                listKeys = new List<SettingKey>();
                m_dicKeys[eLayer] = listKeys;
            }
            return listKeys;
        }

        private static void AddKey(E_EG_LAYER eLayer, string strID, int nType)
        {
            List<SettingKey> listKeys = KeysOf(eLayer);
            SettingKey key = listKeys.Find(k => k.ID == strID);
            if (key == null)
            {
                key = new SettingKey();
                key.ID = strID;
                listKeys.Add(key);
            }
            key.Type = nType;
        }

        /// <summary>
        /// Learns the keys of each layer block of a .mpi file (see WriteSettingsFile for the
        /// format). False when the file isn't in that format.
        /// </summary>
        private static bool LearnKeys(string strFile)
        {
            List<KeyValuePair<E_EG_LAYER, SettingKey>> listFound = new List<KeyValuePair<E_EG_LAYER, SettingKey>>();
            try
            {
                string[] lines = File.ReadAllLines(strFile);
                // 2 header lines and 24 bound lines, LIST_SIZE, its 3 lists, then 4 bound lines.
                int nLine = 27 + 3 * Convert.ToInt32(lines[26].Split(' ')[1]) + 4;
                if (nLine >= lines.Length)
                {
                    return false;
                }
                // The reader stops at a blank line where a block would start (after its message).
                while (nLine < lines.Length && lines[nLine].Trim() != "")
                {
                    E_EG_LAYER eLayer = LayerOfBlockName(lines[nLine].Split(' ')[2]);
                    // The header and the line after it, which the reader skips.
                    nLine += 2;
                    while (lines[nLine] != "END_OF_FILE")
                    {
                        string[] split = lines[nLine++].Split(' ');
                        if (split[0] == "#")
                        {
                            continue;
                        }
                        SettingKey key = new SettingKey();
                        key.ID = split[1];
                        key.Type = Convert.ToInt32(split[0]);
                        listFound.Add(new KeyValuePair<E_EG_LAYER, SettingKey>(eLayer, key));
                        if (key.Type >= CEgSetItem.C_SET_LINT)
                        {
                            while (lines[nLine++] != "END_OF_LIST")
                            {
                            }
                        }
                    }
                    nLine++;
                }
            }
            catch (Exception)
            {
                // Too short, a block without END_OF_FILE, or a number that isn't one.
                return false;
            }
            foreach (KeyValuePair<E_EG_LAYER, SettingKey> found in listFound)
            {
                AddKey(found.Key, found.Value.ID, found.Value.Type);
            }
            return true;
        }

        /// <summary>
        /// The layer a block is named after (its name with '_' for ' '); the map-wide block
        /// "Datasets" is eTEMPLATE.
        /// </summary>
        private static E_EG_LAYER LayerOfBlockName(string strName)
        {
            if (strName == "Datasets")
            {
                return E_EG_LAYER.eTEMPLATE;
            }
            foreach (E_EG_LAYER eLayer in Enum.GetValues(typeof(E_EG_LAYER)))
            {
                if (CEgSettings.GetLayerStringFromID(eLayer).Replace(' ', '_') == strName)
                {
                    return eLayer;
                }
            }
            return E_EG_LAYER.eBEGIN;
        }

        /// <summary>
        /// A map's settings: WORK\savefiles\&lt;map&gt;.mpi, and a copy beside the map's document in
        /// WORK\MXD Files, where LoadMap finds the maps saved.
        /// </summary>
        private static void WriteMapSettings(CEgSettingsManager manager, string strMap)
        {
            WriteSettingsFile(manager, SaveFilesFolder() + "\\" + strMap + ".mpi");
            WriteSettingsFile(manager, MxdFolder() + "\\" + strMap + ".mpi");
        }

        /// <summary>
        /// Writes the settings as a .mpi file: two "# NAME value" lines, one "MONIKER value" line
        /// for each map bound in ReadNewBounds' order (LIST_SIZE followed by the picked areas,
        /// blocks and extensions), then one block a layer: "LAYER EgLib Layer_Name", a comment line,
        /// "type id value" records (lists: "type id", one item a line, END_OF_LIST) and END_OF_FILE.
        /// The file ends with the last END_OF_FILE and its newline.
        /// </summary>
        private static void WriteSettingsFile(CEgSettingsManager manager, string strFile)
        {
            CEgMapBounds bounds = manager.MapBounds;
            List<string> lines = new List<string>();
            lines.Add("# APPNAME " + (string.IsNullOrEmpty(bounds.AppName) ? "IntellexExtension" : bounds.AppName));
            lines.Add("# VERSION " + (string.IsNullOrEmpty(bounds.Version) ? "1.0" : bounds.Version));
            // PickByWindowButton looks for this moniker to find a map's projection.
            lines.Add("PRIMARY_PROJECTION " + bounds.PrimeProj);
            lines.Add("SEC_PROJ " + bounds.SecProj);
            lines.Add("XY_BOUNDED " + Flag(bounds.XYBounded));
            lines.Add("LAT_MAX " + Number(bounds.LatMax));
            lines.Add("LON_MAX " + Number(bounds.LonMax));
            lines.Add("DEPTH_MAX " + Number(bounds.DepthMax));
            lines.Add("LAT_MIN " + Number(bounds.LatMin));
            lines.Add("LON_MIN " + Number(bounds.LonMin));
            lines.Add("DEPTH_MIN " + Number(bounds.DepthMin));
            lines.Add("X_MAX " + Number(bounds.XMax));
            lines.Add("Y_MAX " + Number(bounds.YMax));
            lines.Add("Z_MAX " + Number(bounds.ZMax));
            lines.Add("X_MIN " + Number(bounds.XMin));
            lines.Add("Y_MIN " + Number(bounds.YMin));
            lines.Add("Z_MIN " + Number(bounds.ZMin));
            lines.Add("SCALE " + Number(bounds.Scale));
            lines.Add("FEET_MAP " + Flag(bounds.FeetMap));
            lines.Add("MAP_WIDTH " + bounds.PickMapWidth);
            lines.Add("MAP_HEIGHT " + bounds.PickMapHeight);
            lines.Add("MAP_PERCENT " + bounds.MapPercent);
            lines.Add("PICK_ONE " + Flag(bounds.PickOne));
            lines.Add("PICK_MULT " + Flag(bounds.PickMult));
            lines.Add("PICK_WIN " + Flag(bounds.PickWin));
            lines.Add("CUSTOM_MAP " + Flag(bounds.CustomMap));
            int nPicks = bounds.listArea == null ? 0 : bounds.listArea.Count;
            lines.Add("LIST_SIZE " + nPicks);
            for (int i = 0; i < nPicks; i++)
            {
                lines.Add("AREA " + bounds.listArea[i]);
            }
            for (int i = 0; i < nPicks; i++)
            {
                lines.Add("BLOCK " + bounds.listBlock[i]);
            }
            for (int i = 0; i < nPicks; i++)
            {
                lines.Add("EXT " + bounds.listExt[i]);
            }
            lines.Add("PROJ_ZONE " + bounds.ProjZoneCode);
            lines.Add("RECT_LATLON " + Flag(bounds.RectLatLonChoice));
            lines.Add("RECT_LAT " + Number(bounds.RectLat));
            lines.Add("RECT_LON " + Number(bounds.RectLon));
            foreach (E_EG_LAYER eLayer in manager.GetLayerIDs())
            {
                CEgSettings settings = manager.GetLayerSettings(eLayer);
                string strName = CEgSettings.GetLayerStringFromID(eLayer);
                lines.Add("LAYER EgLib " + strName.Replace(' ', '_'));
                lines.Add("# " + strName);
                foreach (SettingKey key in KeysOf(eLayer))
                {
                    AddRecord(lines, settings, key);
                }
                lines.Add("END_OF_FILE");
            }
            File.WriteAllText(strFile, string.Join("\n", lines.ToArray()) + "\n");
        }

        /// <summary>
        /// Adds the record of one key, when the settings hold the key as its type.
        /// </summary>
        private static void AddRecord(List<string> lines, CEgSettings settings, SettingKey key)
        {
            string strHead = key.Type + " " + key.ID;
            if (key.Type < CEgSetItem.C_SET_LINT)
            {
                string strValue = ScalarText(settings, key);
                if (strValue != null)
                {
                    lines.Add(strHead + " " + strValue);
                }
                return;
            }
            List<string> listItems = ListText(settings, key);
            if (listItems != null)
            {
                lines.Add(strHead);
                lines.AddRange(listItems);
                lines.Add("END_OF_LIST");
            }
        }

        /// <summary>
        /// The value of a single-value setting as text (bools as 1 or 0), or null when the settings
        /// don't hold it as its type.
        /// </summary>
        private static string ScalarText(CEgSettings settings, SettingKey key)
        {
            switch (key.Type)
            {
                case CEgSetItem.C_SET_INT:
                    int nValue = 0;
                    return settings.GetInteger(key.ID, ref nValue) ? nValue.ToString() : null;
                case CEgSetItem.C_SET_DBL:
                    double dValue = 0;
                    return settings.GetDouble(key.ID, ref dValue) ? Number(dValue) : null;
                case CEgSetItem.C_SET_STR:
                    string strValue = "";
                    return settings.GetString(key.ID, ref strValue) ? strValue : null;
                default:
                    bool bValue = false;
                    return settings.GetBoolean(key.ID, ref bValue) ? Flag(bValue) : null;
            }
        }

        /// <summary>
        /// The items of a list setting as text, or null when the settings don't hold it as a list
        /// of its type.
        /// </summary>
        private static List<string> ListText(CEgSettings settings, SettingKey key)
        {
            List<string> listItems = new List<string>();
            if (key.Type == CEgSetItem.C_SET_LINT)
            {
                List<int> listValues = new List<int>();
                if (!settings.GetListInteger(key.ID, listValues))
                {
                    return null;
                }
                listValues.ForEach(n => listItems.Add(n.ToString()));
            }
            else if (key.Type == CEgSetItem.C_SET_LDBL)
            {
                List<double> listValues = new List<double>();
                if (!settings.GetListDouble(key.ID, listValues))
                {
                    return null;
                }
                listValues.ForEach(d => listItems.Add(Number(d)));
            }
            else if (key.Type == CEgSetItem.C_SET_LSTR)
            {
                if (!settings.GetListString(key.ID, listItems))
                {
                    return null;
                }
            }
            else
            {
                List<bool> listValues = new List<bool>();
                if (!settings.GetListBoolean(key.ID, listValues))
                {
                    return null;
                }
                // Bool list items are read with Convert.ToBoolean: "True" or "False".
                listValues.ForEach(b => listItems.Add(b.ToString()));
            }
            return listItems;
        }

        /// <summary>
        /// A setting as the text the settings dialog shows (list items joined with ';').
        /// </summary>
        private static string ValueText(CEgSettings settings, SettingKey key)
        {
            if (key.Type < CEgSetItem.C_SET_LINT)
            {
                return ScalarText(settings, key) ?? "";
            }
            List<string> listItems = ListText(settings, key);
            return listItems == null ? "" : string.Join(";", listItems.ToArray());
        }

        /// <summary>
        /// Sets a setting from the text the settings dialog gave back; text that isn't of the
        /// setting's type leaves the setting as it was.
        /// </summary>
        private static void SetValueText(CEgSettings settings, SettingKey key, string strText)
        {
            string[] items = strText.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            int nValue;
            double dValue;
            switch (key.Type)
            {
                case CEgSetItem.C_SET_INT:
                    if (int.TryParse(strText, out nValue))
                    {
                        settings.SetInteger(key.ID, nValue);
                    }
                    break;
                case CEgSetItem.C_SET_DBL:
                    if (double.TryParse(strText, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                    {
                        settings.SetDouble(key.ID, dValue);
                    }
                    break;
                case CEgSetItem.C_SET_STR:
                    settings.SetString(key.ID, strText);
                    break;
                case CEgSetItem.C_SET_BOOL:
                    settings.SetBoolean(key.ID, IsTrue(strText));
                    break;
                case CEgSetItem.C_SET_LINT:
                    List<int> listInts = new List<int>();
                    foreach (string strItem in items)
                    {
                        if (int.TryParse(strItem.Trim(), out nValue))
                        {
                            listInts.Add(nValue);
                        }
                    }
                    settings.SetListInteger(key.ID, listInts);
                    break;
                case CEgSetItem.C_SET_LDBL:
                    List<double> listDoubles = new List<double>();
                    foreach (string strItem in items)
                    {
                        if (double.TryParse(strItem.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                        {
                            listDoubles.Add(dValue);
                        }
                    }
                    settings.SetListDouble(key.ID, listDoubles);
                    break;
                case CEgSetItem.C_SET_LSTR:
                    List<string> listStrings = new List<string>();
                    foreach (string strItem in items)
                    {
                        listStrings.Add(strItem.Trim());
                    }
                    settings.SetListString(key.ID, listStrings);
                    break;
                default:
                    List<bool> listBools = new List<bool>();
                    foreach (string strItem in items)
                    {
                        listBools.Add(IsTrue(strItem));
                    }
                    settings.SetListBoolean(key.ID, listBools);
                    break;
            }
        }

        private static bool IsTrue(string strText)
        {
            strText = strText.Trim();
            return strText == "1" || string.Equals(strText, "true", StringComparison.OrdinalIgnoreCase);
        }

        private static string Flag(bool bValue)
        {
            return bValue ? "1" : "0";
        }

        private static string Number(double dValue)
        {
            return dValue.ToString("R", CultureInfo.InvariantCulture);
        }

        #endregion

        #region Folders

        private static string WorkFolder()
        {
            return EgUtRegistry.S_GetRegistry(EgUtRegistry.WorkPath, EgUtRegistry.WorkKey, true);
        }

        private static string HomeFolder()
        {
            return EgUtRegistry.S_GetRegistry(EgUtRegistry.HomePath, EgUtRegistry.HomeKey, false);
        }

        private static string SaveFilesFolder()
        {
            string strFolder = WorkFolder() + "\\savefiles";
            Directory.CreateDirectory(strFolder);
            return strFolder;
        }

        #endregion
    }
}
