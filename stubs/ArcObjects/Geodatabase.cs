// Stand-in for the ESRI ArcObjects libraries ESRI.ArcGIS.Geodatabase, DataSourcesFile and
// DataSourcesGDB, which can't be had here. A shapefile workspace is a folder; its feature classes read
// and write real shapefiles through NetTopologySuite.IO.Esri.Shapefile. A file geodatabase is a folder
// that holds the annotation classes made in it, as shapefiles of their own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.IO.Esri;
using NtsFeature = NetTopologySuite.Features.Feature;

namespace ESRI.ArcGIS.Geodatabase
{
    public enum esriDatasetType
    {
        esriDTFeatureClass = 5
    }

    public enum esriWorkspaceType
    {
        esriFileSystemWorkspace = 0,
        esriLocalDatabaseWorkspace = 1
    }

    public enum esriFieldType
    {
        esriFieldTypeInteger = 1,
        esriFieldTypeDouble = 3,
        esriFieldTypeString = 4,
        esriFieldTypeDate = 5,
        esriFieldTypeOID = 6,
        esriFieldTypeGeometry = 7
    }

    public interface IField
    {
        string Name { get; }
        esriFieldType Type { get; }
    }

    public interface IFields
    {
        int FieldCount { get; }
        IField get_Field(int index);
        int FindField(string Name);
    }

    public interface IRow
    {
        int OID { get; }
        IFields Fields { get; }
        object get_Value(int index);
    }

    public interface IFeature : IRow
    {
        IGeometry Shape { get; }
    }

    public interface IQueryFilter
    {
    }

    public interface ITable
    {
        IFields Fields { get; }
        int FindField(string Name);
        IRow GetRow(int OID);
    }

    public interface IWorkspace
    {
        esriWorkspaceType Type { get; }
        string PathName { get; }
    }

    public interface IWorkspace2 : IWorkspace
    {
        bool get_NameExists(esriDatasetType Type, string Name);
    }

    public interface IDataset
    {
        string Name { get; }
        string BrowseName { get; set; }
        IWorkspace Workspace { get; }
    }

    public interface IGeoDataset
    {
        IEnvelope Extent { get; }
        ISpatialReference SpatialReference { get; }
    }

    public interface IFeatureDataset : IDataset
    {
    }

    public interface IFeatureClass : ITable
    {
        string AliasName { get; }
        string OIDFieldName { get; }
        esriGeometryType ShapeType { get; }
        IFeatureDataset FeatureDataset { get; }
        int FeatureCount(IQueryFilter QueryFilter);
        IFeature GetFeature(int ID);
    }

    public interface IFeatureWorkspace
    {
        IFeatureClass OpenFeatureClass(string Name);
    }

    public interface IWorkspaceFactory
    {
        IWorkspace OpenFromFile(string fileName, int hWnd);
    }

    public interface IWorkspaceFactory2 : IWorkspaceFactory
    {
    }

    public class Field : IField
    {
        public Field(string name, esriFieldType type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; private set; }
        public esriFieldType Type { get; private set; }
    }

    public class Fields : IFields
    {
        private readonly List<IField> m_fields;

        public Fields(List<IField> fields)
        {
            m_fields = fields;
        }

        public int FieldCount { get { return m_fields.Count; } }
        public IField get_Field(int index) { return m_fields[index]; }

