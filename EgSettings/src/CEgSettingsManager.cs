/*
 * Loads a settings file into one CEgSettings object per layer and a shared CEgMapBounds that holds
 * the project extents. ReadNewSettings first rebuilds the layer table through ResetSettingsManager
 * and PopulateMap, then reads the fixed bounds block line by line in ReadNewBounds. After that it
 * loops over header lines, maps each layer name to its key with GetCurrentLayer, and hands the
 * stream to that layer's ReadSettings. Header lines are read from their second and third
 * space-separated tokens, and value lines from their first two. GetLayerSettings serves both the
 * loader and outside callers, and folds the well sub-layers onto the wells entry.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Windows.Forms;

using SysaRix;

namespace EgSettings
{
    public class CEgSettingsManager
    {
        /// <summary>
        /// Keyed by layer enum and filled only by PopulateMap. It holds just the layers listed
        /// there, each with its own CEgSettings whose LayerID equals its key.
        /// </summary>
        private Dictionary<CommonTypes.E_EG_LAYER, CEgSettings> m_dicLayerSettings = new Dictionary<CommonTypes.E_EG_LAYER, CEgSettings>();
        private CEgMapBounds m_cMapBounds = new CEgMapBounds();

        //
        // The boundaries of the project.
        // Also, this holds the listAreas, listBlocks, and listExts for the selected (NG) area.
        //
        public CEgMapBounds MapBounds
        {
            get
            {
                return m_cMapBounds;
            }

            set
            {
                // ReadNewBounds writes into whichever object is current when a load starts, so a
                // reference handed out earlier by the getter sees the loaded values.
                m_cMapBounds = value;
            }
        }

        //
        // Returns a layer's settings based on the layer enumeration (key).
        // This method is used to return a given layer's state.
        //
        public CEgSettings GetLayerSettings(CommonTypes.E_EG_LAYER eLayer)
        {
            //
            // The well sub-layers share the settings data object of the well layer.
            //
            if (eLayer == CommonTypes.E_EG_LAYER.eWELLBHP || eLayer == CommonTypes.E_EG_LAYER.eWELLTEST || 
                eLayer == CommonTypes.E_EG_LAYER.eWELLDIRECT || eLayer == CommonTypes.E_EG_LAYER.eWELLPRO || 
                eLayer == CommonTypes.E_EG_LAYER.eWELLCMP || eLayer == CommonTypes.E_EG_LAYER.eWELLVELOCITY || eLayer == CommonTypes.E_EG_LAYER.eWELLTOPS)
            {
                // The well sub-layers have no entry of their own in the table. Without this remap
                // they would fall through to the lookup below and return null.
                eLayer = CommonTypes.E_EG_LAYER.eWELLS;
            }

            // Any key that PopulateMap did not add gives null here.
            if (m_dicLayerSettings.ContainsKey(eLayer))
            {
                return m_dicLayerSettings[eLayer];
            }
            return null;
        }

        //
        // Sets the settings for each layer based on whether or not it is stored in a file.
        //
        public void ReadNewSettings(string strFileName)
        {
            // Because the table is rebuilt before reading, each load starts from new default layer
            // objects. Layers that the new file leaves out do not keep values from an earlier
            // load.
            ResetSettingsManager();
            // File.OpenText reads the file as UTF-8 text and throws FileNotFoundException if the
            // path does not exist.
            StreamReader fstream = File.OpenText(strFileName);

            // The bounds block must come first and be complete. If any of its lines is missing or
            // malformed, no layer section is read, and the bounds fields read before the failure
            // keep their new values.
            if (ReadNewBounds(fstream) == false)
            {
               //
               // This is an error!
               //
               MessageBox.Show("Internal Error");
               fstream.Close();
               return;
            }

            // Each pass reads one header line, then hands the stream to one layer's ReadSettings.
            // That call has to consume exactly that layer's lines, so the next pass starts on the
            // next header.
            while (fstream != null)
            {
                string strModule;
                string strLayer;

                // For a header line "x Mod Name", strModule gets "Mod" and strLayer gets "Name";
                // strModule is not used further. A line with fewer than three tokens also ends the
                // loop, after ReadHeaderLineSettings shows its message box.
                if (ReadHeaderLineSettings(fstream, out strModule, out strLayer) ==  false)
                {   
                    //
                    // Since the file is terminated with a blank new line, this will always be hit at the end of the file!!!
                    //
                    break;
                }

                CEgSettings settings = null;
                // A header with a trailing space and no name, such as "a b ", gives an empty third
                // token. No body is read for it, and the next pass treats the following line as a
                // header.
                if (strLayer != "" && strLayer != " ")
                {
                    // Layer names are written to the file with underscores in place of spaces,
                    // because a space would split the name into separate tokens. GetCurrentLayer
                    // applies the same replacement before comparing.
                    CommonTypes.E_EG_LAYER eLayer = GetCurrentLayer(strLayer);
                    // eBEGIN is what GetCurrentLayer returns when no entry's name matches.
                    if (eLayer != CommonTypes.E_EG_LAYER.eBEGIN)
                    {
                        settings = GetLayerSettings(eLayer);
                        settings.ReadSettings(fstream);
                    }
                    else
                    {
                       // The body of an unknown layer is still read, into a throwaway object, so
                       // that the stream moves past it and the next header can be found.
                       CEgSettings skippedSettings = new CEgSettings();
                       skippedSettings.ReadSettings(fstream);
                    }
                }
            }

            fstream.Close();
            return;
        }

        //
        // Read in the mapbounds of the settings file.
        //
        private bool ReadNewBounds(StreamReader SR)
        {
            string sMoniker;
            string sResults;

            // The first two lines are header-style lines, and the application name and version
            // come from their third token. Every later line in the block is a value line whose
            // second token is the value.
            if (ReadHeaderLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.AppName = sResults;
            }
            else
            {
                return false;
            }

            if (ReadHeaderLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.Version = sResults;
            }
            else
            {
                return false;
            }

            // The remaining fields follow in a fixed order with no key check. sMoniker is read but
            // ignored, so a line out of order is stored in whichever field comes next.
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                // Convert.ToInt32 throws FormatException on text that is not a number. Such a line
                // ends the load with an exception rather than a false return and the message box.
                m_cMapBounds.PrimeProj = Convert.ToInt32(sResults);
            }
            else
            {
                return false;
            }
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.SecProj = Convert.ToInt32(sResults);
            }
            else
            {
                return false;
            }

            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                int nTemp = Convert.ToInt32(sResults);
                // Flags are stored as integers: 0 becomes false, and any other value, such as 1 or
                // -1, becomes true.
                m_cMapBounds.XYBounded = Convert.ToBoolean(nTemp);
            }
            else
            {
                return false;
            }

            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.LatMax = Convert.ToDouble(sResults);
            }
            else
            {
                return false;
            }
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.LonMax = Convert.ToDouble(sResults);
            }
            else
            {
                return false;
            }
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.DepthMax = Convert.ToDouble(sResults);
            }
            else
            {
                return false;
            }

            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.LatMin = Convert.ToDouble(sResults);
            }
            else
            {
                return false;
            }
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.LonMin = Convert.ToDouble(sResults);
            }
            else
            {
                return false;
            }
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.DepthMin = Convert.ToDouble(sResults);
            }
            else
            {
                return false;
            }

            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.XMax = Convert.ToDouble(sResults);
            }
            else
            {
                return false;
            }
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.YMax = Convert.ToDouble(sResults);
            }
            else
            {
                return false;
            }
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.ZMax = Convert.ToDouble(sResults);
            }
            else
            {
                return false;
            }

            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.XMin = Convert.ToDouble(sResults);
            }
            else
            {
                return false;
            }
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.YMin = Convert.ToDouble(sResults);
            }
            else
            {
                return false;
            }
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.ZMin = Convert.ToDouble(sResults);
            }
            else
            {
                return false;
            }

            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.Scale = Convert.ToDouble(sResults);
            }
            else
            {
                return false;
            }

            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                int nTemp = Convert.ToInt32(sResults);
                m_cMapBounds.FeetMap = Convert.ToBoolean(nTemp);
            }
            else
            {
                return false;
            }

            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                // Stored as raw text with no conversion, like PickMapHeight and MapPercent below.
                m_cMapBounds.PickMapWidth = sResults;
            }
            else
            {
                return false;
            }
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.PickMapHeight = sResults;
            }
            else
            {
                return false;
            }

            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.MapPercent = sResults;
            }
            else
            {
                return false;
            }

            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                int nTemp = Convert.ToInt32(sResults);
                m_cMapBounds.PickOne = Convert.ToBoolean(nTemp);
            }
            else
            {
                return false;
            }
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                int nTemp = Convert.ToInt32(sResults);
                m_cMapBounds.PickMult = Convert.ToBoolean(nTemp);
            }
            else
            {
                return false;
            }
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                int nTemp = Convert.ToInt32(sResults);
                m_cMapBounds.PickWin = Convert.ToBoolean(nTemp);
            }
            else
            {
                return false;
            }
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
               int nTemp = Convert.ToInt32(sResults);
               m_cMapBounds.CustomMap = Convert.ToBoolean(nTemp);
            }
            else
            {
                return false;
            }

            //
            // Read in the list sizes.
            //
            int nListSize = 0;
            // One count applies to all three lists. With a count of 2, the next six lines are two
            // areas, then two blocks, then two extensions.
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                nListSize = Convert.ToInt32(sResults);
            }
            else
            {
                return false;
            }

            // Each list is built locally and assigned only once all its lines have been read. If
            // the file runs short, that list in MapBounds stays unchanged; a zero or negative
            // count gives an empty list.
            List<string> listStrArea = new List<string>();
            for (int i=0; i<nListSize; i++)
            {
                if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
                {
                    listStrArea.Add(sResults);
                }
                else
                {
                    return false;
                }
            }
            // Assigned after the loop, so that a count of 0 leaves the list empty.
            m_cMapBounds.listArea = listStrArea;
            List<string> listStrBlock = new List<string>();
            for (int i=0; i<nListSize; i++)
            {
                if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
                {
                    listStrBlock.Add(sResults);
                }
                else
                {
                    return false;
                }
            }
            m_cMapBounds.listBlock = listStrBlock;
            List<string> listStrExt = new List<string>();
            for (int i=0; i<nListSize; i++)
            {
                if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
                {
                    listStrExt.Add(sResults);
                }
                else
                {
                    return false;
                }
            }
            m_cMapBounds.listExt = listStrExt;

            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.ProjZoneCode = Convert.ToInt32(sResults);
            }
            else
            {
                return false;
            }

            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
               int nTemp = Convert.ToInt32(sResults);
                m_cMapBounds.RectLatLonChoice = Convert.ToBoolean(nTemp);
            }
            else
            {
                return false;
            }

            // RectLat and RectLon end the block, so the next line read by ReadNewSettings must be
            // the first layer header.
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.RectLat = Convert.ToDouble(sResults);
            }
            else
            {
                return false;
            }
            if (ReadLineSettings(SR, out sMoniker, out sResults) == true)
            {
                m_cMapBounds.RectLon = Convert.ToDouble(sResults);
            }
            else
            {
                return false;
            }

            return true;
        }

        private bool ReadLineSettings(StreamReader SR, out string sMoniker, out string sResults)
        {
            // ReadLine returns null only at the end of the stream. A blank line comes back as "",
            // which splits into one token and is rejected by the check below.
            string fileLine = SR.ReadLine();

            if (fileLine == null)
            {
                sMoniker = null;
                sResults = null;
                return false;
            }
                    
            // Splitting on single spaces keeps empty tokens. "Scale  2" with two spaces gives
            // "Scale", "", "2", so the value becomes "" and the later Convert call throws. Tokens
            // after the second are dropped, so only the first word of a value is kept.
            string[] split = fileLine.Split(new Char[] { ' ' });
            if (split.Length < 2)
            {
                //
                // This is an error!
                //
                MessageBox.Show("Internal Error");
                sMoniker = null;
                sResults = null;
                return false;
            }

            sMoniker = split[0];
            sResults = split[1];

            return true;
        }

        private bool ReadHeaderLineSettings(StreamReader SR, out string sMoniker, out string sResults)
        {
            // Works like ReadLineSettings but for header lines, which need at least three tokens.
            string fileLine = SR.ReadLine();

            if (fileLine == null)
            {
                sMoniker = null;
                sResults = null;
                return false;
            }

            string[] split = fileLine.Split(new Char[] { ' ' });
            if (split.Length < 3)
            {
                //
                // This is an error!
                //
                MessageBox.Show("Internal Error");
                sMoniker = null;
                sResults = null;
                return false;
            }

            // Token 0 is discarded, so the line "a b c d" gives "b" and "c".
            sMoniker = split[1];
            sResults = split[2];

            return true;
        }

        //
        // Gets the layer (enum value) given its name.
        //
        private CommonTypes.E_EG_LAYER GetCurrentLayer(string strLayer)
        {
            CommonTypes.E_EG_LAYER eLayer;

            // A linear scan that compares each entry's display name, with spaces turned into
            // underscores, against the token from the file. The comparison is exact and
            // case-sensitive, and the first matching entry is returned.
            foreach (KeyValuePair<CommonTypes.E_EG_LAYER, CEgSettings> kvp in m_dicLayerSettings)
            {
                string strName = kvp.Value.GetLayerString();

                // A name such as "A B" is compared as "A_B".
                strName = strName.Replace(' ', '_');
                if (strName == strLayer)
                {
                    eLayer = kvp.Key;
                    return eLayer;
                }
            }

            eLayer = CommonTypes.E_EG_LAYER.eBEGIN;
            return eLayer;
        }

        //
        // Gets the names of all of the layers.
        //
        public List<string> GetLayerStrings()
        {
            List<string> listStrNames = new List<string>();

            // For a Dictionary that has not changed, Keys and Values enumerate in matching order,
            // so index i here pairs with index i of GetLayerIDs.
            foreach(CEgSettings state in m_dicLayerSettings.Values)
            {
                listStrNames.Add(state.GetLayerString());
            }

            return listStrNames;
        }

        public List<CommonTypes.E_EG_LAYER> GetLayerIDs()
        {
            List<CommonTypes.E_EG_LAYER> listLayerIDs = new List<CommonTypes.E_EG_LAYER>();

            // The well sub-layers never appear in this list, because they have no entry of their
            // own.
            foreach (CommonTypes.E_EG_LAYER eLayer in m_dicLayerSettings.Keys)
            {
                listLayerIDs.Add(eLayer);
            }

            return listLayerIDs;
        }

        //
        // Populate the setting manager.
        //
        private void PopulateMap()
        {
            // Can't add sorted because the order depends on the key and NOT on the state name!
            for (int nLayer = 1; nLayer < (int)CommonTypes.E_EG_LAYER.eEND; nLayer++)
            {
                // Each integer from 1 up to but not including eEND is cast to the enum. The switch
                // then keeps only the named layers.
                CommonTypes.E_EG_LAYER eLayer = (CommonTypes.E_EG_LAYER)nLayer;
                switch (eLayer)
                {
                case CommonTypes.E_EG_LAYER.eWELLS:
                case CommonTypes.E_EG_LAYER.eLEASES:
                case CommonTypes.E_EG_LAYER.eLEASEBLOCKS:
                case CommonTypes.E_EG_LAYER.ePIPELINES:
                case CommonTypes.E_EG_LAYER.ePROSPECT:
                case CommonTypes.E_EG_LAYER.eCONCESSIONS:
                case CommonTypes.E_EG_LAYER.eFAIRWAYS:
                case CommonTypes.E_EG_LAYER.eTHREEMILES:
                case CommonTypes.E_EG_LAYER.e8GLINES:
                case CommonTypes.E_EG_LAYER.eSHORELINES:
                case CommonTypes.E_EG_LAYER.eWATERDEPTHS:
                case CommonTypes.E_EG_LAYER.eTICKMARKS:
                case CommonTypes.E_EG_LAYER.eFINALBORDER:
                case CommonTypes.E_EG_LAYER.eSHOTPOINTS2D:
                case CommonTypes.E_EG_LAYER.eSHOTPOINTS3D:
                case CommonTypes.E_EG_LAYER.eAPD:
                case CommonTypes.E_EG_LAYER.ePLANS:
                case CommonTypes.E_EG_LAYER.ePLATFORMS:
                case CommonTypes.E_EG_LAYER.eLTI:
                case CommonTypes.E_EG_LAYER.eUNIT:
                case CommonTypes.E_EG_LAYER.ePLANAREA:
                case CommonTypes.E_EG_LAYER.eFIELD:
                case CommonTypes.E_EG_LAYER.eFIELDBLK:
                case CommonTypes.E_EG_LAYER.eSAND:
                case CommonTypes.E_EG_LAYER.eRESERVOIR:
                case CommonTypes.E_EG_LAYER.eCOUNTYLINE:
                case CommonTypes.E_EG_LAYER.eSTATELINE:
                case CommonTypes.E_EG_LAYER.eCULTURE:
                case CommonTypes.E_EG_LAYER.eSRVABS:
                case CommonTypes.E_EG_LAYER.eTWNSEC:
                case CommonTypes.E_EG_LAYER.eTEMPLATE:
                    break;
                // Values that are not listed get no entry, including the well sub-layers that
                // GetLayerSettings remaps to eWELLS.
                default:
                    continue;
                }

                // LayerID is set to the key, so each object records which layer it stands for.
                CEgSettings tempLayer = new CEgSettings();
                tempLayer.LayerID = eLayer;

                // Indexer assignment adds a new key or replaces an existing one, so a repeated key
                // cannot throw here.
                m_dicLayerSettings[eLayer] = tempLayer;
            }
        }

        private void ResetSettingsManager()
        {
            // Clear runs before PopulateMap so that the table holds only new default objects, and
            // both steps finish before ReadNewSettings looks up any layer.
            m_dicLayerSettings.Clear();
            PopulateMap();
        }
    }
}
