// Stand-in for Revit 2024's API (Autodesk.Revit.DB: Document, Settings, Categories, CopyPasteOptions, ElementTransformUtils, ElementMulticlassFilter): in-memory, only the members this project calls. See README.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;

namespace Autodesk.Revit.DB;

/// <summary>The in-memory model: elements by id (ids from a counter), the open transaction and its undo log.</summary>
public partial class Document : IDisposable
{
    internal readonly Dictionary<long, Element> elements = new Dictionary<long, Element>();
    long nextId = 1000;
    /// <summary>Set while the model reader fills the document (no transaction needed).</summary>
    internal bool loading;

    /// <summary>A new project (from the stand-in's default template unless template is false: levels, plans, basic types) or an empty family document.</summary>
    internal Document(Application application, bool isFamilyDocument = false, string title = null, bool template = true)
    {
        Application = application;
        IsFamilyDocument = isFamilyDocument;
        Title = title ?? (isFamilyDocument ? "Family1" : "Project1");
        loading = true;
        if (!isFamilyDocument)
        {
            AddElement(new ProjectInfo(this));
            AddElement(new ProjectLocation(this));
            if (template) RevitStandIn.ModelFile.ReadInto(this, System.Xml.Linq.XElement.Parse(RevitStandIn.ModelFile.Template));
        }
        loading = false;
    }

    public Application Application { get; internal set; }
    public bool IsFamilyDocument { get; internal set; }
    public string Title { get; internal set; }
    public View ActiveView { get; internal set; }
    public bool IsModifiable => scopes.Any(s => s.Tx != null);
    /// <summary>
    /// Does nothing here; Revit's Dispose releases the document's native object.
    /// </summary>
    public void Dispose() { }
    /// <summary>Closes the document (nothing is written: the stand-in saves no model files).</summary>
    public bool Close(bool saveModified)
    {
        if (scopes.Count > 0) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The document has an open transaction.");
        return true;
    }

    public Element GetElement(ElementId id) => id != null && elements.TryGetValue(id.Value, out var e) ? e : null;
    public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);

    /// <summary>Stand-in: adds a made element, giving it the next id (needs an open transaction unless loading).</summary>
    internal Element AddElement(Element e, long id = 0)
    {
        CheckModifiable();
        // a model file's id taken by an element the document always has: that one moves to a new id
        if (id > 0 && elements.TryGetValue(id, out var old) && loading) { old.Id = new ElementId(Math.Max(nextId++, id + 1)); elements[old.Id.Value] = old; nextId = Math.Max(nextId, old.Id.Value + 1); }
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
            done.Add(id);
            Record(() => elements[e.Id.Value] = e);
            foreach (var d in elements.Values.Where(x => x.DependsOn(id)).Select(x => x.Id).ToList()) todo.Enqueue(d);
        }
        return done;
    }

    internal IEnumerable<Element> AllElements => elements.Values;

    internal bool ElementTypeNameUsed(Type t, string name) =>
        elements.Values.Any(e => e is ElementType && e.GetType() == t && e.name == name);

    // --- transactions: a stack of scopes (group / transaction / sub-transaction), each with an undo log ---
    internal sealed partial class Scope
    {
        public Transaction Tx;
        public readonly List<Action> Undo = new List<Action>();
        public readonly HashSet<long> Snapshotted = new HashSet<long>();
        public readonly List<ElementId> Added = new List<ElementId>();
        public readonly List<ElementId> Modified = new List<ElementId>();
        public readonly HashSet<long> Geometry = new HashSet<long>();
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

    /// <summary>Records a change of an element (snapshot for undo, kind of change for the updaters).</summary>
    internal void Changing(Element e, Parameter parameter = null)
    {
        if (loading || e.Id == ElementId.InvalidElementId || !elements.ContainsKey(e.Id.Value)) return;
        CheckModifiable();
        var s = scopes.Peek();
        if (parameter == null || parameter.StorageType == StorageType.Double || parameter.StorageType == StorageType.ElementId && parameter.Definition is InternalDefinition d && d.BuiltInParameter != BuiltInParameter.INVALID)
            s.Geometry.Add(e.Id.Value);
        if (!s.Snapshotted.Add(e.Id.Value)) return;
        var snap = e.ShallowCopy();
        s.Undo.Add(() => e.CopyFrom(snap));
        if (!s.Added.Contains(e.Id)) s.Modified.Add(e.Id);
    }

    internal void PushScope(Transaction tx) => scopes.Push(new Scope { Tx = tx });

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
        p.Geometry.UnionWith(s.Geometry);
    }
}

