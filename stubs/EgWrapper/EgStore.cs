// Stand-in for the company database (Oracle) that the engine library EgWrapper.EgLib reads the map
// data from, which can't be had here: a local data store, a folder of sample shapefiles (NAD 1927
// geographic) listed in its Catalog.txt, one line a shapefile in the first columns of
// layerSettings.txt (file shpLayer shapeType egLayer). Shapefiles are read and written through
// NetTopologySuite.IO.Esri.Shapefile.
using System;
using System.Collections.Generic;
using System.IO;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using NetTopologySuite.Operation.Polygonize;
using E_EG_LAYER = SysaRix.CommonTypes.E_EG_LAYER;
using E_SHP_FILE_Layer = SysaRix.CommonTypes.E_SHP_FILE_Layer;

namespace EgWrapper
{
    internal class EgStore
    {
        public const string C_CATALOG = "\\Catalog.txt";
        public const string C_NAD27 = "GEOGCS[\"GCS_North_American_1927\",DATUM[\"D_North_American_1927\",SPHEROID[\"Clarke_1866\",6378206.4,294.9786982]],PRIMEM[\"Greenwich\",0.0],UNIT[\"Degree\",0.0174532925199433]]";
        // The field of the county lines that holds the county code (state code + county code).
        private const string C_COUNTY_CODE = "API_ST_CT";

        /// <summary>
        /// One shapefile of the store.
        /// </summary>
        public class Entry
        {
            public string File;
            public int ShpLayer;
            public int ShapeType;
            public E_EG_LAYER Layer;
        }

        private string m_strFolder;

        public EgStore(string strFolder)
        {
            m_strFolder = strFolder;
        }

        public string Folder
        {
            get { return m_strFolder; }
        }

        public bool Exists
        {
            get { return File.Exists(m_strFolder + C_CATALOG); }
        }

        public List<Entry> Entries()
        {
            List<Entry> listEntries = new List<Entry>();
            foreach (string strLine in File.ReadAllLines(m_strFolder + C_CATALOG))
            {
                if (strLine.Trim() == "" || strLine.StartsWith("#"))
                {
                    continue;
                }
                string[] split = strLine.Split(' ');
                Entry entry = new Entry();
                entry.File = split[0];
                entry.ShpLayer = Convert.ToInt32(split[1]);
                entry.ShapeType = Convert.ToInt32(split[2]);
                entry.Layer = (E_EG_LAYER)Convert.ToInt32(split[3]);
                listEntries.Add(entry);
            }
            return listEntries;
        }

        /// <summary>
        /// The shapefiles of one layer kind, in catalog order.
        /// </summary>
        public List<Entry> Entries(E_EG_LAYER eLayer)
        {
            List<Entry> listEntries = new List<Entry>();
            foreach (Entry entry in Entries())
            {
                if (entry.Layer == eLayer)
                {
                    listEntries.Add(entry);
                }
            }
            return listEntries;
        }

        /// <summary>
        /// The layer kinds the store holds, in catalog order.
        /// </summary>
        public List<E_EG_LAYER> Layers()
        {
            List<E_EG_LAYER> listLayers = new List<E_EG_LAYER>();
            foreach (Entry entry in Entries())
            {
                if (!listLayers.Contains(entry.Layer))
                {
                    listLayers.Add(entry.Layer);
                }
            }
            return listLayers;
        }

        public List<string> FieldNames(Entry entry)
        {
            List<string> listNames = new List<string>();
            using (ShapefileReader reader = Shapefile.OpenRead(FilePath(m_strFolder + "\\" + entry.File)))
            {
                foreach (NetTopologySuite.IO.Esri.Dbf.Fields.DbfField field in reader.Fields)
                {
                    listNames.Add(field.Name);
                }
            }
            return listNames;
        }

        public Feature[] Read(Entry entry)
        {
            return Shapefile.ReadAllFeatures(FilePath(m_strFolder + "\\" + entry.File));
        }

