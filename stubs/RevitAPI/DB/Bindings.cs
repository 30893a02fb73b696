// Stand-in for Revit 2024's API (Autodesk.Revit.DB shared parameters and bindings: DefinitionFile, ExternalDefinition, BindingMap, CategorySet): in-memory, only the members this project calls. See README.
// A DefinitionFile reads and writes Revit's own shared parameter text format (tab separated *META/*GROUP/*PARAM lines).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class DefinitionFile : IDisposable
{
    DefinitionFile() { }
    /// <summary>Stand-in: reads the shared parameter file (Application.OpenSharedParameterFile calls this); null if it can't be read.</summary>
    internal static DefinitionFile Open(string path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
        var f = new DefinitionFile { Filename = path };
        f.Groups = new DefinitionGroups(f);
        var groups = new Dictionary<string, DefinitionGroup>();
        foreach (var line in File.ReadAllLines(path))
        {
            var c = line.Split('\t');
            if (c[0] == "GROUP" && c.Length >= 3) groups[c[1]] = f.Groups.Add(c[2]);
            else if (c[0] == "PARAM" && c.Length >= 6 && groups.TryGetValue(c[5], out var g))
                g.Definitions.list.Add(new ExternalDefinition(g, new Guid(c[1]), c[2], SpecOf(c[3]))
                { Visible = c.Length <= 6 || c[6] != "0", Description = c.Length > 7 ? c[7] : "", UserModifiable = c.Length <= 8 || c[8] != "0", HideWhenNoValue = c.Length > 9 && c[9] == "1" });
            else if (c[0] != "META" && !c[0].StartsWith("*") && !c[0].StartsWith("#") && line.Trim().Length > 0) return null;
        }
        return f;
    }
    static readonly Dictionary<string, ForgeTypeId> Types = new Dictionary<string, ForgeTypeId>
    {
        ["TEXT"] = SpecTypeId.String.Text, ["INTEGER"] = SpecTypeId.Int.Integer, ["NUMBER"] = SpecTypeId.Number, ["LENGTH"] = SpecTypeId.Length,
        ["AREA"] = SpecTypeId.Area, ["VOLUME"] = SpecTypeId.Volume, ["ANGLE"] = SpecTypeId.Angle, ["URL"] = SpecTypeId.String.Url,
        ["MATERIAL"] = SpecTypeId.Reference.Material, ["YESNO"] = SpecTypeId.Boolean.YesNo, ["MULTILINETEXT"] = SpecTypeId.String.MultilineText,
    };
    static ForgeTypeId SpecOf(string t) => Types.TryGetValue(t, out var s) ? s : new ForgeTypeId(t);
    static string TypeOf(ForgeTypeId s) => Types.FirstOrDefault(p => p.Value == s).Key ?? s.TypeId;

    internal void Save()
    {
        var lines = new List<string> { "# This is a Revit shared parameter file.", "# Do not edit manually.", "*META\tVERSION\tMINVERSION", "META\t2\t1", "*GROUP\tID\tNAME" };
        var gs = Groups.ToList();
        for (int i = 0; i < gs.Count; i++) lines.Add("GROUP\t" + (i + 1) + "\t" + gs[i].Name);
        lines.Add("*PARAM\tGUID\tNAME\tDATATYPE\tDATACATEGORY\tGROUP\tVISIBLE\tDESCRIPTION\tUSERMODIFIABLE\tHIDEWHENNOVALUE");
        for (int i = 0; i < gs.Count; i++)
            foreach (ExternalDefinition d in gs[i].Definitions)
                lines.Add(string.Join("\t", "PARAM", d.GUID.ToString(), d.Name, TypeOf(d.GetDataType()), "", (i + 1).ToString(), d.Visible ? "1" : "0", d.Description, d.UserModifiable ? "1" : "0", d.HideWhenNoValue ? "1" : "0"));
        File.WriteAllLines(Filename, lines);
    }

    public string Filename { get; private set; }
    public DefinitionGroups Groups { get; private set; }
    public void Dispose() { }
}