public partial class Document
{
    BindingMap bindings;
    internal Units units = new Units(UnitSystem.Metric);
    Settings settings;
    public BindingMap ParameterBindings => bindings ?? (bindings = new BindingMap(this));
    public Settings Settings => settings ?? (settings = new Settings(this));
    internal readonly Dictionary<long, Category> categoryTable = new Dictionary<long, Category>();
    internal Category NewCategory(Category parent, string name, long id = 0)
    {
        var c = new Category(this, BuiltInCategory.INVALID, new ElementId(id > 0 ? id : nextId++), name, parent);
        if (id >= nextId) nextId = id + 1;
        return categoryTable[c.Id.Value] = c;
    }
    public Units GetUnits() => new Units(units);
    public void SetUnits(Units units)
    {
        CheckModifiable();
        var old = this.units;
        Record(() => this.units = old);
        this.units = new Units(units);
    }
    public DisplayUnit DisplayUnitSystem => units.UnitSystem == UnitSystem.Metric ? DisplayUnit.METRIC : DisplayUnit.IMPERIAL;

}

public partial class Settings
{
    internal Settings(Document doc) { Categories = new Categories(doc); }
    public Categories Categories { get; }
}

public partial class Categories : System.Collections.IEnumerable
{
    readonly Document doc;
    internal Categories(Document doc) { this.doc = doc; }
    public Category get_Item(BuiltInCategory categoryId) => Category.Get(doc, categoryId);
    public Category NewSubcategory(Category parentCategory, string name)
    {
        doc.CheckModifiable();
        if (parentCategory == null || parentCategory.Parent != null) throw new Autodesk.Revit.Exceptions.ArgumentException("The parent category can't have subcategories.");
        if (parentCategory.SubCategories.Contains(name)) throw new Autodesk.Revit.Exceptions.ArgumentException("The name \"" + name + "\" is already in use.");
        var c = doc.NewCategory(parentCategory, name);
        doc.Record(() => doc.categoryTable.Remove(c.Id.Value));
        return c;
    }
    // Revit's Item is reachable both as categories[x] and as get_Item(x) (the code uses both).
    [System.Runtime.CompilerServices.IndexerName("ItemOf")] public Category this[BuiltInCategory categoryId] => get_Item(categoryId);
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

public partial class Document
{
    Autodesk.Revit.Creation.Document create;
    public Autodesk.Revit.Creation.Document Create => create ?? (create = new Autodesk.Revit.Creation.Document(this));
    public ProjectInfo ProjectInformation => AllElements.OfType<ProjectInfo>().FirstOrDefault();
    public ProjectLocation ActiveProjectLocation => AllElements.OfType<ProjectLocation>().FirstOrDefault();

    internal readonly Dictionary<string, ElementId> defaults = new Dictionary<string, ElementId>();
    public ElementId GetDefaultElementTypeId(ElementTypeGroup defaultTypeId)
    {
        // Gives the lowest-id type of the group and keeps no stored choice; Revit returns the
        // default type the document holds for the group, which SetDefaultElementTypeId changes.
        return AllElements.OfType<ElementType>().Where(t => ElementType.GroupOf(t) == defaultTypeId).OrderBy(t => t.Id.Value).FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
    }
    public ElementId GetDefaultFamilyTypeId(ElementId familyCategoryId)
    {
        if (defaults.TryGetValue(familyCategoryId.ToString(), out var id) && GetElement(id) != null) return id;
        return AllElements.OfType<FamilySymbol>().Where(s => (long)s.category == familyCategoryId.Value).OrderBy(s => s.Id.Value).FirstOrDefault()?.Id ?? ElementId.InvalidElementId;
    }
    public void SetDefaultFamilyTypeId(ElementId familyCategoryId, ElementId familyTypeId)
    {
        if (!(GetElement(familyTypeId) is FamilySymbol s) || (long)s.category != familyCategoryId.Value)
            throw new Autodesk.Revit.Exceptions.ArgumentException("familyTypeId is not a family type of the category.");
        SetDefault(familyCategoryId.ToString(), familyTypeId);
    }
    void SetDefault(string key, ElementId id)
    {
        CheckModifiable();
        var had = defaults.TryGetValue(key, out var old);
        Record(() => { if (had) defaults[key] = old; else defaults.Remove(key); });
        defaults[key] = id;
    }

    /// <summary>Imports a CAD file as an ImportInstance (the instance has no geometry). Of a DXF's content the stand-in reads
    /// only its 3DFACE entities: a face whose corners enclose no area is ignored with the warning Revit posts for it.</summary>
    public bool Import(string file, DWGImportOptions options, View pDBView, out ElementId elementId)
    {
        CheckModifiable();
        if (!System.IO.File.Exists(file)) throw new Autodesk.Revit.Exceptions.FileNotFoundException("The file \"" + file + "\" doesn't exist.");
        if (file.EndsWith(".dxf", StringComparison.OrdinalIgnoreCase) && HasBadFace(System.IO.File.ReadAllLines(file)))
            postedFailures.Add(BuiltInFailures.ImportFailures.BadFaceFoundInDwg);
        var type = (CADLinkType)AddElement(new CADLinkType(this) { name = System.IO.Path.GetFileName(file) });
        var i = new ImportInstance(this) { typeId = type.Id, locPoint = XYZ.Zero };
        if (options.ThisViewOnly || pDBView?.ViewType == ViewType.DraftingView) i.ownerViewId = pDBView.Id; else i.levelId = pDBView?.levelId ?? ElementId.InvalidElementId;
        i.name = type.name;
        elementId = AddElement(i).Id;
        return true;
    }

