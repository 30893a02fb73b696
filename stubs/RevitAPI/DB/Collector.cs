// Stand-in for Revit 2024's API (Autodesk.Revit.DB FilteredElementCollector and element filters): in-memory, only the members this project calls. See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class FilteredElementCollector : IEnumerable<Element>, IDisposable
{
    IEnumerable<Element> items;
    /// <summary>
    /// Unlike Revit, which throws when a collector with no filter applied is iterated or read, this
    /// stub gives every element of the document when no filter has been applied.
    /// </summary>
    public FilteredElementCollector(Document document) { items = document.AllElements.ToList(); }
    public FilteredElementCollector(Document document, ElementId viewId) =>
        items = document.AllElements.Where(e => !(e is ElementType) && (e.ownerViewId == ElementId.InvalidElementId || e.ownerViewId == viewId)).ToList();

    FilteredElementCollector Where(Func<Element, bool> f) { items = items.Where(f); return this; }
    public FilteredElementCollector OfClass(Type type) => Where(type.IsInstanceOfType);
    public FilteredElementCollector OfCategory(BuiltInCategory category) => Where(e => e.category == category);
    public FilteredElementCollector WhereElementIsElementType() => Where(e => e is ElementType);
    public FilteredElementCollector WhereElementIsNotElementType() => Where(e => !(e is ElementType));
    public FilteredElementCollector WherePasses(ElementFilter filter) => Where(e => filter.PassesFilter(e));

    public IList<Element> ToElements() => items.ToList();
    public ICollection<ElementId> ToElementIds() => items.Select(e => e.Id).ToList();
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
    readonly BuiltInCategory category;
    public ElementCategoryFilter(BuiltInCategory category) { this.category = category; }
    public override bool PassesFilter(Element e) => e != null && e.category == category;
}
