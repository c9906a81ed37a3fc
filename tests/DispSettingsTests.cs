/*
 * Builds a folder with a one-polygon lease shapefile, a layerSettings.txt and a color.txt, then
 * loads both text files into EgDispSettings. It checks the layer lookups and the symbol
 * EgDispSettings puts on a layer opened from that shapefile. The file name lease.shp is the key
 * that ties the ESRI layer to its settings and colours.
 */
using System.Collections.Generic;
using System.IO;
using EgSettings;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesFile;
using ESRI.ArcGIS.Display;
using ESRI.ArcGIS.Geodatabase;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using SysaRix;
using Xunit;

namespace Tests
{
    public class DispSettingsTests
    {
        /// <summary>
        /// Wraps the single feature in an array because the NetTopologySuite shapefile writer takes
        /// a sequence of features.
        /// </summary>
        internal static void WriteShapefile(string shp, Geometry geometry, IDictionary<string, object> attributes)
        {
            NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(new[] { new Feature(geometry, new AttributesTable(attributes)) }, shp);
        }

        [Fact]
        public void LayerSettingsAndColoursAreAppliedToTheLayerSymbol()
        {
            string dir = TestEnv.NewFolder("disp");
            GeometryFactory gf = new GeometryFactory();
            WriteShapefile(Path.Combine(dir, "lease.shp"), gf.ToGeometry(new Envelope(-91, -90.9, 28.3, 28.4)), new Dictionary<string, object> { { "LeaseNum", "G1" } });
            // Each line starts with a shapefile name. The test expects lease.shp and leaseText.shp
            // to fall under one layer kind, and wells.shp to stay out of that kind's list.
            File.WriteAllText(Path.Combine(dir, "layerSettings.txt"), "lease.shp 1 5 13 Default Set1\nleaseText.shp 2 1 13 Default Set1\nwells.shp 6 1 25 Default Set1\n");
            // Each colour key is the shapefile name plus _FillColor or _LineColor, followed by
            // red, green and blue.
            File.WriteAllText(Path.Combine(dir, "color.txt"), "lease.shp_FillColor 255 255 0\nlease.shp_LineColor 255 255 255\n");

            EgDispSettings disp = new EgDispSettings();
            disp.LoadLayerBaseSettings(dir);
            disp.LoadLayerColor(dir);
            EgDispSettings.LayerBaseSetting lease = null;
            Assert.True(disp.GetLayerBaseSettings("lease.shp", ref lease));
            Assert.Equal(CommonTypes.E_SHP_FILE_Layer.eShpLease, lease.eShpFileLayer);
            Assert.Equal(CommonTypes.E_EG_LAYER.eLEASES, lease.eLayer);
            List<string> files;
            Assert.True(disp.GetSubLayerNames(CommonTypes.E_EG_LAYER.eLEASES, out files));
            // The names come back in the order layerSettings.txt lists them.
            Assert.Equal(new List<string> { "lease.shp", "leaseText.shp" }, files);

            IFeatureLayer layer = new FeatureLayerClass();
            // The shapefile workspace names a feature class after its .shp file without the
            // extension, hence "lease".
            layer.FeatureClass = ((IFeatureWorkspace)new ShapefileWorkspaceFactoryClass().OpenFromFile(dir, 0)).OpenFeatureClass("lease");
            disp.AssignLayerColorForPolygon((IGeoFeatureLayer)layer, "lease.shp");
            ISimpleFillSymbol fill = (ISimpleFillSymbol)((ISimpleRenderer)((IGeoFeatureLayer)layer).Renderer).Symbol;
            IRgbColor fillColour = (IRgbColor)fill.Color;
            Assert.Equal(new[] { 255, 255, 0 }, new[] { fillColour.Red, fillColour.Green, fillColour.Blue });
            // White in color.txt is drawn as black.
            Assert.Equal(0, ((IRgbColor)fill.Outline.Color).RGB);
        }
    }
}
