using System.Linq;
using Autodesk.Revit.DB;
using MelroBex.SolveriaGeometry;

namespace Solveria
{
    /// <summary>
    /// Conversions from Revit's internal units (feet) and model quantities in metres, m² and m³ for the catalogue.
    /// </summary>
    public static class Extensions
    {
        /// <summary>The element id written in a string.</summary>
        public static Autodesk.Revit.DB.ElementId ElementId(this string id) => new Autodesk.Revit.DB.ElementId(long.Parse(id));

        public static Autodesk.Revit.DB.ElementId BT_ElementId(this MelroBex.Handlers.Attribute.AttributeInfo info) => info.Id.ElementId();

        public static double ConvertToMeters(this double feet) => UnitUtils.ConvertFromInternalUnits(feet, UnitTypeId.Meters);

        public static double ConvertToM2(this double squareFeet) => UnitUtils.ConvertFromInternalUnits(squareFeet, UnitTypeId.SquareMeters);

        public static double ConvertToM3(this double cubicFeet) => UnitUtils.ConvertFromInternalUnits(cubicFeet, UnitTypeId.CubicMeters);

        /// <summary>A point or vector as it is (a direction needs no unit).</summary>
        public static Point3D ToPoint3D(this XYZ p) => new Point3D(p.X, p.Y, p.Z);

        public static Point3D ToMetricPoint3D(this XYZ p) => new Point3D(p.X.ConvertToMeters(), p.Y.ConvertToMeters(), p.Z.ConvertToMeters());

        /// <summary>Lengths, areas and volumes in metres, m² and m³; other doubles as Revit keeps them.</summary>
        public static double BT_AsDouble(this Parameter parameter)
        {
            if (parameter == null) return 0;
            ForgeTypeId spec = parameter.Definition.GetDataType();
            ForgeTypeId unit = spec == SpecTypeId.Length ? UnitTypeId.Meters : spec == SpecTypeId.Area ? UnitTypeId.SquareMeters
                : spec == SpecTypeId.Volume ? UnitTypeId.CubicMeters : null;
            return unit == null ? parameter.AsDouble() : UnitUtils.ConvertFromInternalUnits(parameter.AsDouble(), unit);
        }

        public static string BT_GetManufacturer(this Element element) => element.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER)?.AsString() ?? "";

        public static string BT_GetDescription(this Element element) => element.get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)?.AsString() ?? "";

        public static double BT_WidthInMeters(this CompoundStructureLayer layer) => layer.Width.ConvertToMeters();

        /// <summary>Height of the story: the distance to the next level above, 0 for the top level.</summary>
        public static double BT_LevelHeight(this Level level)
        {
            double above = new FilteredElementCollector(level.Document).OfClass(typeof(Level)).Cast<Level>()
                .Select(l => l.Elevation).Where(e => e > level.Elevation).DefaultIfEmpty(level.Elevation).Min();
            return (above - level.Elevation).ConvertToMeters();
        }

        /// <summary>Net area of the element (openings deducted), as Revit computes it.</summary>
        public static double BT_NetArea(this Element element) => element.get_Parameter(BuiltInParameter.HOST_AREA_COMPUTED).BT_AsDouble();

        public static double BT_NetVolume(this Element element) => element.get_Parameter(BuiltInParameter.HOST_VOLUME_COMPUTED).BT_AsDouble();

        public static double BT_Height(this Wall wall) => wall.get_Parameter(BuiltInParameter.WALL_USER_HEIGHT_PARAM).BT_AsDouble();

        public static double BT_Thickness(this Wall wall) => wall.Width.ConvertToMeters();

        public static double BT_Length(this Wall wall) => ((LocationCurve)wall.Location).Curve.Length.ConvertToMeters();

        /// <summary>Gross area (length by height, no openings deducted) and gross volume of the wall.</summary>
        public static double[] BT_GrossAreaVolume(this Wall wall)
        {
            double area = wall.BT_Length() * wall.BT_Height();
            return new[] { area, area * wall.BT_Thickness() };
        }

        /// <summary>Distance from the wall's exterior face to its location line.</summary>
        public static double BT_OutsideDistance(this Wall wall)
        {
            double width = wall.Width;
            CompoundStructure cs = wall.WallType.GetCompoundStructure();
            double exterior = 0, core = width;
            if (cs != null && cs.GetFirstCoreLayerIndex() >= 0)
            {
                var layers = cs.GetLayers();
                exterior = layers.Take(cs.GetFirstCoreLayerIndex()).Sum(l => l.Width);
                core = layers.Skip(cs.GetFirstCoreLayerIndex()).Take(cs.GetLastCoreLayerIndex() - cs.GetFirstCoreLayerIndex() + 1).Sum(l => l.Width);
            }
            double distance;
            switch ((WallLocationLine)wall.get_Parameter(BuiltInParameter.WALL_KEY_REF_PARAM).AsInteger())
            {
                case WallLocationLine.CoreCenterline: distance = exterior + core / 2; break;
                case WallLocationLine.FinishFaceExterior: distance = 0; break;
                case WallLocationLine.FinishFaceInterior: distance = width; break;
                case WallLocationLine.CoreExterior: distance = exterior; break;
                case WallLocationLine.CoreInterior: distance = exterior + core; break;
                default: distance = width / 2; break;
            }
            return distance.ConvertToMeters();
        }
    }
}
