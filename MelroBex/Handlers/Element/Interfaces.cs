/*
 * Declares one handler contract per element kind. Each extends IElementHandler's GetFeatures with
 * a list, a read and a delete over string ids.
 */
using System.Collections.Generic;
using MelroBex.Handlers.Element.Definitions;

// The element handlers an ElementHandler hands out: list ids, read an element (ref: the handler fills the info handed in), delete.
namespace MelroBex.Handlers.Element
{
    public interface IElementHandler
    {
        /// <summary>
        /// Answers, for the element type asked about, the TElementOperation value this handler
        /// gives.
        /// </summary>
        TElementOperation GetFeatures(TElementType aType);
    }

    public interface IWallHandler : IElementHandler
    {
        IEnumerable<string> ListWalls();
        /// <summary>
        /// TElementInfo.Init sets Header.Id and creates Geometry, ElementPlacement, UserData and
        /// CompositeQuantities only for the flags in details, so an implementation writing those
        /// parts should check the same flags, as FamilyHandler does before dumping geometry.
        /// </summary>
        void GetWallInfo(DetailsType details, ref TWallInfo info);
        void DeleteWalls(IEnumerable<string> ids);
    }

    public interface ISlabHandler : IElementHandler
    {
        IEnumerable<string> ListSlabs();
        void GetSlabInfo(DetailsType details, ref TSlabInfo info);
        void DeleteSlabs(IEnumerable<string> ids);
    }

    public interface IRoofHandler : IElementHandler
    {
        IEnumerable<string> ListRoofs();
        void GetRoofInfo(DetailsType details, ref TRoofInfo info);
        void DeleteRoofs(IEnumerable<string> ids);
    }

    /// <summary>
    /// Shares its name with IObjectHandler in MelroBex.Handlers.Attribute; the namespaces keep them
    /// apart, and FamilyHandler implements this element one.
    /// </summary>
    public interface IObjectHandler : IElementHandler
    {
        IEnumerable<string> ListObjects();
        void GetObjectInfo(DetailsType details, ref TObjectInfo info);
        void DeleteObjects(IEnumerable<string> ids);
    }

    public interface IDoorHandler : IElementHandler
    {
        IEnumerable<string> ListDoors();
        void GetDoorInfo(DetailsType details, ref TDoorInfo info);
        void DeleteDoors(IEnumerable<string> ids);
    }

    public interface IWindowHandler : IElementHandler
    {
        IEnumerable<string> ListWindows();
        void GetWindowInfo(DetailsType details, ref TWindowInfo info);
        void DeleteWindows(IEnumerable<string> ids);
    }

    public interface IOpeningHandler : IElementHandler
    {
        IEnumerable<string> ListOpenings();
        void GetOpeningInfo(DetailsType details, ref TOpeningInfo info);
        void DeleteOpenings(IEnumerable<string> ids);
    }

    public interface IZoneHandler : IElementHandler
    {
        IEnumerable<string> ListZones();
        void GetZoneInfo(DetailsType details, ref TZoneInfo info);
        void DeleteZones(IEnumerable<string> ids);
    }
}
