// Stand-in for the ESRI ArcObjects library ESRI.ArcGIS.Geometry, which can't be had here.
// Envelopes and points are plain values. Feature shapes wrap NetTopologySuite geometries. Spatial
// references are descriptions (name, code, units, parameters) that write themselves to .prj text;
// the stand-in draws and selects every layer in the coordinates its data is stored in, so it does
// not reproject.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using NtsGeometry = NetTopologySuite.Geometries.Geometry;

namespace ESRI.ArcGIS.Geometry
{
    public enum esriGeometryType
    {
        esriGeometryNull = 0,
        esriGeometryPoint = 1,
        esriGeometryMultipoint = 2,
        esriGeometryPolyline = 3,
        esriGeometryPolygon = 4,
        esriGeometryEnvelope = 5
    }

    public enum esriTransformDirection
    {
        esriTransformReverse = 1
    }

    public enum esriSRGeoCSType
    {
        esriSRGeoCS_NAD1927 = 4267,
        esriSRGeoCS_NAD1983 = 4269,
        esriSRGeoCS_WGS1984 = 4326
    }

    public enum esriSRProjectionType
    {
        esriSRProjection_Mercator = 43004
    }

    public enum esriSRUnitType
    {
        esriSRUnit_Meter = 9001,
        esriSRUnit_Foot = 9002,
        esriSRUnit_SurveyFoot = 9003
    }

    public interface IGeometry
    {
        esriGeometryType GeometryType { get; }
        IEnvelope Envelope { get; }
        ISpatialReference SpatialReference { get; set; }
        bool IsEmpty { get; }
        void SetEmpty();
    }

    public interface IGeometry2 : IGeometry
    {
        void ProjectEx(ISpatialReference newReferenceSystem, esriTransformDirection direction, object transformation,
                       bool bAngularDensify, double maxSegmentLength, double maxDeviation);
    }

    public interface IPoint : IGeometry
    {
        double X { get; set; }
        double Y { get; set; }
        void PutCoords(double X, double Y);
    }

    public interface IEnvelope : IGeometry
    {
        double XMin { get; set; }
        double YMin { get; set; }
        double XMax { get; set; }
        double YMax { get; set; }
        double Width { get; set; }
        double Height { get; set; }
        IPoint LowerLeft { get; set; }
        IPoint UpperRight { get; set; }
        void PutCoords(double XMin, double YMin, double XMax, double YMax);
        void CenterAt(IPoint p);
        void Expand(double dx, double dy, bool asRatio);
        void Union(IEnvelope inEnvelope);
    }

    /// <summary>
    /// Shared behaviour of the geometries: a spatial reference that is only carried along.
    /// </summary>
    public abstract class GeometryBase : IGeometry2
    {
        public abstract esriGeometryType GeometryType { get; }
        public abstract IEnvelope Envelope { get; }
        public ISpatialReference SpatialReference { get; set; }
        public abstract bool IsEmpty { get; }
        public abstract void SetEmpty();

        public void ProjectEx(ISpatialReference newReferenceSystem, esriTransformDirection direction, object transformation,
                              bool bAngularDensify, double maxSegmentLength, double maxDeviation)
        {
            // The coordinates stay as they are, and only the spatial reference is swapped; the
            // direction, transformation and densify arguments are ignored. ArcObjects' ProjectEx
            // reprojects the geometry into the new system.
            SpatialReference = newReferenceSystem;
        }
    }

