// Stand-in for Revit 2024's API (Autodesk.Revit.DB.Document): in-memory, only the members this project calls. See README.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.ApplicationServices
{
    // Declared here so Document can name it; its members are in ApplicationServices/.
    public partial class Application { }
}

namespace Autodesk.Revit.DB
{
    /// <summary>The in-memory model: elements by id (ids from a counter), the open transaction and its undo log.</summary>
    public partial class Document : IDisposable
    {
        internal readonly Dictionary<long, Element> elements = new Dictionary<long, Element>();
        long nextId = 1000;
        /// <summary>Set while the model reader fills the document (no transaction needed).</summary>
        internal bool loading;

        /// <summary>Stand-in (host/test): an empty project or family document.</summary>
        public Document(Application application, bool isFamilyDocument = false, string title = "Project1")
        {
            Application = application;
            IsFamilyDocument = isFamilyDocument;
            Title = title;
            PathName = "";
            loading = true;
            Init();
            loading = false;
        }
        partial void Init();

        public Application Application { get; internal set; }
        public bool IsFamilyDocument { get; internal set; }
        public string Title { get; internal set; }
        public string PathName { get; internal set; }
        public View ActiveView { get; internal set; }
        public bool IsModifiable => scopes.Count > 0 && scopes.Peek().Tx != null;
        public bool IsReadOnly => false;
        public bool IsValidObject => !closed;
        internal bool closed;
        public void Dispose() { }

