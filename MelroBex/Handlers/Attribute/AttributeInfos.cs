using System;
using System.Collections.Generic;
using MelroBex.UserData;
using Newtonsoft.Json;

namespace MelroBex.Handlers.Attribute
{
    /// <summary>An attribute as read or set; attributes and userData exist only when asked for (AttributeProperty).</summary>
    public class AttributeInfo
    {
        [JsonProperty(Order = -2)] public string Id;
        [JsonProperty(Order = -2)] public string Name;
        public SolveriaUserData userData;
    }

    public class AttributeInfo<T> : AttributeInfo
    {
        public T attributes;
    }

    public class CommonAttributes
    {
        public string Manufacturer;
        public string Description;
    }

    public class BuildingMaterialInfo : AttributeInfo<CommonAttributes> { }

    public enum ObjectType { Generic, Door, Window, StructuralFraming }

    public class ObjectAttributes : CommonAttributes
    {
        public ObjectType ObjectType;
        /// <summary>Names of the object's types.</summary>
        public List<string> Symbols = new List<string>();
    }

    public class ObjectInfo : AttributeInfo<ObjectAttributes> { }

    [Flags]
    public enum LayerFlags { None = 0, Core = 1, Variable = 2 }

    /// <summary>A layer: its building material (attribute id) and thickness in m.</summary>
    public class SandwichLayer
    {
        public string BuildingMaterial;
        public double Thickness;
        public LayerFlags Flags;
    }

    public class SandwichAttributes : CommonAttributes
    {
        /// <summary>From the exterior to the interior.</summary>
        public List<SandwichLayer> Layers;
    }

    public class SandwichInfo : AttributeInfo<SandwichAttributes> { }

    /// <summary>A story: Level (elevation) and Height (to the next story) in m.</summary>
    public class StoryInfo : AttributeInfo
    {
        public double Height;
        public double Level;
    }

    public interface IBuildingMaterialHandler
    {
        IEnumerable<string> ListBuildingMaterials();
        void GetBuildingMaterialInfo(ref BuildingMaterialInfo info);
        void SetBuildingMaterialInfo(BuildingMaterialInfo info);
    }

    public interface IObjectHandler
    {
        IEnumerable<string> ListObjects();
        void GetObjectInfo(ref ObjectInfo info);
        void SetObjectInfo(ObjectInfo info);
    }

    public interface ISandwichHandler
    {
        IEnumerable<string> ListSandwiches();
        void GetSandwichInfo(ref SandwichInfo info);
        void SetSandwichInfo(SandwichInfo info);
    }

    public interface IStoryHandler
    {
        IEnumerable<string> ListStories();
        void GetStoryInfo(ref StoryInfo info);
        void SetStoryInfo(StoryInfo info);
    }
}