    /// <summary>DXF group codes 10-13/20-23 hold a 3DFACE's corners (x, y); a face is bad when its plan area is zero.</summary>
    static bool HasBadFace(string[] dxf)
    {
        for (int i = 1; i < dxf.Length; i += 2)
        {
            if (dxf[i].Trim() != "3DFACE") continue;
            var c = new double[8];
            for (int j = i + 1; j + 1 < dxf.Length && dxf[j].Trim() != "0"; j += 2)
                if (int.TryParse(dxf[j].Trim(), out int code) && (code >= 10 && code <= 13 || code >= 20 && code <= 23))
                    c[(code % 10) * 2 + code / 20] = double.Parse(dxf[j + 1], System.Globalization.CultureInfo.InvariantCulture);
            double area = 0;
            for (int k = 0; k < 4; k++) area += c[k * 2] * c[(k + 1) % 4 * 2 + 1] - c[(k + 1) % 4 * 2] * c[k * 2 + 1];
            if (Math.Abs(area) < 1e-9) return true;
        }
        return false;
    }
}

public enum DuplicateTypeAction { UseDestinationTypes = 0, Abort = 1 }
public partial class DuplicateTypeNamesHandlerArgs
{
    internal DuplicateTypeNamesHandlerArgs() { }
}
public interface IDuplicateTypeNamesHandler
{
    DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args);
}
public partial class CopyPasteOptions
{
    internal IDuplicateTypeNamesHandler handler;
    public CopyPasteOptions() { }
    public void SetDuplicateTypeNamesHandler(IDuplicateTypeNamesHandler handler) { this.handler = handler; }
}

public static partial class ElementTransformUtils
{
    /// <summary>Copies elements (and the types they use) between documents; same-named types in the target are used when the handler says so.</summary>
    public static ICollection<ElementId> CopyElements(Document sourceDocument, ICollection<ElementId> elementsToCopy, Document destinationDocument, Transform transform, CopyPasteOptions options)
    {
        destinationDocument.CheckModifiable();
        var map = new Dictionary<long, ElementId>();
        var elems = elementsToCopy.Select(sourceDocument.GetElement).Where(e => e != null).ToList();
        // types the elements use come along unless the destination has one of the same class and name
        var types = elems.Select(e => sourceDocument.GetElement(e.typeId)).OfType<ElementType>().Where(t => !elems.Contains(t)).Distinct().ToList();
        var clashes = types.Where(t => destinationDocument.AllElements.Any(d => d.GetType() == t.GetType() && d.name == t.name)).ToList();
        if (clashes.Count > 0 && options?.handler?.OnDuplicateTypeNamesFound(new DuplicateTypeNamesHandlerArgs()) == DuplicateTypeAction.Abort)
            throw new Autodesk.Revit.Exceptions.OperationCanceledException("The copy was aborted because of duplicate type names.");
        foreach (var t in clashes) map[t.Id.Value] = destinationDocument.AllElements.First(d => d.GetType() == t.GetType() && d.name == t.name).Id;
        foreach (var t in types.Except(clashes)) destinationDocument.Copy(t, map);
        var copies = elems.Select(e => destinationDocument.Copy(e, map)).ToList();
        foreach (var c in copies)
        {
            Document.Remap(c, map);
            if (transform != null && !transform.IsIdentity) { if (c.locPoint != null) c.locPoint = transform.OfPoint(c.locPoint); if (c.locCurve != null) c.locCurve = c.locCurve.CreateTransformed(transform); }
            if (destinationDocument.ElementTypeNameUsed(c.GetType(), c.name) && c is ElementType && destinationDocument.AllElements.Count(d => d.GetType() == c.GetType() && d.name == c.name) > 1) c.name += " 2";
        }
        return copies.Select(c => c.Id).ToList();
    }
}

public partial class ElementMulticlassFilter : ElementFilter
{
    readonly IList<Type> types; readonly bool inverted;
    public ElementMulticlassFilter(IList<Type> typeList, bool inverted = false) { types = typeList; this.inverted = inverted; }
    public override bool PassesFilter(Element e) => e != null && (types.Any(t => t.IsInstanceOfType(e)) != inverted);
}
