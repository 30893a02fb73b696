using System;
using System.Collections.Generic;

namespace MelroBex.Handlers.Element.Definitions
{
    public enum TElementType { Wall, Slab, Roof, Object, Door, Window, Opening, Zone }

    /// <summary>What a handler offers for an element kind.</summary>
    [Flags]
    public enum TElementOperation { Attributes = 1, Placement = 2, Quantity = 4 }

    public enum TRenovationStatus { RENOVATION_EXISTING, RENOVATION_DEMOLISH }

    public enum TStructureType { Manual }

    public enum TWallType { Normal }

    public enum TRelationType { JoinedTo }

    public struct TElementHeader
    {
        public string Id;
        /// <summary>Id of the element's level.</summary>
        public int FloorIndex;
        public int? GroupId;
        public TRenovationStatus RenovationStatus;
        public int? RenovationFilterId;
    }

    public struct TRelation
    {
        public int SiblingId;
        public TRelationType Type;
    }

    /// <summary>Relations of an element to others (a copy shares the list).</summary>
    public struct TElementPlacement
    {
        public List<TRelation> Relations;

        public void AppendRelation(TRelation aRelation) => Relations.Add(aRelation);
    }

    /// <summary>Quantities of one layer (or material) of an element, in m³ and m².</summary>
    public struct TLayerQuantity
    {
        public string BuildingMaterialId;
        public double Volume, Surface;
    }

    public class TCompositeQuantities
    {
        public List<TLayerQuantity> Layers = new List<TLayerQuantity>();

        public void AddLayer(TLayerQuantity aLayer) => Layers.Add(aLayer);
    }

    /// <summary>Parameters of an element by name (built-in ones by their enum name).</summary>
    public class TObjectParameters : Dictionary<string, object>
    {
        public void AddParameter(string aName, string aValue) => this[aName] = aValue;

        public void AddParameter(string aName, double aValue) => this[aName] = aValue;
    }

    public struct TNetGross { public double Net, Gross; }

    public struct TMinMax { public double Min, Max; }

    /// <summary>The layered type (sandwich) of an element.</summary>
    public struct TStructure
    {
        public string StructureId;
        public TStructureType StructureType;
    }

    /// <summary>One wall part bounding a zone: the wall, the parameter range on its curve (m) and the zone edge.</summary>
    public struct TZoneWallPart
    {
        public string Wall;
        public double WallParamA, WallParamB;
        public int PolygonEdge;
    }
}