        /// <summary>
        /// The text of a field of a row, "" for a field the row doesn't have.
        /// </summary>
        public static string Text(IFeature feature, string strField)
        {
            if (!feature.Attributes.Exists(strField) || feature.Attributes[strField] == null)
            {
                return "";
            }
            return Convert.ToString(feature.Attributes[strField], System.Globalization.CultureInfo.InvariantCulture).Trim();
        }

        /// <summary>
        /// The area of a pick key: "AreaCode#BlockNum" + Extension for a block (e.g. "EW#910"), or
        /// "code#code" for a county (e.g. "42001#42001"). Null when the store holds no such block or
        /// county. The area, block and extension of the pick come back for the pick lists.
        /// </summary>
        public Geometry FindPick(string strKey, out string strArea, out string strBlock, out string strExt)
        {
            int nIndex = strKey.IndexOf('#');
            strArea = nIndex < 0 ? strKey : strKey.Substring(0, nIndex);
            strBlock = nIndex < 0 ? "" : strKey.Substring(nIndex + 1);
            strExt = "";
            foreach (Entry entry in Entries(E_EG_LAYER.eLEASEBLOCKS))
            {
                if (entry.ShpLayer != (int)E_SHP_FILE_Layer.eShpLeaseBlock)
                {
                    continue;
                }
                foreach (Feature feature in Read(entry))
                {
                    if (Text(feature, "AreaCode") == strArea && Text(feature, "BlockNum") + Text(feature, "Extension") == strBlock)
                    {
                        strBlock = Text(feature, "BlockNum");
                        strExt = Text(feature, "Extension");
                        return feature.Geometry;
                    }
                }
            }
            foreach (Entry entry in Entries(E_EG_LAYER.eCOUNTYLINE))
            {
                if (entry.ShpLayer != (int)E_SHP_FILE_Layer.eShpCountyLine)
                {
                    continue;
                }
                foreach (Feature feature in Read(entry))
                {
                    if (Text(feature, C_COUNTY_CODE) == strArea)
                    {
                        return Polygons(new List<Geometry> { feature.Geometry });
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The land the county lines enclose (the USA states), or null when the store has none.
        /// </summary>
        public Geometry CountyArea()
        {
            List<Geometry> listLines = new List<Geometry>();
            foreach (Entry entry in Entries(E_EG_LAYER.eCOUNTYLINE))
            {
                if (entry.ShpLayer == (int)E_SHP_FILE_Layer.eShpCountyLine)
                {
                    foreach (Feature feature in Read(entry))
                    {
                        listLines.Add(feature.Geometry);
                    }
                }
            }
            return listLines.Count == 0 ? null : Polygons(listLines).Union();
        }

        /// <summary>
        /// The name of the state whose state lines enclose the point, "" when none does.
        /// </summary>
        public string StateAt(Geometry point)
        {
            foreach (Entry entry in Entries(E_EG_LAYER.eSTATELINE))
            {
                if (entry.ShpLayer != (int)E_SHP_FILE_Layer.eShpStateLine)
                {
                    continue;
                }
                foreach (Feature feature in Read(entry))
                {
                    if (Polygons(new List<Geometry> { feature.Geometry }).Contains(point))
                    {
                        return Text(feature, "StateName");
                    }
                }
            }
            return "";
        }

        private static Geometry Polygons(List<Geometry> listLines)
        {
            Polygonizer polygonizer = new Polygonizer();
            polygonizer.Add(listLines);
            return new GeometryFactory().BuildGeometry(polygonizer.GetPolygons());
        }

        /// <summary>
        /// Writes the features of a store shapefile that lie in the region, clipped to it, to
        /// strFile, with a NAD27 .prj. A non-null strPostUset adds a PostUset field (the wells, whose
        /// picks name their post and user set). Returns the number of features written; nothing is
        /// written when none lies in the region.
        /// </summary>
        public int Export(Entry entry, Geometry region, string strFile, string strPostUset)
        {
            ShapefileWriterOptions options;
            List<IFeature> listFeatures = new List<IFeature>();
            using (ShapefileReader reader = Shapefile.OpenRead(FilePath(m_strFolder + "\\" + entry.File)))
            {
                options = new ShapefileWriterOptions(reader);
                bool bDeleted;
                Feature feature;
                while (reader.Read(out bDeleted, out feature))
                {
                    Geometry part = bDeleted ? null : Clip(feature.Geometry, region);
                    if (part == null)
                    {
                        continue;
                    }
                    if (strPostUset != null)
                    {
                        feature.Attributes.Add("PostUset", strPostUset);
                    }
                    listFeatures.Add(new Feature(part, feature.Attributes));
                }
            }
            if (listFeatures.Count == 0)
            {
                return 0;
            }
            if (strPostUset != null)
            {
                options.AddCharacterField("PostUset", 40);
            }
            options.Projection = C_NAD27;
            Write(strFile, options, listFeatures);
            return listFeatures.Count;
        }

        /// <summary>
        /// The part of a geometry inside the region, keeping only parts of the geometry's own
        /// dimension (a block beside the picked one touches it along an edge and is left out). Null
        /// when nothing is left.
        /// </summary>
        public static Geometry Clip(Geometry geometry, Geometry region)
        {
            if (geometry == null || geometry.IsEmpty || !geometry.Intersects(region))
            {
                return null;
            }
            if (geometry.Dimension == Dimension.Point)
            {
                return geometry;
            }
            Geometry clipped = geometry.Intersection(region);
            List<Geometry> listParts = new List<Geometry>();
            for (int i = 0; i < clipped.NumGeometries; i++)
            {
                Geometry part = clipped.GetGeometryN(i);
                if (!part.IsEmpty && part.Dimension == geometry.Dimension)
                {
                    listParts.Add(part);
                }
            }
            if (listParts.Count == 0)
            {
                return null;
            }
            return geometry.Factory.BuildGeometry(listParts);
        }

        public static void Write(string strFile, ShapefileWriterOptions options, List<IFeature> listFeatures)
        {
            using (ShapefileWriter writer = Shapefile.OpenWrite(FilePath(strFile), options))
            {
                foreach (IFeature feature in listFeatures)
                {
                    writer.Write(feature);
                }
            }
        }

        /// <summary>
        /// Adds a shapefile to the store as a layer kind: copies its files into the store folder
        /// under a name not yet used and appends it to the catalog. Its shapefile kind is the one
        /// the store already has for that layer kind and shape type, else none (0). Returns the
        /// name it got.
        /// </summary>
        public string Add(string strShapefile, E_EG_LAYER eLayer)
        {
            int nShapeType = (int)Shapefile.GetShapeType(FilePath(strShapefile)) % 10;
            int nShpLayer = 0;
            foreach (Entry entry in Entries(eLayer))
            {
                if (entry.ShapeType == nShapeType)
                {
                    nShpLayer = entry.ShpLayer;
                    break;
                }
            }
            string strSource = FilePath(strShapefile);
            string strBase = Path.GetFileNameWithoutExtension(strSource).ToLower().Replace(' ', '_');
            string strName = strBase;
            for (int i = 1; File.Exists(m_strFolder + "\\" + strName + ".shp"); i++)
            {
                strName = strBase + "_" + i;
            }
            foreach (string strExt in new string[] { ".shp", ".shx", ".dbf", ".prj", ".cpg" })
            {
                string strFrom = Path.ChangeExtension(strSource, strExt);
                if (File.Exists(strFrom))
                {
                    File.Copy(strFrom, m_strFolder + "\\" + strName + strExt);
                }
            }
            File.AppendAllText(m_strFolder + C_CATALOG, strName + ".shp " + nShpLayer + " " + nShapeType + " " + (int)eLayer + "\n");
            return strName + ".shp";
        }

        /// <summary>
        /// NetTopologySuite opens files itself, so it gets the path with this system's separator
        /// (the callers' paths use backslashes).
        /// </summary>
        private static string FilePath(string strPath)
        {
            return strPath.Replace('\\', Path.DirectorySeparatorChar);
        }
    }
}
