using System.Collections.Generic;
using MelroBex.Handlers.Element.Definitions;
using MelroBex.SolveriaGeometry;
using MelroBex.UserData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MelroBex.Handlers.Element
{
    /// <summary>
    /// What is read of an element (lengths in m, areas in m², volumes in m³, angles in degrees). Geometry, ElementPlacement,
    /// UserData and CompositeQuantities exist only when their DetailsType is asked for.
    /// </summary>
    public class TElementInfo
    {
        [JsonProperty(Order = -2)] public TElementHeader Header;
        public TGeometry Geometry;
        public TElementPlacement? ElementPlacement;
        public SolveriaUserData UserData;
        public TCompositeQuantities CompositeQuantities;

        internal void Init(string aId, DetailsType aDetails)
        {
            Header.Id = aId;
            if (aDetails.HasFlag(DetailsType.Geometry))
                Geometry = new TGeometry();
            if (aDetails.HasFlag(DetailsType.Placement))
                ElementPlacement = new TElementPlacement { Relations = new List<TRelation>() };
            if (aDetails.HasFlag(DetailsType.UserData))
                UserData = new SolveriaUserData();
            if (aDetails.HasFlag(DetailsType.CompositeQuantities))
                CompositeQuantities = new TCompositeQuantities();
        }

        /// <summary>The JSON answer: Attributes, Placement and Quantities only when asked for. Releases the user data.</summary>
        internal JObject ToJson(DetailsType aDetails)
        {
            JObject json = JObject.FromObject(this, Json.Serializer);
            UserData?.Dispose();
            if (!aDetails.HasFlag(DetailsType.ExtendedInfo))
                json.Remove("Attributes");
            if (!aDetails.HasFlag(DetailsType.Placement))
                json.Remove("Placement");
            if (!aDetails.HasFlag(DetailsType.Quantities))
                json.Remove("Quantities");
            return json;
        }
    }

    /// <summary>An element info with the attributes, placement and quantities of its kind.</summary>
    public class TElementInfo<A, P, Q> : TElementInfo
    {
        public A Attributes;
        public P Placement;
        public Q Quantities;
    }

    public class TWallInfo : TElementInfo<TWallAttributes, TWallPlacement, TWallQuantities> { }
    public class TSlabInfo : TElementInfo<TSlabAttributes, TSlabPlacement, TSlabQuantities> { }
    public class TRoofInfo : TElementInfo<TRoofAttributes, TRoofPlacement, TRoofQuantities> { }
    public class TObjectInfo : TElementInfo<TObjectAttributes, TObjectPlacement, TObjectQuantities> { }
    public class TDoorInfo : TElementInfo<TOpeningAttributes, TOpeningPlacement, TOpeningQuantities> { }
    public class TWindowInfo : TElementInfo<TOpeningAttributes, TOpeningPlacement, TOpeningQuantities> { }
    public class TOpeningInfo : TElementInfo<TOpeningAttributes, TOpeningPlacement, TOpeningQuantities> { }
    public class TZoneInfo : TElementInfo<TZoneAttributes, TZonePlacement, TZoneQuantities> { }

    /// <summary>The solids of an element and the normal of its outline.</summary>
    public class TGeometry
    {
        public Point3D OutlineNormal;
        public List<Shape3D> Shapes = new List<Shape3D>();

        public void AddShape(Shape3D aShape) => Shapes.Add(aShape);
    }
}

namespace MelroBex.Handlers.Element.Definitions
{
    public struct TWallAttributes
    {
        public TStructure Structure;
        public TWallType WallType;
        public bool HasWindow, HasDoor;
    }

    /// <summary>Location line from Beg to End (plan), heights and offsets.</summary>
    public struct TWallPlacement
    {
        public double BegX, BegY, EndX, EndY, Height, OffsetFromOutside, Offset, BottomOffset, TopOffset, SlantAlpha, SlantBeta, Thickness, Thickness2;
        public bool Mirrored;
    }

    public struct TWallQuantities
    {
        public TNetGross ExteriorSurface, InteriorSurface, Volume;
        public TMinMax Thickness, Length, Height;
        public double Area, Perimeter, EdgeSurface;
    }

    public struct TSlabAttributes
    {
        public TStructure Structure;
    }

    /// <summary>Level: elevation of the element's level; Offset: height of the top above it.</summary>
    public struct TSlabPlacement
    {
        public double Level, Offset, Thickness;
    }

    public struct TSlabQuantities
    {
        public TNetGross TopSurface, BottomSurface, Volume;
        public double Perimeter, Thickness;
    }

    public struct TRoofAttributes
    {
        public TStructure Structure;
    }

    /// <summary>Level: elevation of the roof's base level; Offset: base offset from it; Slope in degrees.</summary>
    public struct TRoofPlacement
    {
        public double Level, Offset, Thickness, Slope;
    }

    public struct TRoofQuantities
    {
        public TNetGross TopSurface, BottomSurface, Volume;
        public double Perimeter, Thickness;
    }

    /// <summary>ObjectId: the family (attribute "object"); TypeId: its type.</summary>
    public struct TObjectAttributes
    {
        public string ObjectId, TypeId;
    }

    /// <summary>Insertion point, rotation in plan (degrees) and mirroring.</summary>
    public struct TObjectPlacement
    {
        public double PosX, PosY, PosZ, Angle;
        public bool Mirrored;
    }

    public struct TObjectQuantities
    {
        public double Volume, Surface;
    }

    /// <summary>Of doors, windows and openings: the family (attribute "object"), its type and the host element.</summary>
    public struct TOpeningAttributes
    {
        public string ObjectId, TypeId, HostId;
    }

    public struct TOpeningPlacement
    {
        public double PosX, PosY, PosZ, SillHeight, Angle;
        public bool Mirrored;
    }

    public struct TOpeningQuantities
    {
        public double Width, Height, Area;
    }

    public struct TZoneAttributes
    {
        public string RoomNr, Name, ZoneCategory;
        public double RoomBaseLevel;
    }

    /// <summary>Position and the walls, windows and doors around the zone.</summary>
    public struct TZonePlacement
    {
        public double PosX, PosY;
        public List<TZoneWallPart> RelatedWallParts;
        public List<string> RelatedWindows, RelatedDoors;

        public void AddRelatedWallPart(TZoneWallPart aPart) => (RelatedWallParts ??= new List<TZoneWallPart>()).Add(aPart);

        public void AddRelatedWindow(string aId) => (RelatedWindows ??= new List<string>()).Add(aId);

        public void AddRelatedDoor(string aId) => (RelatedDoors ??= new List<string>()).Add(aId);
    }

    public struct TZoneQuantities
    {
        public double Area, NetArea, Perimeter, NetPerimeter;
        public int Corners;
    }
}
