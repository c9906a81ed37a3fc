/*
 * Exercises how the host loads this program's settings. It switches the extensions' states, reads
 * an example .mpi file through CEgSettingsManager into MapBounds and per-layer CEgSettings, and
 * round-trips each layer kind through its block name. It also reads one row of the shipped colour
 * table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EgExtensionCommon;
using EgSettings;
using ESRI.ArcGIS.esriSystem;
using SysaRix;
using Xunit;

namespace Tests
{
    // Parts 006 SysaRix, 005 EgSettings and 001 EgExtensionCommon as the host loads them.
    public class SettingsTests
    {
        /// <summary>
        /// Header keys come first, then LAYER blocks that each close with END_OF_FILE. In a block,
        /// each line is a number, a backslash key path and a value. POST_LIST and FLAGS are
        /// followed by their items up to END_OF_LIST. The test reads prefix 0 with GetInteger, 1
        /// with GetDouble, 2 with GetString, 3 with GetBoolean, 6 with GetListString and 7 with
        /// GetListBoolean.
        /// </summary>
        public const string ExampleMpi =
@"# APPNAME IntellexExtension
# VERSION 1.0
PRIME_PROJ 26915
SEC_PROJ 0
XY_BOUNDED 1
LAT_MAX 30.5
LON_MAX -88.0
DEPTH_MAX 0
LAT_MIN 28.0
LON_MIN -92.0
DEPTH_MIN 0
X_MAX 500000
Y_MAX 3400000
Z_MAX 0
X_MIN 300000
Y_MIN 3100000
Z_MIN 0
SCALE 2000
FEET_MAP 1
MAP_WIDTH 36
MAP_HEIGHT 48
MAP_PERCENT 100
PICK_ONE 1
PICK_MULT 0
PICK_WIN 0
CUSTOM_MAP 0
LIST_SIZE 1
AREA EW
BLOCK 910
EXT 0
PROJ_ZONE 15
RECT_LATLON 0
RECT_LAT 0
RECT_LON 0
LAYER EgLib Datasets
# ignored line
6 POST_LIST
Default
END_OF_LIST
2 Default\Set1\DATASET GOM Leases 2009
3 PUBLISHMAP 1
END_OF_FILE
LAYER EgLib Lease_Blocks
# ignored line
0 Default\Set1\WIDTH 2
3 Default\ON_OFF 0
1 Default\TEXT_HEIGHT 0.125
7 Default\FLAGS
True
False
END_OF_LIST
END_OF_FILE
LAYER EgLib Plants
# ignored line
3 Default\ON_OFF 1
END_OF_FILE
";

        [Fact]
        public void HostStartsEgAppExtAndItsStateEnablesAndDisables()
        {
            ArcMap.ArcMapApplication app = TestEnv.StartHost();
            // The extension is found by the CLSID of a fresh instance, so the ID must not depend
            // on instance state.
            EgAppExt ext = app.FindExtensionByCLSID(new EgAppExt().ID) as EgAppExt;
            Assert.NotNull(ext);
            Assert.Equal(esriExtensionState.esriESEnabled, ext.State);
            ext.State = esriExtensionState.esriESDisabled;
            Assert.Equal(esriExtensionState.esriESDisabled, ext.State);
            ext.State = esriExtensionState.esriESEnabled;
            Assert.Equal(esriExtensionState.esriESEnabled, ext.State);
            // The map builder's extension, turned off, can be turned on again.
            IExtensionConfig cybeVex = (IExtensionConfig)app.FindExtensionByCLSID(new CybeVex.CybeVexAppExt().ID);
            // Disabling and then enabling must leave the extension usable, not stuck off.
            cybeVex.State = esriExtensionState.esriESDisabled;
            cybeVex.State = esriExtensionState.esriESEnabled;
            Assert.Equal(esriExtensionState.esriESEnabled, cybeVex.State);
        }

        [Fact]
        public void MpiFileIsReadIntoBoundsAndLayerSettings()
        {
            string file = Path.Combine(TestEnv.NewFolder("mpi"), "map.mpi");
            // Line endings are forced to LF with one final newline, because the later edits search
            // for text such as "LIST_SIZE 1\nAREA EW" that only matches LF files.
            File.WriteAllText(file, ExampleMpi.Replace("\r\n", "\n").TrimEnd('\n') + "\n");
            CEgSettingsManager manager = new CEgSettingsManager();
            manager.ReadNewSettings(file);

            Assert.Equal(26915, manager.MapBounds.PrimeProj);
            Assert.Equal(2000, manager.MapBounds.Scale);
            Assert.True(manager.MapBounds.FeetMap);
            Assert.Equal(-92.0, manager.MapBounds.LonMin);
            // AREA and BLOCK each become one list entry, since LIST_SIZE is 1.
            Assert.Equal(new List<string> { "EW" }, manager.MapBounds.listArea);
            Assert.Equal(new List<string> { "910" }, manager.MapBounds.listBlock);

            // The Datasets block holds the map-wide settings; a layer's block is found by its name.
            string dataset = "";
            // The Datasets block is reached through eTEMPLATE. The value is the whole rest of the
            // line, spaces included.
            Assert.True(manager.GetLayerSettings(CommonTypes.E_EG_LAYER.eTEMPLATE).GetString("Default\\Set1\\DATASET", ref dataset));
            Assert.Equal("GOM Leases 2009", dataset);
            CEgSettings blocks = manager.GetLayerSettings(CommonTypes.E_EG_LAYER.eLEASEBLOCKS);
            int width = 0;
            // Starting at true lets Assert.False show that ON_OFF 0 actually overwrote the value.
            bool on = true;
            double height = 0;
            List<bool> flags = new List<bool>();
            Assert.True(blocks.GetInteger("Default\\Set1\\WIDTH", ref width));
            Assert.True(blocks.GetBoolean("Default\\ON_OFF", ref on));
            Assert.True(blocks.GetDouble("Default\\TEXT_HEIGHT", ref height));
            Assert.True(blocks.GetListBoolean("Default\\FLAGS", flags));
            Assert.Equal(2, width);
            Assert.False(on);
            Assert.Equal(0.125, height);
            Assert.Equal(new List<bool> { true, false }, flags);
            // A value is read back only as the type it was stored as.
            string asText = "";
            // WIDTH was stored under prefix 0, so asking for it as a string returns false.
            Assert.False(blocks.GetString("Default\\Set1\\WIDTH", ref asText));
            // A layer this program has no kind for is read past, and its settings are nowhere.
            Assert.Null(manager.GetLayerSettings(CommonTypes.E_EG_LAYER.ePLAY));

            // A map of no picks, read next, has no areas or blocks.
            File.WriteAllText(file, File.ReadAllText(file).Replace("LIST_SIZE 1\nAREA EW\nBLOCK 910\nEXT 0\n", "LIST_SIZE 0\n"));
            // Reading into the same manager replaces the earlier lists, so EW and 910 from the
            // first read do not linger.
            manager.ReadNewSettings(file);
            Assert.Empty(manager.MapBounds.listArea);
            Assert.Empty(manager.MapBounds.listBlock);

            // A file cut short, without its end markers, is read up to its end.
            string text = File.ReadAllText(file);
            // Cutting at the last END_OF_FILE leaves the Plants block open. The Lease_Blocks block
            // before it must still be read.
            File.WriteAllText(file, text.Substring(0, text.LastIndexOf("END_OF_FILE")));
            manager.ReadNewSettings(file);
            Assert.True(manager.GetLayerSettings(CommonTypes.E_EG_LAYER.eLEASEBLOCKS).GetBoolean("Default\\ON_OFF", ref on));
            // The cut lands just after POST_LIST's one item, before END_OF_LIST, so the list must
            // still hold "Default".
            File.WriteAllText(file, text.Substring(0, text.IndexOf("Default\nEND_OF_LIST") + "Default\n".Length));
            manager.ReadNewSettings(file);
            List<string> posts = new List<string>();
            Assert.True(manager.GetLayerSettings(CommonTypes.E_EG_LAYER.eTEMPLATE).GetListString("POST_LIST", posts));
            Assert.Equal(new List<string> { "Default" }, posts);
        }

        [Fact]
        public void EveryLayerKindMapsToItsNameAndBack()
        {
            CEgSettings settings = new CEgSettings();
            foreach (CommonTypes.E_EG_LAYER layer in new[] {
                CommonTypes.E_EG_LAYER.eWELLS, CommonTypes.E_EG_LAYER.eLEASES, CommonTypes.E_EG_LAYER.eLEASEBLOCKS,
                CommonTypes.E_EG_LAYER.ePIPELINES, CommonTypes.E_EG_LAYER.ePROSPECT, CommonTypes.E_EG_LAYER.eCONCESSIONS,
                CommonTypes.E_EG_LAYER.eFAIRWAYS, CommonTypes.E_EG_LAYER.eTHREEMILES, CommonTypes.E_EG_LAYER.e8GLINES,
                CommonTypes.E_EG_LAYER.eSHORELINES, CommonTypes.E_EG_LAYER.eWATERDEPTHS, CommonTypes.E_EG_LAYER.eTICKMARKS,
                CommonTypes.E_EG_LAYER.eFINALBORDER, CommonTypes.E_EG_LAYER.eSHOTPOINTS2D, CommonTypes.E_EG_LAYER.eSHOTPOINTS3D,
                CommonTypes.E_EG_LAYER.eAPD, CommonTypes.E_EG_LAYER.ePLANS, CommonTypes.E_EG_LAYER.ePLATFORMS,
                CommonTypes.E_EG_LAYER.eLTI, CommonTypes.E_EG_LAYER.eUNIT, CommonTypes.E_EG_LAYER.ePLANAREA,
                CommonTypes.E_EG_LAYER.eFIELD, CommonTypes.E_EG_LAYER.eFIELDBLK, CommonTypes.E_EG_LAYER.eSAND,
                CommonTypes.E_EG_LAYER.eRESERVOIR, CommonTypes.E_EG_LAYER.eCOUNTYLINE, CommonTypes.E_EG_LAYER.eSTATELINE,
                CommonTypes.E_EG_LAYER.eCULTURE, CommonTypes.E_EG_LAYER.eSRVABS, CommonTypes.E_EG_LAYER.eTWNSEC })
            {
                // GetLayerStringFromID is static while GetLayerIDFromString needs an instance.
                // Every kind must map to a name other than Datasets, which eTEMPLATE uses, and
                // back to itself.
                string name = CEgSettings.GetLayerStringFromID(layer);
                Assert.NotEqual("Datasets", name);
                Assert.Equal(layer, settings.GetLayerIDFromString(name));
            }
            // "Well Tops" is not in the round-trip list and maps to eBEGIN.
            Assert.Equal(CommonTypes.E_EG_LAYER.eBEGIN, settings.GetLayerIDFromString("Well Tops"));
        }

        [Fact]
        public void ColourOfARowIsReadFromTheShippedTable()
        {
            Assert.True(EgColor.LoadFile(""));
            // Rows count from the first line after the comments: row 59 is "59 ..." in the shipped table.
            string row = Array.Find(File.ReadAllLines(Path.Combine(TestEnv.Home, "Tab", "rgb_color.tab")), l => l.StartsWith("59 "));
            // The row is split on single spaces, so fields 1 to 3 are red, green and blue only if
            // the table separates them by one space.
            string[] rgb = row.Split(' ');
            // GetRGBColor looks the row up by its number, 59, not by its position in the file.
            ESRI.ArcGIS.Display.IRgbColor colour = EgColor.GetRGBColor(59);
            Assert.Equal(int.Parse(rgb[1]), colour.Red);
            Assert.Equal(int.Parse(rgb[2]), colour.Green);
            Assert.Equal(int.Parse(rgb[3]), colour.Blue);
        }
    }
}
