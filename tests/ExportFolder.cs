using System.Collections.Generic;
using System.IO;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;

namespace Tests
{
    /// <summary>
    /// Writes an export folder as the engine leaves it for the map builder: WORK\MXD Files\map_param.txt,
    /// WORK\savefiles\<map>.mpi and WORK\MXD Files\Shapefiles_<map> with its shapefiles,
    /// layerSettings.txt, color.txt and FileFbdrBounds.txt.
    /// </summary>
    public class ExportFolder
    {
        private static readonly GeometryFactory s_gf = new GeometryFactory();
        private readonly List<string> m_settings = new List<string>();
        private readonly List<string> m_colours = new List<string>();

        public ExportFolder(string mapName)
        {
            MapName = mapName;
            Folder = Path.Combine(TestEnv.Work, "MXD Files", "Shapefiles_" + mapName);
            if (Directory.Exists(Folder))
                Directory.Delete(Folder, true);
            Directory.CreateDirectory(Folder);
        }

        public string MapName { get; private set; }
        public string Folder { get; private set; }
        public string Mxd { get { return Path.Combine(TestEnv.Work, "MXD Files", MapName + ".mxd"); } }

        public static Geometry Box(double x0, double y0, double x1, double y1)
        {
            return s_gf.ToGeometry(new Envelope(x0, x1, y0, y1));
        }

        public static Geometry Pt(double x, double y)
        {
            return s_gf.CreatePoint(new Coordinate(x, y));
        }

        /// <summary>
        /// One shapefile and its line in layerSettings.txt: kind of file, shape type, layer kind.
        /// </summary>
        public void Add(string name, int shpLayer, int shapeType, int egLayer, Geometry[] shapes, params Dictionary<string, object>[] rows)
        {
            List<IFeature> features = new List<IFeature>();
            for (int i = 0; i < shapes.Length; i++)
                features.Add(new Feature(shapes[i], new AttributesTable(rows[i])));
            NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(features, Path.Combine(Folder, name + ".shp"));
            m_settings.Add(string.Format("{0}.shp {1} {2} {3} Default Set1", name, shpLayer, shapeType, egLayer));
        }

        public void Colour(string key, int r, int g, int b)
        {
            m_colours.Add(string.Format("{0} {1} {2} {3}", key, r, g, b));
        }

        public void Write(string mpi, double minX, double minY, double maxX, double maxY)
        {
            File.WriteAllLines(Path.Combine(Folder, "layerSettings.txt"), m_settings);
            File.WriteAllLines(Path.Combine(Folder, "color.txt"), m_colours);
            File.WriteAllText(Path.Combine(Folder, "FileFbdrBounds.txt"), string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "FINALBORDER_BOUNDS_MINX {0}\nFINALBORDER_BOUNDS_MINY {1}\nFINALBORDER_BOUNDS_MAXX {2}\nFINALBORDER_BOUNDS_MAXY {3}\n", minX, minY, maxX, maxY));
            File.WriteAllText(Path.Combine(TestEnv.Work, "MXD Files", "map_param.txt"), MapName + "\n");
            File.WriteAllText(Path.Combine(TestEnv.Work, "savefiles", MapName + ".mpi"), mpi.Replace("\r\n", "\n"));
        }
    }
}