    public class Point : GeometryBase, IPoint
    {
        private bool m_bEmpty = true;
        private double m_dX;
        private double m_dY;

        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryPoint; } }
        public double X { get { return m_dX; } set { m_dX = value; m_bEmpty = false; } }
        public double Y { get { return m_dY; } set { m_dY = value; m_bEmpty = false; } }
        public override bool IsEmpty { get { return m_bEmpty; } }
        public override void SetEmpty() { m_bEmpty = true; m_dX = 0; m_dY = 0; }

        public void PutCoords(double X, double Y)
        {
            this.X = X;
            this.Y = Y;
        }

        public override IEnvelope Envelope
        {
            get
            {
                EnvelopeClass env = new EnvelopeClass();
                env.PutCoords(m_dX, m_dY, m_dX, m_dY);
                return env;
            }
        }
    }

    public class PointClass : Point
    {
    }

    public class EnvelopeClass : GeometryBase, IEnvelope
    {
        private bool m_bEmpty = true;
        private double m_dXMin, m_dYMin, m_dXMax, m_dYMax;

        public override esriGeometryType GeometryType { get { return esriGeometryType.esriGeometryEnvelope; } }
        public double XMin { get { return m_dXMin; } set { m_dXMin = value; m_bEmpty = false; } }
        public double YMin { get { return m_dYMin; } set { m_dYMin = value; m_bEmpty = false; } }
        public double XMax { get { return m_dXMax; } set { m_dXMax = value; m_bEmpty = false; } }
        public double YMax { get { return m_dYMax; } set { m_dYMax = value; m_bEmpty = false; } }
        public override bool IsEmpty { get { return m_bEmpty; } }
        public override void SetEmpty() { m_bEmpty = true; m_dXMin = m_dYMin = m_dXMax = m_dYMax = 0; }

        public double Width
        {
            get { return m_dXMax - m_dXMin; }
            set { double c = (m_dXMin + m_dXMax) / 2; m_dXMin = c - value / 2; m_dXMax = c + value / 2; }
        }

        public double Height
        {
            get { return m_dYMax - m_dYMin; }
            set { double c = (m_dYMin + m_dYMax) / 2; m_dYMin = c - value / 2; m_dYMax = c + value / 2; }
        }

        public IPoint LowerLeft
        {
            get { PointClass p = new PointClass(); p.PutCoords(m_dXMin, m_dYMin); return p; }
            set { XMin = value.X; YMin = value.Y; }
        }

        public IPoint UpperRight
        {
            get { PointClass p = new PointClass(); p.PutCoords(m_dXMax, m_dYMax); return p; }
            set { XMax = value.X; YMax = value.Y; }
        }

        public override IEnvelope Envelope
        {
            get { return Copy(); }
        }

        public void PutCoords(double XMin, double YMin, double XMax, double YMax)
        {
            m_dXMin = Math.Min(XMin, XMax);
            m_dXMax = Math.Max(XMin, XMax);
            m_dYMin = Math.Min(YMin, YMax);
            m_dYMax = Math.Max(YMin, YMax);
            m_bEmpty = false;
        }

        public void CenterAt(IPoint p)
        {
            double w = Width, h = Height;
            PutCoords(p.X - w / 2, p.Y - h / 2, p.X + w / 2, p.Y + h / 2);
        }

        public void Expand(double dx, double dy, bool asRatio)
        {
            if (asRatio)
            {
                Width = Width * dx;
                Height = Height * dy;
            }
            else
            {
                PutCoords(m_dXMin - dx, m_dYMin - dy, m_dXMax + dx, m_dYMax + dy);
            }
        }

        public void Union(IEnvelope inEnvelope)
        {
            if (inEnvelope == null || inEnvelope.IsEmpty)
                return;
            if (m_bEmpty)
            {
                PutCoords(inEnvelope.XMin, inEnvelope.YMin, inEnvelope.XMax, inEnvelope.YMax);
                return;
            }
            PutCoords(Math.Min(m_dXMin, inEnvelope.XMin), Math.Min(m_dYMin, inEnvelope.YMin),
                      Math.Max(m_dXMax, inEnvelope.XMax), Math.Max(m_dYMax, inEnvelope.YMax));
        }

        public EnvelopeClass Copy()
        {
            EnvelopeClass env = new EnvelopeClass();
            if (!m_bEmpty)
                env.PutCoords(m_dXMin, m_dYMin, m_dXMax, m_dYMax);
            env.SpatialReference = SpatialReference;
            return env;
        }

        public static EnvelopeClass FromNts(NetTopologySuite.Geometries.Envelope e)
        {
            EnvelopeClass env = new EnvelopeClass();
            if (e != null && !e.IsNull)
                env.PutCoords(e.MinX, e.MinY, e.MaxX, e.MaxY);
            return env;
        }
    }

    /// <summary>
    /// The shape of a feature: a NetTopologySuite geometry.
    /// </summary>
    public class ShapeGeometry : GeometryBase
    {
        public ShapeGeometry(NtsGeometry geometry)
        {
            Nts = geometry;
        }

        public NtsGeometry Nts { get; private set; }

        public override esriGeometryType GeometryType
        {
            get
            {
                if (Nts is NetTopologySuite.Geometries.Point) return esriGeometryType.esriGeometryPoint;
                if (Nts is NetTopologySuite.Geometries.MultiPoint) return esriGeometryType.esriGeometryMultipoint;
                if (Nts is NetTopologySuite.Geometries.ILineal) return esriGeometryType.esriGeometryPolyline;
                if (Nts is NetTopologySuite.Geometries.IPolygonal) return esriGeometryType.esriGeometryPolygon;
                return esriGeometryType.esriGeometryNull;
            }
        }

        public override IEnvelope Envelope { get { return EnvelopeClass.FromNts(Nts == null ? null : Nts.EnvelopeInternal); } }
        public override bool IsEmpty { get { return Nts == null || Nts.IsEmpty; } }
        public override void SetEmpty() { Nts = null; }
    }

    public interface ISpatialReference
    {
        string Name { get; }
        int FactoryCode { get; }
        void GetFalseOriginAndUnits(out double falseX, out double falseY, out double xyUnits);
        void GetDomain(out double XMin, out double XMax, out double YMin, out double YMax);
    }

    public interface ISpatialReferenceResolution
    {
        void ConstructFromHorizon();
        void SetDefaultXYResolution();
    }

    public interface ISpatialReferenceTolerance
    {
        void SetDefaultXYTolerance();
    }

    public interface IUnit
    {
        string Name { get; }
        int FactoryCode { get; }
    }

    public interface ILinearUnit : IUnit
    {
        double MetersPerUnit { get; }
    }

    public interface IAngularUnit : IUnit
    {
        double RadiansPerUnit { get; }
    }

    public interface IParameter
    {
        string Name { get; }
        double Value { get; set; }
    }

    public interface IProjection
    {
        string Name { get; }
        int FactoryCode { get; }
    }

    public interface IProjectionGEN : IProjection
    {
        IParameter[] GetDefaultParameters();
    }

    public interface IGeographicCoordinateSystem : ISpatialReference
    {
        IAngularUnit CoordinateUnit { get; }
    }

    public interface IProjectedCoordinateSystem : ISpatialReference
    {
        IGeographicCoordinateSystem GeographicCoordinateSystem { get; }
        ILinearUnit CoordinateUnit { get; }
        void set_CentralMeridian(bool inDegrees, double value);
        double StandardParallel1 { get; set; }
    }

    public interface IProjectedCoordinateSystem5 : IProjectedCoordinateSystem
    {
        void PutLinearAndAngularUnits(ILinearUnit linearUnit, IAngularUnit angularUnit);
    }

    public interface IProjectedCoordinateSystemEdit
    {
        void Define(ref object Name, ref object Alias, ref object Abbreviation, ref object Remarks, ref object Usage,
                    ref object GeographicCoordinateSystem, ref object ProjectedUnit, ref object Projection, ref object Parameters);
    }

    public interface ISpatialReferenceFactory
    {
        IGeographicCoordinateSystem CreateGeographicCoordinateSystem(int gcsType);
        IProjectedCoordinateSystem CreateProjectedCoordinateSystem(int pcsType);
        object CreateGeoTransformation(int gTType);
        IUnit CreateUnit(int unitType);
        void ExportESRISpatialReferenceToPRJFile(string prjFile, ISpatialReference spatialReference);
    }

    public interface ISpatialReferenceFactory2 : ISpatialReferenceFactory
    {
        IProjection CreateProjection(int projectionType);
    }

    public class UnitClass : ILinearUnit, IAngularUnit
    {
        public UnitClass(string name, int code, double factor)
        {
            Name = name;
            FactoryCode = code;
            MetersPerUnit = factor;
            RadiansPerUnit = factor;
        }

        public string Name { get; private set; }
        public int FactoryCode { get; private set; }
        public double MetersPerUnit { get; private set; }
        public double RadiansPerUnit { get; private set; }

        public string ToPrj(string keyword)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}[\"{1}\",{2}]", keyword, Name, MetersPerUnit);
        }
    }

    public class ParameterClass : IParameter
    {
        public ParameterClass(string name, double value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }
        public double Value { get; set; }
    }

    public class ProjectionClass : IProjectionGEN
    {
        public ProjectionClass(string name, int code)
        {
            Name = name;
            FactoryCode = code;
        }

        public string Name { get; private set; }
        public int FactoryCode { get; private set; }

        public IParameter[] GetDefaultParameters()
        {
            return new IParameter[]
            {
                new ParameterClass("False_Easting", 0), new ParameterClass("False_Northing", 0),
                new ParameterClass("Central_Meridian", 0), new ParameterClass("Standard_Parallel_1", 0)
            };
        }
    }

    public abstract class SpatialReferenceBase : ISpatialReference, ISpatialReferenceResolution, ISpatialReferenceTolerance
    {
        public string Name { get; protected set; }
        public int FactoryCode { get; protected set; }
        /// <summary>
        /// These three methods have empty bodies, so no domain, resolution or tolerance is set or
        /// changed. In ArcObjects they set the reference's XY domain, resolution and tolerance.
        /// </summary>
        public void ConstructFromHorizon() { }
        public void SetDefaultXYResolution() { }
        public void SetDefaultXYTolerance() { }

        public void GetFalseOriginAndUnits(out double falseX, out double falseY, out double xyUnits)
        {
            // Fixed values are returned whatever the reference is. ArcObjects reports the false
            // origin and units that the spatial reference actually holds.
            falseX = -400;
            falseY = -400;
            xyUnits = 1000000000;
        }

        public void GetDomain(out double XMin, out double XMax, out double YMin, out double YMax)
        {
            // A fixed domain of -400 to 400 on both axes is returned for every reference.
            // ArcObjects returns the domain that is set on the reference.
            XMin = -400;
            YMin = -400;
            XMax = 400;
            YMax = 400;
        }

        /// <summary>
        /// The ESRI well-known text of the reference, as a .prj file holds it.
        /// </summary>
        public abstract string ToPrj();
    }

    public class GeographicCoordinateSystemClass : SpatialReferenceBase, IGeographicCoordinateSystem
    {
        private static readonly UnitClass s_degree = new UnitClass("Degree", 9102, Math.PI / 180.0);

        public GeographicCoordinateSystemClass(int code)
        {
            FactoryCode = code;
            switch (code)
            {
                case (int)esriSRGeoCSType.esriSRGeoCS_NAD1927:
                    Name = "GCS_North_American_1927"; Datum = "D_North_American_1927"; Spheroid = "SPHEROID[\"Clarke_1866\",6378206.4,294.9786982]"; break;
                case (int)esriSRGeoCSType.esriSRGeoCS_NAD1983:
                    Name = "GCS_North_American_1983"; Datum = "D_North_American_1983"; Spheroid = "SPHEROID[\"GRS_1980\",6378137.0,298.257222101]"; break;
                // Any code other than NAD 1927 or NAD 1983 gives WGS 1984 in this stub. ArcObjects
                // builds the coordinate system that the code names.
                default:
                    Name = "GCS_WGS_1984"; Datum = "D_WGS_1984"; Spheroid = "SPHEROID[\"WGS_1984\",6378137.0,298.257223563]"; break;
            }
        }

        public string Datum { get; private set; }
        public string Spheroid { get; private set; }
        public IAngularUnit CoordinateUnit { get { return s_degree; } }

        public override string ToPrj()
        {
            return "GEOGCS[\"" + Name + "\",DATUM[\"" + Datum + "\"," + Spheroid + "],PRIMEM[\"Greenwich\",0.0],"
                + string.Format(CultureInfo.InvariantCulture, "UNIT[\"Degree\",{0}]]", Math.PI / 180.0);
        }
    }

    public class ProjectedCoordinateSystemClass : SpatialReferenceBase, IProjectedCoordinateSystem5, IProjectedCoordinateSystemEdit
    {
        private IGeographicCoordinateSystem m_gcs = new GeographicCoordinateSystemClass((int)esriSRGeoCSType.esriSRGeoCS_NAD1927);
        private ILinearUnit m_unit = new UnitClass("Meter", (int)esriSRUnitType.esriSRUnit_Meter, 1.0);
        private string m_strProjection = "Transverse_Mercator";
        private double m_dCentralMeridian;
        private double m_dFalseEasting;

        public ProjectedCoordinateSystemClass()
        {
            Name = "Unknown";
        }

        /// <summary>
        /// A coded NAD 1927 system: UTM zones 26701-26722 get their zone's meridian, other codes
        /// keep a name made from the code.
        /// </summary>
        public ProjectedCoordinateSystemClass(int code)
        {
            FactoryCode = code;
            if (code >= 26701 && code <= 26722)
            {
                int zone = code - 26700;
                Name = "NAD_1927_UTM_Zone_" + zone + "N";
                m_dCentralMeridian = -183 + 6 * zone;
                m_dFalseEasting = 500000;
            }
            else
            {
                // Codes outside the NAD 1927 UTM range get only a name here. Their projection
                // stays Transverse_Mercator, their meridian and false easting stay zero, and their
                // geographic system stays NAD 1927. ArcObjects builds the coded projected system
                // with its own parameters.
                Name = "NAD_1927_PCS_" + code;
            }
        }

        public IGeographicCoordinateSystem GeographicCoordinateSystem { get { return m_gcs; } }
        public ILinearUnit CoordinateUnit { get { return m_unit; } }
        public double StandardParallel1 { get; set; }
        /// <summary>
        /// inDegrees is ignored, so the value is stored as given. In ArcObjects this flag says
        /// whether the value is in degrees or in radians.
        /// </summary>
        public void set_CentralMeridian(bool inDegrees, double value) { m_dCentralMeridian = value; }

        public void PutLinearAndAngularUnits(ILinearUnit linearUnit, IAngularUnit angularUnit)
        {
            // The angular unit is ignored, and only the linear unit is kept. ArcObjects sets both
            // units.
            m_unit = linearUnit;
        }

        public void Define(ref object Name, ref object Alias, ref object Abbreviation, ref object Remarks, ref object Usage,
                           ref object GeographicCoordinateSystem, ref object ProjectedUnit, ref object Projection, ref object Parameters)
        {
            this.Name = (string)Name;
            if (GeographicCoordinateSystem is IGeographicCoordinateSystem)
                m_gcs = (IGeographicCoordinateSystem)GeographicCoordinateSystem;
            if (ProjectedUnit is ILinearUnit)
                m_unit = (ILinearUnit)ProjectedUnit;
            if (Projection is IProjection)
                m_strProjection = ((IProjection)Projection).Name;
            IParameter[] parameters = Parameters as IParameter[];
            if (parameters != null)
            {
                foreach (IParameter p in parameters)
                {
                    if (p.Name == "Central_Meridian") m_dCentralMeridian = p.Value;
                    else if (p.Name == "Standard_Parallel_1") StandardParallel1 = p.Value;
                    else if (p.Name == "False_Easting") m_dFalseEasting = p.Value;
                }
            }
        }

        public override string ToPrj()
        {
            UnitClass unit = m_unit as UnitClass;
            string gcs = m_gcs is SpatialReferenceBase ? ((SpatialReferenceBase)m_gcs).ToPrj() : "";
            return string.Format(CultureInfo.InvariantCulture,
                "PROJCS[\"{0}\",{1},PROJECTION[\"{2}\"],PARAMETER[\"False_Easting\",{3}],PARAMETER[\"False_Northing\",0.0],"
                + "PARAMETER[\"Central_Meridian\",{4}],PARAMETER[\"Scale_Factor\",0.9996],PARAMETER[\"Latitude_Of_Origin\",0.0],"
                + "PARAMETER[\"Standard_Parallel_1\",{5}],UNIT[\"{6}\",{7}]]",
                Name, gcs, m_strProjection, m_dFalseEasting, m_dCentralMeridian, StandardParallel1, m_unit.Name, m_unit.MetersPerUnit);
        }
    }

    public class SpatialReferenceEnvironmentClass : ISpatialReferenceFactory2
    {
        public IGeographicCoordinateSystem CreateGeographicCoordinateSystem(int gcsType)
        {
            return new GeographicCoordinateSystemClass(gcsType);
        }

        public IProjectedCoordinateSystem CreateProjectedCoordinateSystem(int pcsType)
        {
            return new ProjectedCoordinateSystemClass(pcsType);
        }

        public object CreateGeoTransformation(int gTType)
        {
            // Null is returned for every code. ArcObjects returns the geographic transformation
            // that the code names.
            return null;
        }

        public IUnit CreateUnit(int unitType)
        {
            switch (unitType)
            {
                case (int)esriSRUnitType.esriSRUnit_SurveyFoot:
                    return new UnitClass("Foot_US", unitType, 1200.0 / 3937.0);
                case (int)esriSRUnitType.esriSRUnit_Foot:
                    return new UnitClass("Foot", unitType, 0.3048);
                // Any code other than the two foot units gives a meter unit, including angular
                // codes. ArcObjects creates the unit that the code names.
                default:
                    return new UnitClass("Meter", unitType, 1.0);
            }
        }

        public IProjection CreateProjection(int projectionType)
        {
            // Every projection code other than Mercator gets the name Transverse_Mercator here.
            // ArcObjects creates the projection that the code names.
            return new ProjectionClass(projectionType == (int)esriSRProjectionType.esriSRProjection_Mercator ? "Mercator" : "Transverse_Mercator",
                                       projectionType);
        }

        public void ExportESRISpatialReferenceToPRJFile(string prjFile, ISpatialReference spatialReference)
        {
            File.WriteAllText(prjFile, ((SpatialReferenceBase)spatialReference).ToPrj());
        }

        /// <summary>
        /// Reads a .prj file back: a PROJCS is a projected system, with its name, geographic system,
        /// projection, parameters and unit; anything else NAD 1927 geographic unless it names another
        /// datum.
        /// </summary>
        public static ISpatialReference FromPrj(string strPrj)
        {
            if (strPrj.StartsWith("PROJCS"))
            {
                ProjectedCoordinateSystemClass pcs = new ProjectedCoordinateSystemClass();
                object name = strPrj.Split('"')[1], empty = null, gcs = FromPrj(strPrj.Substring(strPrj.IndexOf("GEOGCS")));
                object projection = new ProjectionClass(Regex.Match(strPrj, "PROJECTION\\[\"([^\"]*)\"").Groups[1].Value, 0);
                Match unit = Regex.Match(strPrj, "UNIT\\[\"([^\"]*)\",([^\\]]*)\\]\\]\\s*$");
                object linear = new UnitClass(unit.Groups[1].Value, 0, double.Parse(unit.Groups[2].Value, CultureInfo.InvariantCulture));
                object parameters = Regex.Matches(strPrj, "PARAMETER\\[\"([^\"]*)\",([^\\]]*)\\]").Cast<Match>()
                    .Select(m => (IParameter)new ParameterClass(m.Groups[1].Value, double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture))).ToArray();
                pcs.Define(ref name, ref empty, ref empty, ref empty, ref empty, ref gcs, ref linear, ref projection, ref parameters);
                return pcs;
            }
            if (strPrj.Contains("1983"))
                return new GeographicCoordinateSystemClass((int)esriSRGeoCSType.esriSRGeoCS_NAD1983);
            if (strPrj.Contains("WGS"))
                return new GeographicCoordinateSystemClass((int)esriSRGeoCSType.esriSRGeoCS_WGS1984);
            return new GeographicCoordinateSystemClass((int)esriSRGeoCSType.esriSRGeoCS_NAD1927);
        }
    }
}
