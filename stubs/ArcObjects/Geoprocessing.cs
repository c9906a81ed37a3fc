// Stand-in for the ESRI ArcObjects geoprocessing libraries (ESRI.ArcGIS.Geoprocessor and the Clip
// tool of ESRI.ArcGIS.AnalysisTools), which can't be had here. Clip is a real clip of the input
// features by the clip features, through NetTopologySuite, written to a shapefile. The other
// namespaces the parts import get a type each, so that they exist.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.Features;

namespace ESRI.ArcGIS.Geoprocessor
{
    public interface IGPProcess
    {
        string ToolName { get; }
        void Run(ITrackCancel trackCancel);
    }

    public interface IGeoProcessorResult
    {
        object ReturnValue { get; }
    }

    public class GeoProcessorResult : IGeoProcessorResult
    {
        public object ReturnValue { get; set; }
    }

    public class Geoprocessor
    {
        public object Execute(IGPProcess process, ITrackCancel trackCancel)
        {
            process.Run(trackCancel);
            // ReturnValue here is the tool's name, unlike ArcObjects, where a geoprocessor
            // result's ReturnValue is the tool's output value.
            return new GeoProcessorResult { ReturnValue = process.ToolName };
        }
    }
}

namespace ESRI.ArcGIS.AnalysisTools
{
    using ESRI.ArcGIS.Geoprocessor;

    public class Clip : IGPProcess
    {
        public object in_features { get; set; }
        public object clip_features { get; set; }
        public object out_feature_class { get; set; }
        public string ToolName { get { return "Clip"; } }

        public void Run(ITrackCancel trackCancel)
        {
            ShapefileFeatureClass input = FeatureClassOf(in_features);
            ShapefileFeatureClass clip = FeatureClassOf(clip_features);
            NetTopologySuite.Geometries.Geometry clipArea = null;
            foreach (ShapefileFeature f in clip.Features)
            {
                NetTopologySuite.Geometries.Geometry g = ((ShapeGeometry)f.Shape).Nts;
                if (g != null)
                    clipArea = clipArea == null ? g : clipArea.Union(g);
            }
            List<NetTopologySuite.Features.IFeature> output = new List<NetTopologySuite.Features.IFeature>();
            IFields fields = input.Fields;
            foreach (ShapefileFeature f in input.Features)
            {
                if (trackCancel != null && !trackCancel.Continue())
                    return;
                NetTopologySuite.Geometries.Geometry g = ((ShapeGeometry)f.Shape).Nts;
                if (g == null || clipArea == null || !g.Intersects(clipArea))
                    continue;
                NetTopologySuite.Geometries.Geometry part = g.Intersection(clipArea);
                if (part.IsEmpty)
                    continue;
                AttributesTable attributes = new AttributesTable();
                for (int i = 2; i < fields.FieldCount; i++)
                    attributes.Add(fields.get_Field(i).Name, f.get_Value(i) is DBNull ? null : f.get_Value(i));
                output.Add(new Feature(part, attributes));
            }
            string outPath = StubPath.Normalize(out_feature_class.ToString());
            // In this stub every output gets a .shp extension and is written as a shapefile,
            // whereas the ArcGIS Clip tool can also write its output to a geodatabase feature
            // class.
            if (!outPath.EndsWith(".shp", StringComparison.OrdinalIgnoreCase))
                outPath += ".shp";
            NetTopologySuite.IO.Esri.Shapefile.WriteAllFeatures(output, outPath);
            string prj = Path.ChangeExtension(input.ShpPath, ".prj");
            if (File.Exists(prj))
                File.Copy(prj, Path.ChangeExtension(outPath, ".prj"), true);
        }

        private static ShapefileFeatureClass FeatureClassOf(object features)
        {
            IFeatureLayer layer = features as IFeatureLayer;
            if (layer != null)
                return (ShapefileFeatureClass)layer.FeatureClass;
            if (features is ShapefileFeatureClass)
                return (ShapefileFeatureClass)features;
            string path = StubPath.Normalize(features.ToString());
            return (ShapefileFeatureClass)new FolderWorkspace(Path.GetDirectoryName(Path.GetFullPath(path)), esriWorkspaceType.esriFileSystemWorkspace)
                .OpenFeatureClass(Path.GetFileNameWithoutExtension(path));
        }
    }
}

namespace ESRI.ArcGIS
{
    internal class NamespaceHolder
    {
    }
}

namespace ESRI.ArcGIS.Catalog
{
    internal class NamespaceHolder
    {
    }
}

namespace ESRI.ArcGIS.CatalogUI
{
    internal class NamespaceHolder
    {
    }
}

namespace ESRI.ArcGIS.GeoDatabaseDistributed
{
    internal class NamespaceHolder
    {
    }
}
