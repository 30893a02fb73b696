// Stand-in for Revit 2024's API (Autodesk.Revit.DB dynamic model updaters: IUpdater, UpdaterRegistry, UpdaterId, UpdaterData, ChangeType): in-memory, only the members this project calls. See README.
// At Commit, each registered, enabled updater whose triggers (element filter + change type) match elements added,
// changed or deleted in the transaction runs once, inside that transaction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public enum ChangePriority { GridsLevelsReferencePlanes = 0, Annotations = 1, MEPSystems = 2, FloorsRoofsStructuralWalls = 3, DoorsWindowsOpenings = 4, InteriorWalls = 5, Structure = 6, FreeStandingComponents = 7, MEPAccessoriesFittingsSegmentsWires = 8, MEPFixtures = 9, MEPCalculations = 10, Views = 11, RoomsSpacesZones = 12, Rebar = 13 }

public interface IUpdater
{
    void Execute(UpdaterData data);
    string GetAdditionalInformation();
    ChangePriority GetChangePriority();
    UpdaterId GetUpdaterId();
    string GetUpdaterName();
}

public partial class UpdaterId
{
    readonly AddInId addInId; readonly Guid guid;
    public UpdaterId(AddInId addInId, Guid updaterGuid) { this.addInId = addInId; guid = updaterGuid; }
    public AddInId GetAddInId() => addInId;
    public Guid GetGUID() => guid;
    public override bool Equals(object obj) => obj is UpdaterId u && u.guid == guid;
    public override int GetHashCode() => guid.GetHashCode();
}

/// <summary>What kind of change fires a trigger: 0 any, 1 addition, 2 deletion, 3 geometry, 4 a parameter.</summary>
public partial class ChangeType
{
    internal readonly int kind; internal readonly long parameter;
    internal ChangeType(int kind, long parameter = 0) { this.kind = kind; this.parameter = parameter; }
}

public partial class Element
{
    public static ChangeType GetChangeTypeAny() => new ChangeType(0);
    public static ChangeType GetChangeTypeElementAddition() => new ChangeType(1);
    public static ChangeType GetChangeTypeElementDeletion() => new ChangeType(2);
    public static ChangeType GetChangeTypeGeometry() => new ChangeType(3);
    public static ChangeType GetChangeTypeParameter(ElementId parameterId) => new ChangeType(4, parameterId.Value);
    public static ChangeType GetChangeTypeParameter(Parameter parameter) => new ChangeType(4, parameter.Id.Value);
}

public partial class UpdaterData
{
    readonly Document doc; readonly UpdaterId id;
    internal readonly List<ElementId> added, modified, deleted;
    internal readonly Func<ElementId, ChangeType, bool> triggered;
    internal UpdaterData(Document doc, UpdaterId id, List<ElementId> added, List<ElementId> modified, List<ElementId> deleted, Func<ElementId, ChangeType, bool> triggered)
    { this.doc = doc; this.id = id; this.added = added; this.modified = modified; this.deleted = deleted; this.triggered = triggered; }
    public Document GetDocument() => doc;
    public UpdaterId GetUpdaterId() => id;
    public ICollection<ElementId> GetAddedElementIds() => added.ToList();
    public ICollection<ElementId> GetModifiedElementIds() => modified.ToList();
    public ICollection<ElementId> GetDeletedElementIds() => deleted.ToList();
    public bool IsChangeTriggered(ElementId id, ChangeType changeType) => triggered(id, changeType);
}

public static partial class UpdaterRegistry
{
    internal sealed partial class Registration
    {
        public IUpdater Updater; public Document Document; public bool Optional, Enabled = true;
        public readonly List<KeyValuePair<ElementFilter, ChangeType>> Triggers = new List<KeyValuePair<ElementFilter, ChangeType>>();
    }
    internal static readonly List<Registration> registrations = new List<Registration>();
    static Registration Find(UpdaterId id) =>
        registrations.FirstOrDefault(r => r.Updater.GetUpdaterId().Equals(id)) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is not registered.");

    public static void RegisterUpdater(IUpdater updater) => RegisterUpdater(updater, null, false);
    public static void RegisterUpdater(IUpdater updater, bool isOptional) => RegisterUpdater(updater, null, isOptional);
    public static void RegisterUpdater(IUpdater updater, Document document) => RegisterUpdater(updater, document, false);
    public static void RegisterUpdater(IUpdater updater, Document document, bool isOptional)
    {
        if (IsUpdaterRegistered(updater.GetUpdaterId())) throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is already registered.");
        registrations.Add(new Registration { Updater = updater, Document = document, Optional = isOptional });
    }
    public static bool IsUpdaterRegistered(UpdaterId id) => registrations.Any(r => r.Updater.GetUpdaterId().Equals(id));
    public static bool IsUpdaterRegistered(UpdaterId id, Document document) => registrations.Any(r => r.Updater.GetUpdaterId().Equals(id) && (r.Document == null || r.Document == document));
    public static void UnregisterUpdater(UpdaterId id) => registrations.Remove(Find(id));
    public static void UnregisterUpdater(UpdaterId id, Document document) => registrations.Remove(Find(id));
    public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change) => Find(id).Triggers.Add(new KeyValuePair<ElementFilter, ChangeType>(filter, change));
    public static void AddTrigger(UpdaterId id, Document document, ElementFilter filter, ChangeType change) => AddTrigger(id, filter, change);
    public static void SetIsUpdaterOptional(UpdaterId id, bool isOptional) => Find(id).Optional = isOptional;
}

public partial class Document
{
    /// <summary>At commit: runs the registered updaters whose triggers match the elements added, changed or deleted in the transaction.</summary>
    internal void RunUpdaters()
    {
        var s = scopes.Peek();
        var deletedById = s.Deleted.ToDictionary(e => e.Id.Value);
        foreach (var r in UpdaterRegistry.registrations.Where(x => x.Enabled && (x.Document == null || x.Document == this)).ToList())
        {
            bool Hit(ElementId id, ChangeType c)
            {
                var e = GetElement(id) ?? (deletedById.TryGetValue(id.Value, out var d) ? d : null);
                bool isAdded = s.Added.Contains(id), isDeleted = deletedById.ContainsKey(id.Value);
                bool change = c.kind == 0 ? true : c.kind == 1 ? isAdded : c.kind == 2 ? isDeleted :
                    c.kind == 3 ? !isAdded && !isDeleted && s.Geometry.Contains(id.Value) : !isAdded && !isDeleted && s.Params.Contains(id.Value + "/" + c.parameter);
                return change && r.Triggers.Any(t => t.Value.kind == c.kind && t.Value.parameter == c.parameter && t.Key.PassesFilter(e));
            }
            bool Any(ElementId id) => r.Triggers.Any(t => Hit(id, t.Value));
            var added = s.Added.Where(id => GetElement(id) != null && Any(id)).ToList();
            var modified = s.Modified.Where(id => GetElement(id) != null && !s.Added.Contains(id) && Any(id)).ToList();
            var deleted = s.Deleted.Select(e => e.Id).Where(Any).ToList();
            if (added.Count + modified.Count + deleted.Count == 0) continue;
            r.Updater.Execute(new UpdaterData(this, r.Updater.GetUpdaterId(), added, modified, deleted, Hit));
        }
    }
}
