// Stand-in for Revit 2024's API (Autodesk.Revit.DB materials: Material, Color, FillPatternElement): in-memory, only the members this project calls. See README.
using System.Linq;

namespace Autodesk.Revit.DB;

public partial class Color
{
    public Color(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
    /// <summary>
    /// These three properties are get-only in this stub; in Revit, Red, Green and Blue can also be
    /// set on an existing Color.
    /// </summary>
    public byte Red { get; }
    public byte Green { get; }
    public byte Blue { get; }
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
    public Color Color { get => Get("Color", new Color(127, 127, 127)); set => Set("Color", value); }
    public ElementId AppearanceAssetId { get => Get("AppearanceAssetId", ElementId.InvalidElementId); set => Set("AppearanceAssetId", value); }
    public ElementId SurfaceForegroundPatternId { get => Get("SurfaceForegroundPatternId", ElementId.InvalidElementId); set => Set("SurfaceForegroundPatternId", value); }
    public ElementId CutForegroundPatternId { get => Get("CutForegroundPatternId", ElementId.InvalidElementId); set => Set("CutForegroundPatternId", value); }
    internal override Parameter BuiltInParam(BuiltInParameter bip) =>
        bip == BuiltInParameter.MATERIAL_NAME ? P(bip, () => name, v => name = (string)v) : base.BuiltInParam(bip);
}

public partial class FillPatternElement : Element
{
    internal FillPatternElement(Document document) : base(document) { }
}
