// Stand-in for Revit 2024's API (Autodesk.Revit.DB materials: Material, Color, FillPatternElement, FillPattern): in-memory, only the members this project calls. See README.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class Color
{
    public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
    public byte Red { get; }
    public byte Green { get; }
    public byte Blue { get; }
    public bool IsValid => true;
    public override bool Equals(object obj) => obj is Color c && c.Red == Red && c.Green == Green && c.Blue == Blue;
    public override int GetHashCode() => (Red << 16) | (Green << 8) | Blue;
    public override string ToString() => Red + "," + Green + "," + Blue;
}

public partial class Material : Element
{
    internal Material(Document document) : base(document) { category = BuiltInCategory.OST_Materials; }
    public static ElementId Create(Document document, string name)
    {
        if (!IsNameUnique(document, name)) throw new Autodesk.Revit.Exceptions.ArgumentException("The name \"" + name + "\" is already in use.");
        return document.AddElement(new Material(document) { name = name }).Id;
    }
    public static bool IsNameUnique(Document document, string name) => !document.AllElements.OfType<Material>().Any(m => m.name == name);
    public Material Duplicate(string name)
    {
        if (!IsNameUnique(Document, name)) throw new Autodesk.Revit.Exceptions.ArgumentException("The name \"" + name + "\" is already in use.");
        var c = (Material)ShallowCopy();
        c.Id = ElementId.InvalidElementId; c.UniqueId = Guid.NewGuid().ToString(); c.name = name;
        return (Material)Document.AddElement(c);
    }
    public Color Color { get => Get("Color", new Color(127, 127, 127)); set => Set("Color", value); }
    public int Transparency { get => Get("Transparency", 0); set => Set("Transparency", value); }
    public ElementId AppearanceAssetId { get => Get("AppearanceAssetId", ElementId.InvalidElementId); set => Set("AppearanceAssetId", value); }
    public ElementId SurfaceForegroundPatternId { get => Get("SurfaceForegroundPatternId", ElementId.InvalidElementId); set => Set("SurfaceForegroundPatternId", value); }
    public ElementId CutForegroundPatternId { get => Get("CutForegroundPatternId", ElementId.InvalidElementId); set => Set("CutForegroundPatternId", value); }
    internal override Parameter BuiltInParam(BuiltInParameter bip) =>
        bip == BuiltInParameter.MATERIAL_NAME ? P(bip, () => name, v => name = (string)v) : base.BuiltInParam(bip);
}

public enum FillPatternTarget { Drafting = 0, Model = 1 }
public enum FillPatternHostOrientation { ToView = 0, ToHost = 1, AsText = 2 }

public partial class FillPattern
{
    public FillPattern() { }
    public FillPattern(string name, FillPatternTarget target, FillPatternHostOrientation hostOrientation) { Name = name; Target = target; HostOrientation = hostOrientation; }
    public string Name { get; set; }
    public FillPatternTarget Target { get; set; }
    public FillPatternHostOrientation HostOrientation { get; set; }
}

public partial class FillPatternElement : Element
{
    internal FillPattern pattern;
    internal FillPatternElement(Document document) : base(document) { }
    public static FillPatternElement Create(Document document, FillPattern fillPattern)
    {
        if (GetFillPatternElementByName(document, fillPattern.Target, fillPattern.Name) != null) throw new Autodesk.Revit.Exceptions.ArgumentException("The name \"" + fillPattern.Name + "\" is already in use.");
        return (FillPatternElement)document.AddElement(new FillPatternElement(document) { name = fillPattern.Name, pattern = Clone(fillPattern) });
    }
    public static FillPatternElement GetFillPatternElementByName(Document doc, FillPatternTarget target, string name) =>
        doc.AllElements.OfType<FillPatternElement>().FirstOrDefault(f => f.pattern.Target == target && f.name == name);
    public FillPattern GetFillPattern() => Clone(pattern);
    static FillPattern Clone(FillPattern p) => new FillPattern(p.Name, p.Target, p.HostOrientation);
}
