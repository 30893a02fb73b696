// Stand-in for Revit 2024's API (Autodesk.Revit.DB dynamic model updaters: IUpdater, UpdaterRegistry, UpdaterId, UpdaterData, ChangeType): in-memory, only the members this project calls. See README.
// At Commit, each registered updater whose triggers (element filter + change type) match elements added or
// changed in the transaction runs once, inside that transaction.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public enum ChangePriority { FloorsRoofsStructuralWalls = 3 }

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
    readonly Guid guid;
    /// <summary>
    /// Only the GUID is kept and compared; Revit's UpdaterId also holds the AddInId.
    /// </summary>
    public UpdaterId(AddInId addInId, Guid updaterGuid) { guid = updaterGuid; }
    public override bool Equals(object obj) => obj is UpdaterId u && u.guid == guid;
    public override int GetHashCode() => guid.GetHashCode();
}

/// <summary>What kind of change fires a trigger: 1 addition, 3 geometry.</summary>
public partial class ChangeType
{
    internal readonly int kind;
    internal ChangeType(int kind) { this.kind = kind; }
}

public partial class Element
{
    public static ChangeType GetChangeTypeElementAddition() => new ChangeType(1);
    public static ChangeType GetChangeTypeGeometry() => new ChangeType(3);
}

public partial class UpdaterData
{
    readonly Document doc;
    readonly List<ElementId> added, modified;
    internal UpdaterData(Document doc, List<ElementId> added, List<ElementId> modified) { this.doc = doc; this.added = added; this.modified = modified; }
    public Document GetDocument() => doc;
    public ICollection<ElementId> GetAddedElementIds() => added.ToList();
    public ICollection<ElementId> GetModifiedElementIds() => modified.ToList();
}

public static partial class UpdaterRegistry
{
    internal sealed partial class Registration
    {
        public IUpdater Updater; public bool Optional;
        public readonly List<KeyValuePair<ElementFilter, ChangeType>> Triggers = new List<KeyValuePair<ElementFilter, ChangeType>>();
    }
    internal static readonly List<Registration> registrations = new List<Registration>();
    static Registration Find(UpdaterId id) =>
        registrations.FirstOrDefault(r => r.Updater.GetUpdaterId().Equals(id)) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is not registered.");

    public static void RegisterUpdater(IUpdater updater, bool isOptional)
    {
        if (IsUpdaterRegistered(updater.GetUpdaterId())) throw new Autodesk.Revit.Exceptions.ArgumentException("The updater is already registered.");
        registrations.Add(new Registration { Updater = updater, Optional = isOptional });
    }
    public static bool IsUpdaterRegistered(UpdaterId id) => registrations.Any(r => r.Updater.GetUpdaterId().Equals(id));
    public static void UnregisterUpdater(UpdaterId id) => registrations.Remove(Find(id));
    public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change) => Find(id).Triggers.Add(new KeyValuePair<ElementFilter, ChangeType>(filter, change));
    /// <summary>
    /// The flag is stored but never read, so it has no effect here; in Revit it governs what
    /// happens when the updater is missing.
    /// </summary>
    public static void SetIsUpdaterOptional(UpdaterId id, bool isOptional) => Find(id).Optional = isOptional;
}

public partial class Document
{
    /// <summary>At commit: runs the registered updaters whose triggers match the elements added or changed in the transaction.</summary>
    internal void RunUpdaters()
    {
        var s = scopes.Peek();
        // Updaters run in registration order and GetChangePriority is never read, while Revit
        // orders them by change priority.
        foreach (var r in UpdaterRegistry.registrations.ToList())
        {
            bool Any(ElementId id) => r.Triggers.Any(t => (t.Value.kind == 1 ? s.Added.Contains(id) : !s.Added.Contains(id) && s.Geometry.Contains(id.Value)) && t.Key.PassesFilter(GetElement(id)));
            var added = s.Added.Where(id => GetElement(id) != null && Any(id)).ToList();
            var modified = s.Modified.Where(id => GetElement(id) != null && !s.Added.Contains(id) && Any(id)).ToList();
            if (added.Count + modified.Count == 0) continue;
            r.Updater.Execute(new UpdaterData(this, added, modified));
        }
    }
}