        public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.Value, out var e) ? e : null;
        public Element GetElement(string uniqueId) => elements.Values.FirstOrDefault(e => e.UniqueId == uniqueId);
        public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);

        /// <summary>Stand-in: adds a made element, giving it the next id (needs an open transaction unless loading).</summary>
        public Element AddElement(Element e, long id = 0)
        {
            CheckModifiable();
            e.Document = this;
            e.Id = new ElementId(id > 0 ? id : nextId++);
            if (id >= nextId) nextId = id + 1;
            elements[e.Id.Value] = e;
            Record(() => elements.Remove(e.Id.Value));
            if (!loading && scopes.Count > 0) scopes.Peek().Added.Add(e.Id);
            return e;
        }

        public ICollection<ElementId> Delete(ElementId elementId) => Delete(new List<ElementId> { elementId });
        public ICollection<ElementId> Delete(ICollection<ElementId> elementIds)
        {
            CheckModifiable();
            var done = new List<ElementId>();
            var todo = new Queue<ElementId>(elementIds);
            while (todo.Count > 0)
            {
                var id = todo.Dequeue();
                var e = GetElement(id);
                if (e == null || done.Contains(id)) continue;
                if (e is ProjectInfo) throw new Autodesk.Revit.Exceptions.ArgumentException("The element can't be deleted.");
                elements.Remove(id.Value);
                e.deleted = true;
                done.Add(id);
                Record(() => { elements[e.Id.Value] = e; e.deleted = false; });
                foreach (var d in elements.Values.Where(x => x.DependsOn(id)).Select(x => x.Id).ToList()) todo.Enqueue(d);
            }
            return done;
        }

        internal IEnumerable<Element> AllElements => elements.Values;

        internal bool ElementTypeNameUsed(Type t, string name) =>
            elements.Values.Any(e => e is ElementType && e.GetType() == t && e.name == name);

        public void Regenerate() => CheckModifiable();

        // --- transactions: a stack of scopes (group / transaction / sub-transaction), each with an undo log ---
        internal sealed class Scope
        {
            public Transaction Tx; public bool Group;
            public readonly List<Action> Undo = new List<Action>();
            public readonly HashSet<long> Snapshotted = new HashSet<long>();
            public readonly List<ElementId> Added = new List<ElementId>();
            public readonly List<ElementId> Modified = new List<ElementId>();
        }
        internal readonly Stack<Scope> scopes = new Stack<Scope>();

        internal void CheckModifiable()
        {
            if (loading) return;
            if (!scopes.Any(s => s.Tx != null)) throw new Autodesk.Revit.Exceptions.ModificationOutsideTransactionException();
        }

        internal void Record(Action undo)
        {
            if (!loading && scopes.Count > 0) scopes.Peek().Undo.Add(undo);
        }

        internal void Changing(Element e)
        {
            if (loading || e.Id == ElementId.InvalidElementId || !elements.ContainsKey(e.Id.Value)) return;
            CheckModifiable();
            var s = scopes.Peek();
            if (!s.Snapshotted.Add(e.Id.Value)) return;
            var snap = e.ShallowCopy();
            s.Undo.Add(() => e.CopyFrom(snap));
            if (!s.Added.Contains(e.Id)) s.Modified.Add(e.Id);
        }

        internal void PushScope(Transaction tx, bool group) => scopes.Push(new Scope { Tx = tx, Group = group });

        /// <summary>Ends the top scope; committed changes join the enclosing scope's log.</summary>
        internal void PopScope(bool commit)
        {
            var s = scopes.Pop();
            if (!commit)
            {
                for (int i = s.Undo.Count - 1; i >= 0; i--) s.Undo[i]();
                return;
            }
            if (scopes.Count == 0) return;
            var p = scopes.Peek();
            p.Undo.AddRange(s.Undo);
            p.Snapshotted.Clear();
            p.Added.AddRange(s.Added);
            p.Modified.AddRange(s.Modified.Where(m => !p.Modified.Contains(m)));
        }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        BindingMap bindings;
        Units units = new Units(UnitSystem.Metric);
        Settings settings;
        public BindingMap ParameterBindings => bindings ?? (bindings = new BindingMap(this));
        public Settings Settings => settings ?? (settings = new Settings(this));
        public Units GetUnits() => new Units(units);
        public void SetUnits(Units units)
        {
            CheckModifiable();
            var old = this.units;
            Record(() => this.units = old);
            this.units = new Units(units);
        }
        public DisplayUnit DisplayUnitSystem => units.UnitSystem == UnitSystem.Metric ? DisplayUnit.METRIC : DisplayUnit.IMPERIAL;

        /// <summary>Called after a parameter value was set (updaters that watch parameter changes see it as a modification).</summary>
        internal void ParameterChanged(Element e, Parameter p) { }
    }

    public partial class Settings
    {
        readonly Document doc;
        internal Settings(Document doc) { this.doc = doc; Categories = new Categories(doc); }
        public Categories Categories { get; }
    }

    public partial class Categories : System.Collections.IEnumerable
    {
        readonly Document doc;
        internal Categories(Document doc) { this.doc = doc; }
        public Category get_Item(BuiltInCategory categoryId) => Category.Get(doc, categoryId);
        public Category get_Item(string name) => Category.CategoryNames.Where(p => p.Value == name).Select(p => Category.Get(doc, p.Key)).FirstOrDefault();
        // Revit's Item is reachable both as categories[x] and as get_Item(x) (the code uses both).
        [System.Runtime.CompilerServices.IndexerName("ItemOf")] public Category this[BuiltInCategory categoryId] => get_Item(categoryId);
        [System.Runtime.CompilerServices.IndexerName("ItemOf")] public Category this[string name] => get_Item(name);
        public int Size => Category.CategoryNames.Count;
        public System.Collections.IEnumerator GetEnumerator() => Category.CategoryNames.Keys.Select(k => Category.Get(doc, k)).GetEnumerator();
    }

    public partial class Element
    {
        /// <summary>True when deleting the element with this id deletes this element too (its type, level, view, host...).</summary>
        internal virtual bool DependsOn(ElementId id) => typeId == id || levelId == id || ownerViewId == id;
    }

    public partial class Category
    {
        public static bool IsBuiltInCategory(ForgeTypeId categoryTypeId) => categoryTypeId != null && categoryTypeId.TypeId.StartsWith("autodesk.revit.category.family:");
    }
}