        public int FindField(string Name)
        {
            return m_fields.FindIndex(f => string.Equals(f.Name, Name, StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>
    /// A feature of a shapefile: field 0 is the FID, field 1 the shape, the others its attributes.
    /// </summary>
    public class ShapefileFeature : ComObject, IFeature
    {
        private readonly object[] m_values;

        public ShapefileFeature(ShapefileFeatureClass featureClass, int oid, IGeometry shape, object[] values)
        {
            FeatureClass = featureClass;
            OID = oid;
            Shape = shape;
            m_values = values;
        }

        public ShapefileFeatureClass FeatureClass { get; private set; }
        public int OID { get; private set; }
        public IGeometry Shape { get; private set; }
        public IFields Fields { get { return FeatureClass.Fields; } }

        public object get_Value(int index)
        {
            if (index == 0) return OID;
            if (index == 1) return Shape;
            return m_values[index - 2] ?? DBNull.Value;
        }

        public object GetValue(string field)
        {
            int i = FeatureClass.FindField(field);
            return i < 0 ? null : get_Value(i);
        }
    }

    public class ShapefileFeatureClass : IFeatureClass, IDataset, IGeoDataset
    {
        private List<ShapefileFeature> m_features;
        private Fields m_fields;
        private esriGeometryType m_shapeType;

        public ShapefileFeatureClass(IWorkspace workspace, string shpPath)
        {
            Workspace = workspace;
            ShpPath = shpPath;
            Name = System.IO.Path.GetFileNameWithoutExtension(shpPath);
            BrowseName = Name;
        }

        public string ShpPath { get; private set; }
        public string Name { get; private set; }
        public string BrowseName { get; set; }
        public IWorkspace Workspace { get; private set; }
        public string AliasName { get { return Name; } }
        public string OIDFieldName { get { return "FID"; } }
        public IFeatureDataset FeatureDataset { get { return null; } }
        public IFields Fields { get { Load(); return m_fields; } }
        public esriGeometryType ShapeType { get { Load(); return m_shapeType; } }
        public IReadOnlyList<ShapefileFeature> Features { get { Load(); return m_features; } }

        public int FindField(string Name) { return Fields.FindField(Name); }
        /// <summary>
        /// The filter is ignored and every feature is counted, where ArcObjects counts only the
        /// rows the filter selects.
        /// </summary>
        public int FeatureCount(IQueryFilter QueryFilter) { return Features.Count; }
        public IRow GetRow(int OID) { return GetFeature(OID); }

        public IFeature GetFeature(int ID)
        {
            if (ID < 0 || ID >= Features.Count)
                throw new System.Runtime.InteropServices.COMException("A requested row object could not be located.");
            return Features[ID];
        }

        public IEnvelope Extent
        {
            get
            {
                EnvelopeClass env = new EnvelopeClass();
                foreach (ShapefileFeature f in Features)
                    env.Union(f.Shape.Envelope);
                return env;
            }
        }

        /// <summary>
        /// Without a .prj file beside the shapefile this gives null, where ArcObjects gives an
        /// unknown coordinate system.
        /// </summary>
        public ISpatialReference SpatialReference
        {
            get
            {
                string prj = System.IO.Path.ChangeExtension(ShpPath, ".prj");
                return File.Exists(prj) ? SpatialReferenceEnvironmentClass.FromPrj(File.ReadAllText(prj)) : null;
            }
        }

        private void Load()
        {
            if (m_features != null)
                return;
            List<IField> fields = new List<IField> { new Field("FID", esriFieldType.esriFieldTypeOID), new Field("Shape", esriFieldType.esriFieldTypeGeometry) };
            m_features = new List<ShapefileFeature>();
            using (var reader = Shapefile.OpenRead(ShpPath))
            {
                m_shapeType = ToGeometryType(reader.ShapeType);
                List<string> names = new List<string>();
                foreach (var f in reader.Fields)
                {
                    names.Add(f.Name);
                    fields.Add(new Field(f.Name, f is NetTopologySuite.IO.Esri.Dbf.Fields.DbfCharacterField ? esriFieldType.esriFieldTypeString :
                                                 f is NetTopologySuite.IO.Esri.Dbf.Fields.DbfDateField ? esriFieldType.esriFieldTypeDate :
                                                 f is NetTopologySuite.IO.Esri.Dbf.Fields.DbfNumericInt32Field ? esriFieldType.esriFieldTypeInteger :
                                                 esriFieldType.esriFieldTypeDouble));
                }
                // A shapefile holds field names of at most 10 characters; a <name>.fields file beside it
                // gives the full names (one a line, in the order of the fields), as a geodatabase
                // would hold them.
                string full = System.IO.Path.ChangeExtension(ShpPath, ".fields");
                if (File.Exists(full))
                {
                    string[] lines = File.ReadAllLines(full);
                    for (int i = 0; i < lines.Length && i + 2 < fields.Count; i++)
                        fields[i + 2] = new Field(lines[i].Trim(), fields[i + 2].Type);
                }
                m_fields = new Fields(fields);
                bool deleted;
                NtsFeature feature;
                int oid = 0;
                while (reader.Read(out deleted, out feature))
                {
                    if (deleted)
                        continue;
                    object[] values = names.Select(n => feature.Attributes.Exists(n) ? feature.Attributes[n] : null).ToArray();
                    m_features.Add(new ShapefileFeature(this, oid++, new ShapeGeometry(feature.Geometry), values));
                }
            }
        }

        public static esriGeometryType ToGeometryType(ShapeType type)
        {
            switch (type)
            {
                case NetTopologySuite.IO.Esri.ShapeType.Point:
                case NetTopologySuite.IO.Esri.ShapeType.PointM:
                case NetTopologySuite.IO.Esri.ShapeType.PointZM:
                    return esriGeometryType.esriGeometryPoint;
                case NetTopologySuite.IO.Esri.ShapeType.MultiPoint:
                case NetTopologySuite.IO.Esri.ShapeType.MultiPointM:
                case NetTopologySuite.IO.Esri.ShapeType.MultiPointZM:
                    return esriGeometryType.esriGeometryMultipoint;
                case NetTopologySuite.IO.Esri.ShapeType.PolyLine:
                case NetTopologySuite.IO.Esri.ShapeType.PolyLineM:
                case NetTopologySuite.IO.Esri.ShapeType.PolyLineZM:
                    return esriGeometryType.esriGeometryPolyline;
                case NetTopologySuite.IO.Esri.ShapeType.Polygon:
                case NetTopologySuite.IO.Esri.ShapeType.PolygonM:
                case NetTopologySuite.IO.Esri.ShapeType.PolygonZM:
                    return esriGeometryType.esriGeometryPolygon;
                default:
                    return esriGeometryType.esriGeometryNull;
            }
        }
    }

    /// <summary>
    /// A folder of shapefiles (the shapefile workspace) or a file geodatabase folder.
    /// </summary>
    public class FolderWorkspace : IWorkspace2, IFeatureWorkspace
    {
        public FolderWorkspace(string path, esriWorkspaceType type)
        {
            PathName = System.IO.Path.GetFullPath(StubPath.Normalize(path));
            Type = type;
        }

        public esriWorkspaceType Type { get; private set; }
        public string PathName { get; private set; }

        /// <summary>
        /// The dataset type is ignored and only a .shp file of that name counts, so in a file
        /// geodatabase workspace this differs from ArcObjects, which looks up the geodatabase's own
        /// datasets.
        /// </summary>
        public bool get_NameExists(esriDatasetType Type, string Name)
        {
            return File.Exists(System.IO.Path.Combine(PathName, Name + ".shp"));
        }

        public IFeatureClass OpenFeatureClass(string Name)
        {
            string shp = System.IO.Path.Combine(PathName, Name.EndsWith(".shp", StringComparison.OrdinalIgnoreCase) ? Name : Name + ".shp");
            if (!File.Exists(shp))
                throw new System.Runtime.InteropServices.COMException("Cannot open feature class " + Name);
            return new ShapefileFeatureClass(this, shp);
        }
    }
}

namespace ESRI.ArcGIS.DataSourcesFile
{
    using ESRI.ArcGIS.Geodatabase;

    public class ShapefileWorkspaceFactoryClass : IWorkspaceFactory2
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd)
        {
            if (!Directory.Exists(StubPath.Normalize(fileName)))
                throw new System.Runtime.InteropServices.COMException("Cannot open workspace " + fileName);
            return new FolderWorkspace(fileName, esriWorkspaceType.esriFileSystemWorkspace);
        }
    }
}

namespace ESRI.ArcGIS.DataSourcesGDB
{
    using ESRI.ArcGIS.Geodatabase;

    public class FileGDBWorkspaceFactoryClass : IWorkspaceFactory2
    {
        public IWorkspace OpenFromFile(string fileName, int hWnd)
        {
            // Any existing folder opens, where ArcObjects opens only a file geodatabase.
            if (!Directory.Exists(StubPath.Normalize(fileName)))
                throw new System.Runtime.InteropServices.COMException("Cannot open geodatabase " + fileName);
            return new FolderWorkspace(fileName, esriWorkspaceType.esriLocalDatabaseWorkspace);
        }
    }
}