public partial class DefinitionGroups : IEnumerable<DefinitionGroup>
{
    readonly DefinitionFile file;
    readonly List<DefinitionGroup> list = new List<DefinitionGroup>();
    internal DefinitionGroups(DefinitionFile file) { this.file = file; }
    internal DefinitionGroup Add(string name) { var g = new DefinitionGroup(file, name); list.Add(g); return g; }
    public DefinitionGroup get_Item(string name) => list.FirstOrDefault(g => g.Name == name);
    public DefinitionGroup Create(string name)
    {
        if (get_Item(name) != null) throw new Autodesk.Revit.Exceptions.ArgumentException("A group named \"" + name + "\" already exists.");
        var g = Add(name); file.Save(); return g;
    }
    public IEnumerator<DefinitionGroup> GetEnumerator() => list.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public partial class DefinitionGroup
{
    internal readonly DefinitionFile file;
    internal DefinitionGroup(DefinitionFile file, string name) { this.file = file; Name = name; Definitions = new Definitions(this); }
    public string Name { get; }
    public Definitions Definitions { get; }
}

public partial class Definitions : IEnumerable<Definition>
{
    readonly DefinitionGroup group;
    internal readonly List<Definition> list = new List<Definition>();
    internal Definitions(DefinitionGroup group) { this.group = group; }
    public Definition Create(ExternalDefinitionCreationOptions option)
    {
        if (list.Any(d => d.Name == option.Name)) throw new Autodesk.Revit.Exceptions.ArgumentException("A definition named \"" + option.Name + "\" already exists in the group.");
        var d = new ExternalDefinition(group, option.GUID == Guid.Empty ? Guid.NewGuid() : option.GUID, option.Name, option.Type)
        { Description = option.Description ?? "", Visible = option.Visible, UserModifiable = option.UserModifiable, HideWhenNoValue = option.HideWhenNoValue };
        list.Add(d);
        group.file.Save();
        return d;
    }
    public IEnumerator<Definition> GetEnumerator() => list.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public partial class ExternalDefinitionCreationOptions
{
    public ExternalDefinitionCreationOptions(string name, ForgeTypeId dataType) { Name = name; Type = dataType; }
    public string Name { get; set; }
    public ForgeTypeId Type { get; set; }
    public Guid GUID { get; set; }
    public string Description { get; set; } = "";
    public bool Visible { get; } = true;
    public bool UserModifiable { get; } = true;
    public bool HideWhenNoValue { get; set; }
}

public partial class ExternalDefinition : Definition
{
    readonly string name; readonly ForgeTypeId dataType;
    internal ExternalDefinition(DefinitionGroup group, Guid guid, string name, ForgeTypeId dataType) { GUID = guid; this.name = name; this.dataType = dataType; }
    public override string Name => name;
    public Guid GUID { get; }
    public string Description { get; internal set; }
    public bool Visible { get; internal set; }
    public bool UserModifiable { get; internal set; }
    internal bool HideWhenNoValue;
    public override ForgeTypeId GetDataType() => dataType;
}

public partial class CategorySet : IEnumerable
{
    internal readonly List<Category> list = new List<Category>();
    public CategorySet() { }
    public bool Insert(Category item) { if (item == null || Contains(item)) return false; list.Add(item); return true; }
    public bool Contains(Category item) => list.Any(c => c.Equals(item));
    public IEnumerator GetEnumerator() => list.GetEnumerator();
}

public abstract partial class Binding { }
public abstract partial class ElementBinding : Binding
{
    public CategorySet Categories { get; set; } = new CategorySet();
}
public partial class InstanceBinding : ElementBinding
{
    public InstanceBinding(CategorySet categories) { Categories = categories; }
}
public partial class TypeBinding : ElementBinding
{
    public TypeBinding(CategorySet categories) { Categories = categories; }
}

/// <summary>Project parameters: definitions bound to categories; bound elements get the parameter (held in their values).</summary>
public partial class BindingMap : IEnumerable
{
    readonly Document doc;
    internal readonly List<KeyValuePair<InternalDefinition, ElementBinding>> items = new List<KeyValuePair<InternalDefinition, ElementBinding>>();
    internal BindingMap(Document doc) { this.doc = doc; }
    public bool Contains(Definition key) => Find(key) >= 0;
    int Find(Definition key) => items.FindIndex(p => p.Key == key || p.Key.Name == key.Name);
    public bool Insert(Definition key, Binding item) => Insert(key, item, key.GetGroupTypeId());
    public bool Insert(Definition key, Binding item, ForgeTypeId groupTypeId)
    {
        if (Contains(key)) return false;
        Put(key, item, groupTypeId);
        return true;
    }
    public bool ReInsert(Definition key, Binding item, ForgeTypeId groupTypeId) { Put(key, item, groupTypeId); return true; }
    void Put(Definition key, Binding item, ForgeTypeId group)
    {
        doc.CheckModifiable();
        var old = items.ToList();
        doc.Record(() => { items.Clear(); items.AddRange(old); });
        var i = Find(key);
        var def = i >= 0 ? items[i].Key : key as InternalDefinition ?? new InternalDefinition(key.Name, key.GetDataType()) { guid = (key as ExternalDefinition)?.GUID };
        def.group = group;
        var pair = new KeyValuePair<InternalDefinition, ElementBinding>(def, (ElementBinding)item);
        if (i >= 0) items[i] = pair; else items.Add(pair);
    }
    public IEnumerator GetEnumerator() => items.Select(p => p.Value).GetEnumerator();

    internal IEnumerable<InternalDefinition> DefinitionsFor(Element e) =>
        items.Where(p => (e is ElementType ? p.Value is TypeBinding : p.Value is InstanceBinding) && p.Value.Categories.list.Any(c => c.BuiltInCategory == e.category && c.BuiltInCategory != BuiltInCategory.INVALID))
             .Select(p => p.Key);
}
