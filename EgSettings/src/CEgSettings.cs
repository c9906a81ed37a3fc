/*
 * Holds named settings of mixed types in one dictionary keyed by ID and loads them from a
 * line-based text stream. ReadSettings clears the dictionary, parses each line into a typed value
 * and passes it to the matching Set method. The Set methods create, update or replace the stored
 * item, so each ID holds one item of one type at a time. The Get methods return a value only when
 * the ID exists and its stored Type matches the request, and otherwise return false. A layer ID
 * kept alongside is mapped to and from display names.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Carto;
using EgSettings;
using SysaRix;

namespace EgSettings
{
    public class CEgSettings
    {
        /// <summary>
        /// END_OF_LIST closes the value lines of a list entry and END_OF_FILE closes the whole
        /// settings block; lines are compared to these exactly, so a trailing space keeps a marker
        /// from matching.
        /// </summary>
        const string C_END_LIST = "END_OF_LIST";
        const string C_EOF_STR = "END_OF_FILE";
        const string C_INT_STR = "INTEGER";
        const string C_DBL_STR = "DOUBLE";
        const string C_STR_STR = "STRING";
        const string C_BOOL_STR = "BOOL";
        const string C_VINT_STR = "VECINT";
        const string C_VDBL_STR = "VECDBL";
        const string C_VSTR_STR = "VECSTR";
        const string C_VBOOL_STR = "VECBOOL";

        /// <summary>
        /// Maps each setting ID to its item with the default case-sensitive string comparer; a
        /// later entry with the same ID overwrites an earlier one.
        /// </summary>
        Dictionary<string, CEgSetItem> m_dicSettings = new Dictionary<string,CEgSetItem>();
        double m_dVersion;
        SysaRix.CommonTypes.E_EG_LAYER m_eLayerID;


        /// <summary>
        /// Reads settings from the current position of SR up to END_OF_FILE, after clearing all
        /// existing settings. The first line read is only echoed to the console and never parsed.
        /// Each later line has the form type, space, ID, space, value, where type is a numeric code
        /// 0 to 7 matching CEgSetItem's C_SET_ constants or # for a comment line. Exceptions from
        /// Convert leave this method and keep the settings read so far.
        /// </summary>
        public void ReadSettings(StreamReader SR)
        {
            // Clearing first makes a read replace, not merge; on an early return the dictionary
            // keeps only what was read before the stop.
            m_dicSettings.Clear();
            string strRead = SR.ReadLine();  // is to be read at this point and found.
            // If the first line is END_OF_FILE the loop never runs and the settings stay empty.
            while (strRead != C_EOF_STR)
            {
                // The line echoed here is the one read on the previous pass, so each entry header
                // appears once, after it has been applied; list item lines are not echoed.
                Console.WriteLine(strRead);
                strRead = SR.ReadLine();
                // Reaching END_OF_FILE ends the read normally, and so does the end of a stream
                // without it, where ReadLine returns null.
                if (strRead == C_EOF_STR || strRead == null) return;
                // A blank line inside the block is treated as a format error: a message box is
                // shown and reading stops with the blank line already consumed.
                if (strRead == "")
                {
                    MessageBox.Show("Internal Error");
                    return;
                }
                // Splitting on single spaces keeps empty pieces for repeated spaces, and the loop
                // below joins the pieces from the third on with one space each, so the value keeps
                // its inner spacing: "2 Title My  Map" gives type 2, ID Title and value "My  Map".
                // An ID cannot contain a space.
                string[] slPieces = strRead.Split(' ');
                // A line with no space in it gives one piece and stops the read with the same
                // message.
                if (slPieces.Length < 2)
                {
                    MessageBox.Show("Internal Error");
                    return;
                }
                string sType = slPieces[0];
                string sID = slPieces[1];
                string sRest = "";
                for (int p = 2; p < slPieces.Length; p++)
                {
                    if (p != 2)
                        sRest += " ";
                    sRest += slPieces[p];
                }
                // Type codes are compared as text, so "00", like any unknown code, matches no case
                // and the line is skipped without error.
                switch (sType)
                {
                    case "#":
                        break;
                    // Convert.ToInt32 throws on text that is not a whole number or is out of
                    // range, including an empty value such as "0 Count", and that exception leaves
                    // ReadSettings.
                    case "0":
                        int nRead = Convert.ToInt32(sRest);
                        SetInteger(sID, nRead);
                        break;
                    case "1":
                        double dRead = Convert.ToDouble(sRest);
                        SetDouble(sID, dRead);
                        break;
                    // Scalar strings are stored untrimmed and are empty when nothing follows the
                    // ID.
                    case "2":
                        SetString(sID, sRest);
                        break;
                    // Scalar booleans are written as integers: 0 reads as false and any other
                    // whole number, such as 1 or -1, as true.
                    case "3":
                        int nBool = Convert.ToInt32(sRest);
                        bool bRead = Convert.ToBoolean(nBool);
                        SetBoolean(sID, bRead);
                        break;
                    // Each following line holds one value and is parsed whole.
                    case "4":
                        string nRestS = SR.ReadLine();
                        List<int> listInt = new List<int>();
                        // List items are read until END_OF_LIST, or the end of the stream; an empty
                        // list is just the marker on the next line. Any text after the ID on the
                        // header line is ignored for lists.
                        while (nRestS != C_END_LIST && nRestS != null)
                        {
                            int value = Convert.ToInt32(nRestS);
                            listInt.Add(value);
                            nRestS = SR.ReadLine();
                        }
                        // If the stream ends before END_OF_LIST, the items read so far are still
                        // stored and the outer loop's next ReadLine returns null, which ends the
                        // read.
                        SetListInteger(sID, listInt);
                        break;
                    case "5":
                        string dRestS = SR.ReadLine();
                        List<double> listDbl = new List<double>();
                        while (dRestS != C_END_LIST && dRestS != null)
                        {
                            double value = Convert.ToDouble(dRestS);
                            listDbl.Add(value);
                            dRestS = SR.ReadLine();
                        }
                        SetListDouble(sID, listDbl);
                        break;
                    case "6":
                        string sRestS = SR.ReadLine();
                        List<string> listStr = new List<string>();
                        while (sRestS != C_END_LIST && sRestS != null)
                        {
                            // String list items are trimmed of surrounding white space, unlike
                            // scalar strings, and a blank line here becomes an empty item, not an
                            // error.
                            string value = sRestS.Trim();
                            listStr.Add(value);
                            sRestS = SR.ReadLine();
                        }
                        SetListString(sID, listStr);
                        break;
                    case "7":
                        string bRestS = SR.ReadLine();
                        List<bool> listBool = new List<bool>();
                        while (bRestS != C_END_LIST && bRestS != null)
                        {
                            // Unlike scalar booleans, list items go through Convert.ToBoolean on
                            // text, which accepts True or False in any letter case and throws on
                            // numbers such as 1.
                            bool value = Convert.ToBoolean(bRestS);
                            listBool.Add(value);
                            bRestS = SR.ReadLine();
                        }
                        SetListBoolean(sID, listBool);
                        break;
                }
            }
        }

        void SetVersion(double dVersion)
        {
            m_dVersion = dVersion;
        }

        /// <summary>
        /// Stores bValue under sID. A new ID gets a new item, an ID already holding a boolean is
        /// updated in place, and an ID holding any other type is replaced by a new boolean item, so
        /// setting a value can change an ID's type. Always returns true.
        /// </summary>
        public bool SetBoolean(string sID, bool bValue)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                CEgSetBool setBool = new CEgSetBool();
                setBool.bValue = bValue;
                m_dicSettings[sID] = setBool;
            }
            else
            {
                // The stored Type, checked here, decides whether the item is updated in place; the
                // cast below is reached only after this check.
                if ( m_dicSettings[sID].Type == CEgSetItem.C_SET_BOOL )
                {
                    ((CEgSetBool)m_dicSettings[sID]).bValue = bValue;
                }
                else
                {
                    // The replacement discards the old item together with its Changed state.
                    CEgSetBool setBool = new CEgSetBool();
                    setBool.bValue = bValue;
                    m_dicSettings[sID] = setBool;
                }
            }
            return true;
        }

        /// <summary>
        /// Same create, update or replace rule as SetBoolean, for doubles; an ID holding an integer
        /// becomes a double item.
        /// </summary>
        public bool SetDouble(string sID, double dValue)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                CEgSetDbl setDbl = new CEgSetDbl();
                setDbl.dValue = dValue;
                m_dicSettings[sID] = setDbl;
            }
            else
            {
                if (m_dicSettings[sID].Type == CEgSetItem.C_SET_DBL)
                {
                    ((CEgSetDbl)m_dicSettings[sID]).dValue = dValue;
                }
                else
                {
                    CEgSetDbl setDbl = new CEgSetDbl();
                    setDbl.dValue = dValue;
                    m_dicSettings[sID] = setDbl;
                }
            }
            return true;
        }

        /// <summary>
        /// Same rule for strings; ReadSettings passes the untrimmed rest of the line.
        /// </summary>
        public bool SetString(string sID, string sValue)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                CEgSetStr setStr = new CEgSetStr();
                setStr.sValue = sValue;
                m_dicSettings[sID] = setStr;
            }
            else
            {
                if (m_dicSettings[sID].Type == CEgSetItem.C_SET_STR)
                {
                    ((CEgSetStr)m_dicSettings[sID]).sValue = sValue;
                }
                else
                {
                    CEgSetStr setStr = new CEgSetStr();
                    setStr.sValue = sValue;
                    m_dicSettings[sID] = setStr;
                }
            }
            return true;
        }

        /// <summary>
        /// Same rule for integers.
        /// </summary>
        public bool SetInteger(string sID, int nValue)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                CEgSetInt setInt = new CEgSetInt();
                setInt.nValue = nValue;
                m_dicSettings[sID] = setInt;
            }
            else
            {
                if (m_dicSettings[sID].Type == CEgSetItem.C_SET_INT)
                {
                    ((CEgSetInt)m_dicSettings[sID]).nValue = nValue;
                }
                else
                {
                    CEgSetInt setInt = new CEgSetInt();
                    setInt.nValue = nValue;
                    m_dicSettings[sID] = setInt;
                }
            }
            return true;
        }

        /// <summary>
        /// The list is handed to the item's listInteger property; whether the item copies or keeps
        /// it depends on that property.
        /// </summary>
        public bool SetListInteger(string sID, List<int> listInt)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                CEgSetListInteger setListInt = new CEgSetListInteger();
                setListInt.listInteger = listInt;
                m_dicSettings[sID] = setListInt;
            }
            else
            {
                if (m_dicSettings[sID].Type == CEgSetItem.C_SET_LINT)
                {
                    ((CEgSetListInteger)m_dicSettings[sID]).listInteger = listInt;
                }
                else
                {
                    CEgSetListInteger setListInt = new CEgSetListInteger();
                    setListInt.listInteger = listInt;
                    m_dicSettings[sID] = setListInt;
                }
            }
            return true;
        }

        public bool SetListString(string sID, List<string> listStr)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                CEgSetListString setListStr = new CEgSetListString();
                setListStr.listString = listStr;
                m_dicSettings[sID] = setListStr;
            }
            else
            {
                if (m_dicSettings[sID].Type == CEgSetItem.C_SET_LSTR)
                {
                    ((CEgSetListString)m_dicSettings[sID]).listString = listStr;
                }
                else
                {
                    CEgSetListString setListStr = new CEgSetListString();
                    setListStr.listString = listStr;
                    m_dicSettings[sID] = setListStr;
                }
            }
            return true;
        }

        /// <summary>
        /// CEgSetListBool's setter copies the elements and sets Changed only when they differ from
        /// what it holds. For example, a new ID given an empty list ends up with Changed still
        /// false, and re-setting equal contents leaves Changed as it was.
        /// </summary>
        public bool SetListBoolean(string sID, List<bool> listBool)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                CEgSetListBool setListBool = new CEgSetListBool();
                setListBool.listBool = listBool;
                m_dicSettings[sID] = setListBool;
            }
            else
            {
                if (m_dicSettings[sID].Type == CEgSetItem.C_SET_LBOOL)
                {
                    ((CEgSetListBool)m_dicSettings[sID]).listBool = listBool;
                }
                else
                {
                    CEgSetListBool setListBool = new CEgSetListBool();
                    setListBool.listBool = listBool;
                    m_dicSettings[sID] = setListBool;
                }
            }
            return true;
        }

        public bool SetListDouble(string sID, List<double> listDbl)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                CEgSetListDouble setListDouble = new CEgSetListDouble();
                setListDouble.listDouble = listDbl;
                m_dicSettings[sID] = setListDouble;
            }
            else
            {
                if (m_dicSettings[sID].Type == CEgSetItem.C_SET_LDBL)
                {
                    ((CEgSetListDouble)m_dicSettings[sID]).listDouble = listDbl;
                }
                else
                {
                    CEgSetListDouble setListDouble = new CEgSetListDouble();
                    setListDouble.listDouble = listDbl;
                    m_dicSettings[sID] = setListDouble;
                }
            }
            return true;
        }

        /// <summary>
        /// Copies the boolean stored under sID into bValue and returns true. It returns false,
        /// leaving bValue unchanged, when the ID is missing or holds another type; for example, a
        /// value read from "0 Flag 1" is an integer and is not returned here.
        /// </summary>
        public bool GetBoolean(string sID, ref bool bValue)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                return false;
            }
            if (m_dicSettings[sID].Type == CEgSetItem.C_SET_BOOL)
            {
                bValue = ((CEgSetBool)m_dicSettings[sID]).bValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// An ID holding an integer is not widened: GetDouble returns false for it.
        /// </summary>
        public bool GetDouble(string sID, ref double dValue)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                return false;
            }
            if (m_dicSettings[sID].Type == CEgSetItem.C_SET_DBL)
            {
                dValue = ((CEgSetDbl)m_dicSettings[sID]).dValue;
                return true;
            }
            return false;
        }

        public bool GetInteger(string sID, ref int nValue)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                return false;
            }
            if (m_dicSettings[sID].Type == CEgSetItem.C_SET_INT)
            {
                nValue = ((CEgSetInt)m_dicSettings[sID]).nValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A value read from an integer or double line is not returned as text.
        /// </summary>
        public bool GetString(string sID, ref string sValue)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                return false;
            }
            if (m_dicSettings[sID].Type == CEgSetItem.C_SET_STR)
            {
                sValue = ((CEgSetStr)m_dicSettings[sID]).sValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// On a match, clears listValue and fills it with the stored items, so the caller gets its
        /// own copy and later edits to it do not reach the setting. listValue must not be null when
        /// the ID matches, and on a false result it is left untouched.
        /// </summary>
        public bool GetListBoolean(string sID, List<bool> listValue)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                return false;
            }
            List<bool> listBool = new List<bool>();
            if (m_dicSettings[sID].Type == CEgSetItem.C_SET_LBOOL)
            {
                listBool = ((CEgSetListBool)m_dicSettings[sID]).listBool;
                listValue.Clear();
                foreach (bool outbool in listBool)
                {
                    listValue.Add(outbool);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same copy-out rule as GetListBoolean, for integers.
        /// </summary>
        public bool GetListInteger(string sID, List<int> listValue)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                return false;
            }
            List<int> listInt = new List<int>();
            if (m_dicSettings[sID].Type == CEgSetItem.C_SET_LINT)
            {
                listInt = ((CEgSetListInteger)m_dicSettings[sID]).listInteger;
                listValue.Clear();
                foreach (int outint in listInt)
                {
                    listValue.Add(outint);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same copy-out rule for doubles.
        /// </summary>
        public bool GetListDouble(string sID, List<double> listValue)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                return false;
            }
            List<double> listDbl = new List<double>();
            if (m_dicSettings[sID].Type == CEgSetItem.C_SET_LDBL)
            {
                listDbl = ((CEgSetListDouble)m_dicSettings[sID]).listDouble;
                listValue.Clear();
                foreach (double outdbl in listDbl)
                {
                    listValue.Add(outdbl);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same copy-out rule for strings; the items are already trimmed if they came from
        /// ReadSettings.
        /// </summary>
        public bool GetListString(string sID, List<string> listValue)
        {
            if (!m_dicSettings.ContainsKey(sID))
            {
                return false;
            }
            List<string> listStr = new List<string>();
            if (m_dicSettings[sID].Type == CEgSetItem.C_SET_LSTR)
            {
                listStr = ((CEgSetListString)m_dicSettings[sID]).listString;
                listValue.Clear();
                foreach (string outstr in listStr)
                {
                    listValue.Add(outstr);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only GetLayerString reads this within the class; it holds the enum's default value until
        /// set.
        /// </summary>
        public CommonTypes.E_EG_LAYER LayerID
        {
            get { return m_eLayerID; }
            set { m_eLayerID = value; }
        }

        public string GetLayerString()
        {
            return GetLayerStringFromID(m_eLayerID);
        }

        /// <summary>
        /// Static lookup from a layer ID to its display name; any ID without a case here yields
        /// "Datasets".
        /// </summary>
        public static string GetLayerStringFromID(CommonTypes.E_EG_LAYER eLayerID)
        {
            switch (eLayerID)
            {
                case CommonTypes.E_EG_LAYER.eWELLS:
                    return "Wells";
                case CommonTypes.E_EG_LAYER.eWELLDIRECT:
                    return "Well Directionals";
                case CommonTypes.E_EG_LAYER.eWELLVELOCITY:
                    return "Well Velocities";
                case CommonTypes.E_EG_LAYER.eWELLTOPS:
                    return "Well Tops";
                case CommonTypes.E_EG_LAYER.eWELLLOGS:
                    return "Well Logs";
                case CommonTypes.E_EG_LAYER.ePLATFORMS:
                    return "Platforms";
                case CommonTypes.E_EG_LAYER.eLEASES:
                    return "Leases";
                case CommonTypes.E_EG_LAYER.ePLANAREA:
                    return "Planning Area";
                case CommonTypes.E_EG_LAYER.eLTI:
                    return "Lease Term Data";
                case CommonTypes.E_EG_LAYER.eBID:
                    return "Bids";
                case CommonTypes.E_EG_LAYER.eLEASEBLOCKS:
                    return "Lease Blocks";
                case CommonTypes.E_EG_LAYER.ePIPELINES:
                    return "Pipelines";
                case CommonTypes.E_EG_LAYER.eCONCESSIONS:
                    return "Concessions";
                case CommonTypes.E_EG_LAYER.eFAIRWAYS:
                    return "Fairways";
                case CommonTypes.E_EG_LAYER.eTHREEMILES:
                    return "3 Mile Lines";
                case CommonTypes.E_EG_LAYER.e8GLINES:
                    return "8 G Lines";
                case CommonTypes.E_EG_LAYER.eSHORELINES:
                    return "Shorelines";
                case CommonTypes.E_EG_LAYER.eWATERDEPTHS:
                    return "Water Depth";
                case CommonTypes.E_EG_LAYER.eSHOTPOINTS2D:
                    return "2D Shotpoints";
                case CommonTypes.E_EG_LAYER.eSHOTPOINTS3D:
                    return "3D Shotpoints";
                case CommonTypes.E_EG_LAYER.eTICKMARKS:
                    return "Tick Marks";
                case CommonTypes.E_EG_LAYER.eFINALBORDER:
                    return "Final Border";
                case CommonTypes.E_EG_LAYER.eEXTERNAL:
                    return "EG Drawing";
                case CommonTypes.E_EG_LAYER.eEXTERNALSHP:
                    return "Shape";
                case CommonTypes.E_EG_LAYER.eEXTERNALDXF:
                    return "DXF";
                case CommonTypes.E_EG_LAYER.eEXTERNALLM:
                    return "Landmark";
                case CommonTypes.E_EG_LAYER.eFIELD:
                    return "Fields";
                case CommonTypes.E_EG_LAYER.eFIELDBLK:
                    return "Field Blocks";
                case CommonTypes.E_EG_LAYER.eRESERVOIR:
                    return "Reservoirs";
                case CommonTypes.E_EG_LAYER.ePLAY:
                    return "Plays";
                case CommonTypes.E_EG_LAYER.ePOOL:
                    return "Pools";
                case CommonTypes.E_EG_LAYER.eSAND:
                    return "Sands";
                case CommonTypes.E_EG_LAYER.eAPD:
                    return "APDs";
                case CommonTypes.E_EG_LAYER.ePLANS:
                    return "Plans";
                case CommonTypes.E_EG_LAYER.ePROSPECT:
                    return "Prospects";
                case CommonTypes.E_EG_LAYER.eUNIT:
                    return "Units";
                case CommonTypes.E_EG_LAYER.eSCOUT:
                    return "Scout";
                case CommonTypes.E_EG_LAYER.eCOUNTYLINE:
                    return "County Lines";
                case CommonTypes.E_EG_LAYER.eSTATELINE:
                    return "State Lines";
                case CommonTypes.E_EG_LAYER.eTWNSEC:
                    return "Township Section";
                case CommonTypes.E_EG_LAYER.eSRVABS:
                    return "Survey Abstract";
                case CommonTypes.E_EG_LAYER.eCULTURE:
                    return "Land Culture";
                case CommonTypes.E_EG_LAYER.eCUSTOM:
                    return "Custom";
                case CommonTypes.E_EG_LAYER.eONSHORELEASES:
                    return "Onshore Leases";
                case CommonTypes.E_EG_LAYER.eOWNERSHIP:
                    return "Ownership";
                default:
                    return "Datasets";
            }
        }

        /// <summary>
        /// Reverse of GetLayerStringFromID, matched on exact, case-sensitive text. Not every type
        /// is listed here, so for Well Directionals, Well Velocities, Well Tops, Well Logs, Bids,
        /// Plays, Pools, Scout, Custom and "Datasets" a name does not convert back, and the result
        /// is eBEGIN.
        /// </summary>
        public CommonTypes.E_EG_LAYER GetLayerIDFromString(string strText)
        {
            CommonTypes.E_EG_LAYER eLayerID;
            switch (strText)
            {
                case "Wells":
                    eLayerID = CommonTypes.E_EG_LAYER.eWELLS;
                    break;
                case "Leases":
                    eLayerID = CommonTypes.E_EG_LAYER.eLEASES;
                    break;
                case "Lease Blocks":
                    eLayerID = CommonTypes.E_EG_LAYER.eLEASEBLOCKS;
                    break;
                case "Pipelines":
                    eLayerID = CommonTypes.E_EG_LAYER.ePIPELINES;
                    break;
                case "Shorelines":
                    eLayerID = CommonTypes.E_EG_LAYER.eSHORELINES;
                    break;
                case "3 Mile Lines":
                    eLayerID = CommonTypes.E_EG_LAYER.eTHREEMILES;
                    break;
                case "Concessions":
                    eLayerID = CommonTypes.E_EG_LAYER.eCONCESSIONS;
                    break;
                case "Final Border":
                    eLayerID = CommonTypes.E_EG_LAYER.eFINALBORDER;
                    break;
                case "Prospects":
                    eLayerID = CommonTypes.E_EG_LAYER.ePROSPECT;
                    break;
                case "Fairways":
                    eLayerID = CommonTypes.E_EG_LAYER.eFAIRWAYS;
                    break;
                case "8 G Lines":
                    eLayerID = CommonTypes.E_EG_LAYER.e8GLINES;
                    break;
                case "Water Depth":
                    eLayerID = CommonTypes.E_EG_LAYER.eWATERDEPTHS;
                    break;
                case "Tick Marks":
                    eLayerID = CommonTypes.E_EG_LAYER.eTICKMARKS;
                    break;
                case "2D Shotpoints":
                    eLayerID = CommonTypes.E_EG_LAYER.eSHOTPOINTS2D;
                    break;
                case "3D Shotpoints":
                    eLayerID = CommonTypes.E_EG_LAYER.eSHOTPOINTS3D;
                    break;
                case "APDs":
                    eLayerID = CommonTypes.E_EG_LAYER.eAPD;
                    break;
                case "Plans":
                    eLayerID = CommonTypes.E_EG_LAYER.ePLANS;
                    break;
                case "Platforms":
                    eLayerID = CommonTypes.E_EG_LAYER.ePLATFORMS;
                    break;
                case "Lease Term Data":
                    eLayerID = CommonTypes.E_EG_LAYER.eLTI;
                    break;
                case "Units":
                    eLayerID = CommonTypes.E_EG_LAYER.eUNIT;
                    break;
                case "Planning Area":
                    eLayerID = CommonTypes.E_EG_LAYER.ePLANAREA;
                    break;
                case "Fields":
                    eLayerID = CommonTypes.E_EG_LAYER.eFIELD;
                    break;
                case "Field Blocks":
                    eLayerID = CommonTypes.E_EG_LAYER.eFIELDBLK;
                    break;
                case "Sands":
                    eLayerID = CommonTypes.E_EG_LAYER.eSAND;
                    break;
                case "Reservoirs":
                    eLayerID = CommonTypes.E_EG_LAYER.eRESERVOIR;
                    break;
                case "Shape":
                    eLayerID = CommonTypes.E_EG_LAYER.eEXTERNALSHP;
                    break;
                case "DXF":
                    eLayerID = CommonTypes.E_EG_LAYER.eEXTERNALDXF;
                    break;
                case "Landmark":
                    eLayerID = CommonTypes.E_EG_LAYER.eEXTERNALLM;
                    break;
                case "EG Drawing":
                    eLayerID = CommonTypes.E_EG_LAYER.eEXTERNAL;
                    break;
                case "County Lines":
                    eLayerID = CommonTypes.E_EG_LAYER.eCOUNTYLINE;
                    break;
                case "State Lines":
                    eLayerID = CommonTypes.E_EG_LAYER.eSTATELINE;
                    break;
                case "Land Culture":
                    eLayerID = CommonTypes.E_EG_LAYER.eCULTURE;
                    break;
                case "Survey Abstract":
                    eLayerID = CommonTypes.E_EG_LAYER.eSRVABS;
                    break;
                case "Township Section":
                    eLayerID = CommonTypes.E_EG_LAYER.eTWNSEC;
                    break;
                case "Onshore Leases":
                    eLayerID = CommonTypes.E_EG_LAYER.eONSHORELEASES;
                    break;
                case "Ownership":
                    eLayerID = CommonTypes.E_EG_LAYER.eOWNERSHIP;
                    break;
                // Any text without a case, including empty text and null, falls through to eBEGIN,
                // which callers can test for to detect a name that did not convert.
                default:
                    eLayerID = CommonTypes.E_EG_LAYER.eBEGIN;
                    break;
            }
            return eLayerID;
        }
    }
}
