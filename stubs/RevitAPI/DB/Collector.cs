// Stand-in for Revit 2024's API (Autodesk.Revit.DB FilteredElementCollector and element filters): in-memory, only the members this project calls. See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class FilteredElementCollector : IEnumerable<Element>, IDisposable
{
    readonly Document doc;
    IEnumerable<Element> items;
    public FilteredElementCollector(Document document) { doc = document; items = document.AllElements.ToList(); }
    public FilteredElementCollector(Document document, ElementId viewId)
    {
        doc = document;
        items = document.AllElements.Where(e => !(e is ElementType) && (e.ownerViewId == ElementId.InvalidElementId || e.ownerViewId == viewId)).ToList();
    }
    public FilteredElementCollector(Document document, ICollection<ElementId> elementIds)
    {
        doc = document;
        items = elementIds.Select(document.GetElement).Where(e => e != null).ToList();
    }

    FilteredElementCollector Where(Func<Element, bool> f) { items = items.Where(f); return this; }
    public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);
    public FilteredElementCollector OfCategory(BuiltInCategory category) => Where(e => e.category == category);
    public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);
    public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));
    public FilteredElementCollector WherePasses(ElementFilter filter) => Where(e => filter.PassesFilter(e));

    public IList<Element> ToElements() => items.ToList();
    public ICollection<ElementId> ToElementIds() => items.Select(e => e.Id).ToList();
    public Element FirstElement() => items.FirstOrDefault();
    public int GetElementCount() => items.Count();
    public IEnumerator<Element> GetEnumerator() => items.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    public void Dispose() { }
}

public abstract partial class ElementFilter : IDisposable
{
    public abstract bool PassesFilter(Element element);
    public void Dispose() { }
}

public partial class ElementCategoryFilter : ElementFilter
{
    readonly ElementId category; readonly bool inverted;
    public ElementCategoryFilter(BuiltInCategory category) : this(new ElementId(category)) { }
    public ElementCategoryFilter(BuiltInCategory category, bool inverted) : this(new ElementId(category), inverted) { }
    public ElementCategoryFilter(ElementId categoryId, bool inverted = false) { category = categoryId; this.inverted = inverted; }
    public override bool PassesFilter(Element e) => e != null && (((long)e.category == category.Value) != inverted);
}

public partial class ElementMulticategoryFilter : ElementFilter
{
    readonly HashSet<long> categories; readonly bool inverted;
    public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories, bool inverted = false)
    { this.categories = new HashSet<long>(categories.Select(c => (long)c)); this.inverted = inverted; }
    public ElementMulticategoryFilter(ICollection<ElementId> categoryIds, bool inverted = false)
    { categories = new HashSet<long>(categoryIds.Select(c => c.Value)); this.inverted = inverted; }
    public override bool PassesFilter(Element e) => e != null && (categories.Contains((long)e.category) != inverted);
}
