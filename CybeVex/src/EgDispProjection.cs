/*
 * Maps an integer projection key to an ArcObjects spatial reference. The constructor fills a
 * private table from keys to projected coordinate system factory codes. CreatePrjSpatialReference
 * looks up the key held in Proj, builds that system and gives it default XY resolution and
 * tolerance. It then switches keys above 100 and below 199 to survey feet, and replaces key 199
 * with a Mercator that CreateStraightMercator builds from RectLon and RectLat.
 * CreateGeoSpatialReference ignores the key and always yields a NAD 1927 geographic reference.
 * Proj, and for key 199 also RectLon and RectLat, must be set before CreatePrjSpatialReference is
 * called.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;

namespace CybeVex
{
    class EgDispProjection
    {
        /// <summary>
        /// Key looked up in m_dicProjection by CreatePrjSpatialReference, the only place it is
        /// read, so it must be set through Proj before that call.
        /// </summary>
        private int m_nProj;
        /// <summary>
        /// Latitude written as the first standard parallel of the Mercator built for key 199; no
        /// other shown path reads it.
        /// </summary>
        private Double m_dRectLat;
        /// <summary>
        /// Longitude written as the central meridian of the Mercator built for key 199; no other
        /// shown path reads it.
        /// </summary>
        private Double m_dRectLon;
        private string m_FileFolder;

        public string FileFolder
        {
            set { m_FileFolder = value; }
            get { return m_FileFolder; }
        }

        /// <summary>
        /// Setting a key only stores it and nothing is checked here, so an unknown key shows up
        /// later as a null from CreatePrjSpatialReference.
        /// </summary>
        public int Proj
        {
            set { m_nProj = value; }
            get { return m_nProj; }
        }
        /// <summary>
        /// Only takes effect when Proj is 199, since only CreateStraightMercator reads the backing
        /// field, and that method runs only for key 199.
        /// </summary>
        public Double RectLat
        {
            set { m_dRectLat = value; }
            get { return m_dRectLat; }
        }
        public Double RectLon
        {
            set { m_dRectLon = value; }
            get { return m_dRectLon; }
        }

        /// <summary>
        /// Lookup from the keys accepted by Proj to the integer codes handed to
        /// CreateProjectedCoordinateSystem. Only the constructor fills it and nothing changes it
        /// afterwards, so every instance holds the same table.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, int> m_dicProjection = new System.Collections.Generic.Dictionary<int, int>();
        /// <summary>
        /// Dictionary.Add throws on a repeated key, so every key added here must stay unique.
        /// Values may repeat: 26788, 26789 and 26790 are each stored under two keys (30 and 5033,
        /// 31 and 5034, 32 and 5035). Keys fall in the groups 1 to 75, 103 to 122, 199, 1614 to
        /// 1617 and 5001 to 5057, and gaps such as 76 to 102 get null from
        /// CreatePrjSpatialReference.
        /// </summary>
        public EgDispProjection()
        {
            m_dicProjection.Add(1, 32040);
            m_dicProjection.Add(2, 32041);
            m_dicProjection.Add(3, 26782);
            m_dicProjection.Add(4, 26740);
            m_dicProjection.Add(5, 26751);
            m_dicProjection.Add(6, 26752);
            m_dicProjection.Add(7, 26741);
            m_dicProjection.Add(8, 26742);
            m_dicProjection.Add(9, 26743);
            m_dicProjection.Add(10, 26744);
            m_dicProjection.Add(11, 26745);
            m_dicProjection.Add(12, 26746);
            m_dicProjection.Add(13, 26799);
            m_dicProjection.Add(14, 26753);
            m_dicProjection.Add(15, 26754);
            m_dicProjection.Add(16, 26755);
            m_dicProjection.Add(17, 26756);
            m_dicProjection.Add(18, 26760);
            m_dicProjection.Add(19, 26775);
            m_dicProjection.Add(20, 26776);
            m_dicProjection.Add(21, 26777);
            m_dicProjection.Add(22, 26778);
            m_dicProjection.Add(23, 26779);
            m_dicProjection.Add(24, 26780);
            m_dicProjection.Add(25, 26781);
            m_dicProjection.Add(26, 32099);
            m_dicProjection.Add(27, 26785);
            m_dicProjection.Add(28, 26786);
            m_dicProjection.Add(29, 26787);
            m_dicProjection.Add(30, 26788);
            m_dicProjection.Add(31, 26789);
            m_dicProjection.Add(32, 26790);
            m_dicProjection.Add(33, 26791);
            m_dicProjection.Add(34, 26792);
            m_dicProjection.Add(35, 26793);
            m_dicProjection.Add(36, 32001);
            m_dicProjection.Add(37, 32002);
            m_dicProjection.Add(38, 32003);
            m_dicProjection.Add(39, 32005);
            m_dicProjection.Add(40, 32006);
            m_dicProjection.Add(41, 4456);
            m_dicProjection.Add(42, 32019);
            m_dicProjection.Add(43, 32020);
            m_dicProjection.Add(44, 32021);
            m_dicProjection.Add(45, 32022);
            m_dicProjection.Add(46, 32023);
            m_dicProjection.Add(47, 32024);
            m_dicProjection.Add(48, 32025);
            m_dicProjection.Add(49, 32026);
            m_dicProjection.Add(50, 32027);
            m_dicProjection.Add(51, 32028);
            m_dicProjection.Add(52, 4455);
            m_dicProjection.Add(53, 32031);
            m_dicProjection.Add(54, 32033);
            m_dicProjection.Add(55, 32034);
            m_dicProjection.Add(56, 32035);
            m_dicProjection.Add(57, 2204);
            m_dicProjection.Add(58, 32037);
            m_dicProjection.Add(59, 32038);
            m_dicProjection.Add(60, 32039);
            m_dicProjection.Add(61, 32042);
            m_dicProjection.Add(62, 32043);
            m_dicProjection.Add(63, 32044);
            m_dicProjection.Add(64, 32046);
            m_dicProjection.Add(65, 32047);
            m_dicProjection.Add(66, 32048);
            m_dicProjection.Add(67, 32049);
            m_dicProjection.Add(68, 32050);
            m_dicProjection.Add(69, 32051);
            m_dicProjection.Add(70, 32052);
            m_dicProjection.Add(71, 32053);
            m_dicProjection.Add(72, 32054);
            m_dicProjection.Add(73, 32059);
            m_dicProjection.Add(74, 32060);
            m_dicProjection.Add(75, 3102);

            // Keys 103 to 122 also get their linear unit replaced by the survey foot in
            // CreatePrjSpatialReference.
            m_dicProjection.Add(103, 26703);
            m_dicProjection.Add(104, 26704);
            m_dicProjection.Add(105, 26705);
            m_dicProjection.Add(106, 26706);
            m_dicProjection.Add(107, 26707);
            m_dicProjection.Add(108, 26708);
            m_dicProjection.Add(109, 26709);
            m_dicProjection.Add(110, 26710);
            m_dicProjection.Add(111, 26711);
            m_dicProjection.Add(112, 26712);
            m_dicProjection.Add(113, 26713);
            m_dicProjection.Add(114, 26714);
            m_dicProjection.Add(115, 26715);
            m_dicProjection.Add(116, 26716);
            m_dicProjection.Add(117, 26717);
            m_dicProjection.Add(118, 26718);
            m_dicProjection.Add(119, 26719);
            m_dicProjection.Add(120, 26720);
            m_dicProjection.Add(121, 26721);
            m_dicProjection.Add(122, 26722);

            // The code stored under 199 is still passed to CreateProjectedCoordinateSystem before
            // CreatePrjSpatialReference discards the result, so it must be a code the factory
            // accepts even though its system is never returned.
            m_dicProjection.Add(199, 54004);

            // WGS84.UTMZ14N
            m_dicProjection.Add(1614, 32614);
            // WGS84.UTMZ15N
            m_dicProjection.Add(1615, 32615);
            // WGS84.UTMZ16N
            m_dicProjection.Add(1616, 32616);
            // WGS84.UTMZ17N
            m_dicProjection.Add(1617, 32617);

            // Keys from 5001 upward lie outside the 101 to 198 range tested in
            // CreatePrjSpatialReference, so these systems keep the linear unit the factory gives
            // them.
            m_dicProjection.Add(5001, 26729);
            m_dicProjection.Add(5002, 26730);
            m_dicProjection.Add(5003, 26732);
            m_dicProjection.Add(5004, 26733);
            m_dicProjection.Add(5005, 26734);
            m_dicProjection.Add(5006, 26735);
            m_dicProjection.Add(5007, 26736);
            m_dicProjection.Add(5008, 26737);
            m_dicProjection.Add(5009, 26738);
            m_dicProjection.Add(5010, 26739);
            m_dicProjection.Add(5011, 26748);
            m_dicProjection.Add(5012, 26749);
            m_dicProjection.Add(5013, 26750);
            m_dicProjection.Add(5014, 26757);
            m_dicProjection.Add(5015, 26758);
            m_dicProjection.Add(5016, 26759);
            m_dicProjection.Add(5017, 26766);
            m_dicProjection.Add(5018, 26767);
            m_dicProjection.Add(5019, 26761);
            m_dicProjection.Add(5020, 26762);
            m_dicProjection.Add(5021, 26763);
            m_dicProjection.Add(5022, 26764);
            m_dicProjection.Add(5023, 26765);
            m_dicProjection.Add(5024, 26768);
            m_dicProjection.Add(5025, 26769);
            m_dicProjection.Add(5026, 26770);
            m_dicProjection.Add(5027, 26771);
            m_dicProjection.Add(5028, 26772);
            m_dicProjection.Add(5029, 26773);
            m_dicProjection.Add(5030, 26774);
            m_dicProjection.Add(5031, 26783);
            m_dicProjection.Add(5032, 26784);
            m_dicProjection.Add(5033, 26788);
            m_dicProjection.Add(5034, 26789);
            m_dicProjection.Add(5035, 26790);
            m_dicProjection.Add(5036, 26794);
            m_dicProjection.Add(5037, 26795);
            m_dicProjection.Add(5038, 26796);
            m_dicProjection.Add(5039, 26797);
            m_dicProjection.Add(5040, 26798);
            m_dicProjection.Add(5041, 32007);
            m_dicProjection.Add(5042, 32008);
            m_dicProjection.Add(5043, 32009);
            m_dicProjection.Add(5044, 32010);
            m_dicProjection.Add(5045, 32011);
            m_dicProjection.Add(5046, 32012);
            m_dicProjection.Add(5047, 32013);
            m_dicProjection.Add(5048, 32014);
            m_dicProjection.Add(5049, 32015);
            m_dicProjection.Add(5050, 32016);
            m_dicProjection.Add(5051, 32017);
            m_dicProjection.Add(5052, 32030);
            m_dicProjection.Add(5053, 32045);
            m_dicProjection.Add(5054, 32055);
            m_dicProjection.Add(5055, 32056);
            m_dicProjection.Add(5056, 32057);
            m_dicProjection.Add(5057, 32058);
        }

        /// <summary>
        /// Builds a fresh NAD 1927 geographic reference on each call, independent of Proj and the
        /// Mercator fields, and applies the same resolution-then-tolerance defaults as the
        /// projected path.
        /// </summary>
        public ESRI.ArcGIS.Geometry.ISpatialReference CreateGeoSpatialReference()
        {
            ESRI.ArcGIS.Geometry.ISpatialReferenceFactory srFactory = new ESRI.ArcGIS.Geometry.SpatialReferenceEnvironmentClass();
            // NAD 27
            ISpatialReference clsSpatialReference = srFactory.CreateGeographicCoordinateSystem((int)esriSRGeoCSType.esriSRGeoCS_NAD1927);

            // Set Default xy resolution. We must set before setting before tolerance.
            ISpatialReferenceResolution pSpatialReferenceResolution = (ISpatialReferenceResolution)clsSpatialReference;
            // ConstructFromHorizon sizes the XY domain from the horizon of the coordinate system
            // before the default resolution is set on it.
            pSpatialReferenceResolution.ConstructFromHorizon();
            pSpatialReferenceResolution.SetDefaultXYResolution();
            // Set Default tolerance
            ISpatialReferenceTolerance pSpatialReferenceTolerance = (ISpatialReferenceTolerance)clsSpatialReference;
            pSpatialReferenceTolerance.SetDefaultXYTolerance();
            // Return the value
            return clsSpatialReference;
        }

        /// <summary>
        /// Returns null when Proj has no entry in the table. Otherwise it returns a projected
        /// system, either from the stored code or, for key 199, from CreateStraightMercator.
        /// </summary>
        public ESRI.ArcGIS.Geometry.ISpatialReference CreatePrjSpatialReference()
        {
            int nCode = 0;
            ESRI.ArcGIS.Geometry.ISpatialReferenceFactory srFactory = new ESRI.ArcGIS.Geometry.SpatialReferenceEnvironmentClass();
            // The lookup runs before any coordinate system is built, so an unknown key returns
            // null without creating one; callers must check for null.
            if (m_dicProjection.TryGetValue(m_nProj, out nCode) == false)
            {
                return null;
            }
            ISpatialReference clsSpatialReference = srFactory.CreateProjectedCoordinateSystem(nCode);

            // Set Default xy resolution. We must set before setting before tolerance.
            ISpatialReferenceResolution pSpatialReferenceResolution = (ISpatialReferenceResolution)clsSpatialReference;
            pSpatialReferenceResolution.ConstructFromHorizon();
            pSpatialReferenceResolution.SetDefaultXYResolution();
            // Set Default tolerance
            ISpatialReferenceTolerance pSpatialReferenceTolerance = (ISpatialReferenceTolerance)clsSpatialReference;
            pSpatialReferenceTolerance.SetDefaultXYTolerance();

            // The range test admits 101 to 198, but after the lookup above only keys 103 to 122
            // can reach it. Key 199 falls to the next branch and every other key is returned
            // unchanged. For example, Proj 110 gives code 26710 with its linear unit replaced,
            // while Proj 5010 gives code 26739 untouched.
            if ((m_nProj > 100) && (m_nProj < 199))
            {
                IProjectedCoordinateSystem5 pCS = clsSpatialReference as IProjectedCoordinateSystem5;
                IGeographicCoordinateSystem pGCS = pCS.GeographicCoordinateSystem;
                // The angular unit is read back from the system's own geographic coordinate system
                // so that PutLinearAndAngularUnits changes only the linear unit.
                IAngularUnit pAngUnit = pGCS.CoordinateUnit;
                // CreateUnit returns a general unit, so it is cast to ILinearUnit for
                // PutLinearAndAngularUnits.
                ILinearUnit pLinUnit = srFactory.CreateUnit((int)esriSRUnitType.esriSRUnit_SurveyFoot) as ILinearUnit;
                pCS.PutLinearAndAngularUnits(pLinUnit, pAngUnit);
            }
            else if (m_nProj == 199)
            {
                // The coded reference built above is thrown away, and the custom Mercator set up
                // from RectLon and RectLat is returned in its place, with the same default
                // resolution and tolerance.
                clsSpatialReference = CreateStraightMercator();
                pSpatialReferenceResolution = (ISpatialReferenceResolution)clsSpatialReference;
                pSpatialReferenceResolution.ConstructFromHorizon();
                pSpatialReferenceResolution.SetDefaultXYResolution();
                ((ISpatialReferenceTolerance)clsSpatialReference).SetDefaultXYTolerance();
            }
            
            // Return the value
            return clsSpatialReference;
        }

        /// <summary>
        /// Defines a Mercator projected system on NAD 1927 with survey-foot units, starting from
        /// the projection's default parameters. It then overrides the central meridian with
        /// m_dRectLon and the first standard parallel with m_dRectLat. Each call builds a new
        /// object; nothing is cached.
        /// </summary>
        private IProjectedCoordinateSystem CreateStraightMercator()
        {
            // Create the spatial reference factory
            ISpatialReferenceFactory2 spatialReferenceFactory = new SpatialReferenceEnvironmentClass();

            // Create a projection system
            IProjectionGEN pProjection = spatialReferenceFactory.CreateProjection((int)esriSRProjectionType.esriSRProjection_Mercator) as IProjectionGEN;

            // Create the geographic coordinate system
            IGeographicCoordinateSystem pGeoCoordSys = spatialReferenceFactory.CreateGeographicCoordinateSystem((int)esriSRGeoCSType.esriSRGeoCS_NAD1927);

            // Create the linear unit
            ILinearUnit pLinearUnit = spatialReferenceFactory.CreateUnit((int)esriSRUnitType.esriSRUnit_SurveyFoot) as ILinearUnit;

            // We need to create some parameters
            IParameter[] pParameterArray = pProjection.GetDefaultParameters();

            // Create a projected coordinate system
            IProjectedCoordinateSystemEdit pProjectedCoordinateSystemEdit = new ProjectedCoordinateSystemClass();

            // Name, alias, abbreviation, remarks and usage are descriptive text only. Define takes
            // every argument by ref as object, which is why each value, the COM objects included,
            // is put into an object local first.
            object clsName = "Straight Mercator";
            object clsAlias = "S_M";
            object clsAbbreviation = "SM";
            object clsRemarks = "EG Straigt Mercator";
            object clsUsage = "For sale map mostly";
            object clsGeoCoordSys = pGeoCoordSys as object;
            object clsLinearUnit = pLinearUnit as object;
            object clsProjection = pProjection as object;
            object clsParameterArray = pParameterArray as object;
            // Define the Projected Cordinate system
            pProjectedCoordinateSystemEdit.Define(ref clsName,
                                                   ref clsAlias,
                                                   ref clsAbbreviation,
                                                   ref clsRemarks,
                                                   ref clsUsage,
                                                   ref clsGeoCoordSys,
                                                   ref clsLinearUnit,
                                                   ref clsProjection, 
                                                   ref clsParameterArray);

            // Define fills the same object, so casting it to IProjectedCoordinateSystem yields the
            // finished system that the parameter setters below then adjust.
            IProjectedCoordinateSystem pProjectedCoordinateSystem = pProjectedCoordinateSystemEdit as IProjectedCoordinateSystem;
            // The true argument states that the value is in degrees, so RectLon must be given in
            // degrees.
            pProjectedCoordinateSystem.set_CentralMeridian(true, m_dRectLon);
            // Set after Define, so it overrides the standard parallel from the default parameter
            // array; RectLat is 0 if it was never assigned.
            pProjectedCoordinateSystem.StandardParallel1 = m_dRectLat;
            return pProjectedCoordinateSystem;
        }

    }
}
