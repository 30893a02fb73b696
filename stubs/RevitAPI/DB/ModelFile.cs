// Stand-in for Revit's .rvt/.rfa files (host side, not Revit API): the stand-in's own XML format, read here (the one reader).
// See README. Lengths are in Revit's internal units (feet), angles in radians, points "x,y,z".
//
// <RevitModel kind="project|family" name="title" units="Metric|Imperial" activeView="id" category="OST_Doors (family files)">
//   <Element class="Level" id="10" name="Level 1" elevation="0"/>
//   <Element class="WallType" id="20" name="Brick 300" exteriorShell="1" interiorShell="0" variableLayer="-1">
//     <Layer function="Structure|Finish1|Finish2" width="0.05" material="30"/> ...   (exterior to interior)
//   <Element class="Wall" id="100" type="20" level="10" height="9.84" baseOffset="0" topOffset="0" topLevel="11"
//            flipped="false" structural="false" locationLine="0"><Curve start="0,0,0" end="16.4,0,0"/></Element>   (curves are lines)
//   <Element class="Floor|Ceiling|FootPrintRoof" type=".." level=".." offset="0"><Loop><Curve .../>...</Loop></Element>
//   <Element class="Family" id="200" name="Door 900" category="OST_Doors"/>
//   <Element class="FamilySymbol" id="201" name="900 x 2100" family="200"><Param name="DOOR_WIDTH" type="Double">2.95</Param></Element>
//   <Element class="FamilyInstance" type="201" level="10" host="100" point="5,0,0" rotation="0" facingFlipped="false" handFlipped="false" mirrored="false"/>
//   <Element class="Room" level="10" point="5,5,0"><Prop name="Number">101</Prop><Prop name="RoomName">Kitchen</Prop></Element>
//   <Element class="Material" id="30" name="Brick"><Prop name="AppearanceAssetId" type="ElementId">31</Prop></Element>
//   <Element class="FillPatternElement" name="Diagonal"/>
//   <Element class="ViewFamilyType" name="Floor Plan" viewFamily="FloorPlan"/>  <Element class="ViewPlan" level="10" type=".." viewType="FloorPlan"/>
//   also: ViewSheet, TextNoteType, Opening (host, min, max), PrintSetting (name), ViewSheetSet (name, views="id id"),
//   AppearanceAssetElement (name, one <Asset>: see Services/Visual.cs).
//   Any element: name, category, type, level, view (owner view) attributes; <Param name="BUILT_IN_NAME|name" type="String|Double|Integer|ElementId"
//   guid="(shared)" spec="(data type id)">value</Param>; <Prop name="Key" type="String|Double|Integer|ElementId">value</Prop>.
//   Document: <Category id="50" name="Thin Lines" parent="OST_Lines"/>,
//   <Binding name="Layer 1" guid="…" spec="…" binding="Type|Instance" group="…" categories="OST_Walls,OST_Floors"/>.
// A family file's <RevitModel kind="family"> holds its Family (made from name/category if absent) and its FamilySymbol types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;

namespace RevitStandIn;

internal static partial class ModelFile
{
    /// <summary>Element readers by class name.</summary>
    static readonly Dictionary<string, Func<Document, XElement, Element>> Readers = new Dictionary<string, Func<Document, XElement, Element>>
    {
        ["Level"] = (d, x) => new Level(d) { elevation = D(x, "elevation") },
        ["ViewFamilyType"] = (d, x) => new ViewFamilyType(d) { ViewFamily = E<ViewFamily>(x, "viewFamily") },
        ["ViewPlan"] = (d, x) => new ViewPlan(d, E(x, "viewType", ViewType.FloorPlan)),
        ["ViewSheet"] = (d, x) => new ViewSheet(d),
        ["WallType"] = (d, x) => Layers(new WallType(d) { Kind = E(x, "kind", WallKind.Basic) }, x),
        ["FloorType"] = (d, x) => Layers(new FloorType(d), x),
        ["RoofType"] = (d, x) => Layers(new RoofType(d), x),
        ["CeilingType"] = (d, x) => Layers(new CeilingType(d), x),
        ["Wall"] = (d, x) => new Wall(d)
        {
            locCurve = Curve(x.Element("Curve")), height = D(x, "height", 10), baseOffset = D(x, "baseOffset"), topOffset = D(x, "topOffset"),
            topLevelId = Id(x, "topLevel"), flipped = B(x, "flipped"), structural = B(x, "structural"), locationLine = (int)D(x, "locationLine"),
        },
        ["Floor"] = (d, x) => new Floor(d) { profile = Loops(x), heightOffset = D(x, "offset") },
        ["Ceiling"] = (d, x) => new Ceiling(d) { profile = Loops(x), heightOffset = D(x, "offset", 8) },
        ["FootPrintRoof"] = (d, x) => new FootPrintRoof(d) { profile = Loops(x), baseOffset = D(x, "offset") },
        ["Family"] = (d, x) => new Family(d),
        ["FamilySymbol"] = (d, x) => new FamilySymbol(d) { familyId = Id(x, "family") },
        ["FamilyInstance"] = (d, x) => new FamilyInstance(d)
        {
            hostId = Id(x, "host"), locPoint = P(x, "point"), locRotation = D(x, "rotation"),
            facingFlipped = B(x, "facingFlipped"), handFlipped = B(x, "handFlipped"), mirrored = B(x, "mirrored"),
        },
        ["Room"] = (d, x) => new Room(d) { locPoint = P(x, "point") },
        ["Material"] = (d, x) => new Material(d),
        ["FillPatternElement"] = (d, x) => new FillPatternElement(d),
        ["TextNoteType"] = (d, x) => { var t = new TextNoteType(d); t.SeedParameters(); return t; },
        ["Opening"] = (d, x) => { var o = new Opening(d) { hostId = Id(x, "host") }; o.props["Rect"] = true; o.props["Min"] = P(x, "min"); o.props["Max"] = P(x, "max"); return o; },
        ["AppearanceAssetElement"] = AppearanceAssetElement.Read,
        ["PrintSetting"] = (d, x) => new PrintSetting(d, (string)x.Attribute("name")),
        ["ViewSheetSet"] = (d, x) => new ViewSheetSet(d, (string)x.Attribute("name"), ((string)x.Attribute("views") ?? "").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(v => new ElementId(long.Parse(v)))),
    };

    /// <summary>Reads a .rvt/.rfa file of the stand-in's format into a new document.</summary>
    internal static Document Read(Application app, string path)
    {
        var root = XElement.Load(path);
        var family = (string)root.Attribute("kind") == "family";
        var doc = new Document(app, family, (string)root.Attribute("name") ?? System.IO.Path.GetFileName(path), false);
        doc.loading = true;
        try { ReadInto(doc, root); }
        finally { doc.loading = false; }
        if (family && !doc.AllElements.OfType<Family>().Any())
        {
            doc.loading = true;
            var f = doc.AddElement(new Family(doc) { name = System.IO.Path.GetFileNameWithoutExtension(path), category = E(root, "category", BuiltInCategory.OST_GenericModel) });
            foreach (var s in doc.AllElements.OfType<FamilySymbol>().Where(s => s.familyId == ElementId.InvalidElementId)) { s.familyId = f.Id; s.category = f.category; }
            doc.loading = false;
        }
        return doc;
    }

    /// <summary>Adds the elements and settings of a model file's root to a document (the document must be loading).</summary>
    internal static void ReadInto(Document doc, XElement root)
    {
        if (root.Attribute("units") != null) doc.units = new Units(E(root, "units", UnitSystem.Metric));
        foreach (var c in root.Elements("Category"))
        {
            var parent = Category.Get(doc, E(c, "parent", BuiltInCategory.OST_Lines));
            doc.NewCategory(parent, (string)c.Attribute("name"), Id(c, "id").Value);
        }
        foreach (var x in root.Elements("Element"))
        {
            var cls = (string)x.Attribute("class");
            if (!Readers.TryGetValue(cls, out var make)) throw new Autodesk.Revit.Exceptions.InvalidOperationException("Unknown element class in model file: " + cls);
            var e = make(doc, x);
            if (x.Attribute("name") != null) e.name = (string)x.Attribute("name");
            if (x.Attribute("category") != null) e.category = E<BuiltInCategory>(x, "category");
            if (x.Attribute("type") != null) e.typeId = Id(x, "type");
            if (x.Attribute("level") != null) e.levelId = Id(x, "level");
            if (x.Attribute("view") != null) e.ownerViewId = Id(x, "view");
            foreach (var p in x.Elements("Prop")) e.props[(string)p.Attribute("name")] = Value((string)p.Attribute("type") ?? "String", p.Value);
            doc.AddElement(e, (long)D(x, "id"));
            foreach (var p in x.Elements("Param")) SetParam(e, p);
        }
        foreach (var s in doc.AllElements.OfType<FamilySymbol>()) if (doc.GetElement(s.familyId) is Family f) s.category = f.category;
        foreach (var i in doc.AllElements.OfType<FamilyInstance>()) if (i.category == BuiltInCategory.INVALID && i.Symbol != null) i.category = i.Symbol.category;
        foreach (var v in doc.AllElements.OfType<View>().Where(v => !v.props.ContainsKey("SketchPlane")).ToList())
        {
            var z = (doc.GetElement(v.levelId) as Level)?.elevation ?? 0;
            var sp = doc.AddElement(new SketchPlane(doc) { plane = Plane.CreateByNormalAndOrigin(XYZ.BasisZ, new XYZ(0, 0, z)), ownerViewId = v.Id });
            v.props["SketchPlane"] = sp.Id;
        }
        foreach (var b in root.Elements("Binding"))
        {
            var def = new InternalDefinition((string)b.Attribute("name"), new ForgeTypeId((string)b.Attribute("spec") ?? SpecTypeId.String.Text.TypeId))
            { guid = b.Attribute("guid") == null ? (Guid?)null : new Guid((string)b.Attribute("guid")), group = b.Attribute("group") == null ? null : new ForgeTypeId((string)b.Attribute("group")) };
            var cats = new CategorySet();
            foreach (var c in ((string)b.Attribute("categories") ?? "").Split(',').Where(s => s.Length > 0)) cats.Insert(Category.Get(doc, (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), c)));
            doc.ParameterBindings.Insert(def, (string)b.Attribute("binding") == "Instance" ? (Binding)new InstanceBinding(cats) : new TypeBinding(cats));
        }
        if (root.Attribute("activeView") != null) doc.ActiveView = doc.GetElement(Id(root, "activeView")) as View;
        if (doc.ActiveView == null) doc.ActiveView = doc.AllElements.OfType<ViewPlan>().OrderBy(v => v.Id.Value).FirstOrDefault();
    }

    static void SetParam(Element e, XElement p)
    {
        var name = (string)p.Attribute("name");
        var text = p.Value;
        if (Enum.TryParse(name, out BuiltInParameter bip) && bip != BuiltInParameter.INVALID)
        {
            var param = e.get_Parameter(bip);
            var st = param?.StorageType ?? BuiltInParameters.Definition(bip).StorageType;
            var v = Value(p.Attribute("type") != null ? (string)p.Attribute("type") : st.ToString(), text);
            if (param != null && !param.IsReadOnly) param.Put(v); else if (param == null) e.SetParamValue(bip, v);
            return;
        }
        var spec = new ForgeTypeId((string)p.Attribute("spec") ?? SpecTypeId.String.Text.TypeId);
        var def = new InternalDefinition(name, spec) { guid = p.Attribute("guid") == null ? (Guid?)null : new Guid((string)p.Attribute("guid")) };
        e.SetParamValue(def, Value((string)p.Attribute("type") ?? def.StorageType.ToString(), text));
    }

    static object Value(string type, string s)
    {
        switch (type)
        {
            case "Double": return double.Parse(s, CultureInfo.InvariantCulture);
            case "Integer": return int.Parse(s, CultureInfo.InvariantCulture);
            case "ElementId": return new ElementId(long.Parse(s, CultureInfo.InvariantCulture));
            default: return s;
        }
    }
    static T Layers<T>(T t, XElement x) where T : HostObjAttributes
    {
        var layers = x.Elements("Layer").Select(l => new CompoundStructureLayer(D(l, "width"), E(l, "function", MaterialFunctionAssignment.Structure), Id(l, "material"))).ToList();
        if (layers.Count == 0) return t;
        var cs = CompoundStructure.CreateSimpleCompoundStructure(layers);
        cs.SetNumberOfShellLayers(ShellLayerType.Exterior, (int)D(x, "exteriorShell"));
        cs.SetNumberOfShellLayers(ShellLayerType.Interior, (int)D(x, "interiorShell"));
        cs.VariableLayerIndex = (int)D(x, "variableLayer", -1);
        t.structure = cs;
        return t;
    }
    static List<CurveLoop> Loops(XElement x) => x.Elements("Loop").Select(l => CurveLoop.Create(l.Elements("Curve").Select(Curve).ToList())).ToList();
    static Curve Curve(XElement c) => c == null ? null : Line.CreateBound(P(c, "start"), P(c, "end"));

    static double D(XElement x, string a, double def = 0) => x.Attribute(a) == null ? def : double.Parse((string)x.Attribute(a), CultureInfo.InvariantCulture);
    static bool B(XElement x, string a) => (bool?)x.Attribute(a) ?? false;
    static ElementId Id(XElement x, string a) => x.Attribute(a) == null ? ElementId.InvalidElementId : new ElementId(long.Parse((string)x.Attribute(a)));
    static T E<T>(XElement x, string a, T def = default(T)) where T : struct => x.Attribute(a) == null ? def : (T)Enum.Parse(typeof(T), (string)x.Attribute(a));
    static XYZ P(XElement x, string a) => x.Attribute(a) == null ? null : Xyz((string)x.Attribute(a));
    static XYZ Xyz(string s) { var v = s.Split(',').Select(t => double.Parse(t, CultureInfo.InvariantCulture)).ToArray(); return new XYZ(v[0], v[1], v.Length > 2 ? v[2] : 0); }

    /// <summary>The default template of a new project: two levels and their plans, view types, basic layered types, a text type, line styles.</summary>
    internal const string Template = @"<RevitModel kind='project' units='Metric' activeView='40'>
  <Category id='60' name='Thin Lines' parent='OST_Lines'/><Category id='61' name='Medium Lines' parent='OST_Lines'/><Category id='62' name='Wide Lines' parent='OST_Lines'/>
  <Element class='Level' id='10' name='Level 1' elevation='0'/>
  <Element class='Level' id='11' name='Level 2' elevation='9.84251968503937'/>
  <Element class='ViewFamilyType' id='20' name='Floor Plan' viewFamily='FloorPlan'/>
  <Element class='ViewFamilyType' id='21' name='Ceiling Plan' viewFamily='CeilingPlan'/>
  <Element class='ViewFamilyType' id='22' name='Drafting View' viewFamily='Drafting'/>
  <Element class='ViewFamilyType' id='23' name='Sheet' viewFamily='Sheet'/>
  <Element class='ViewFamilyType' id='24' name='3D View' viewFamily='ThreeDimensional'/>
  <Element class='ViewPlan' id='40' name='Level 1' level='10' type='20' viewType='FloorPlan'/>
  <Element class='ViewPlan' id='41' name='Level 2' level='11' type='20' viewType='FloorPlan'/>
  <Element class='Material' id='30' name='Default'/>
  <Element class='WallType' id='50' name='Generic - 200mm'><Layer function='Structure' width='0.656167979002625' material='30'/></Element>
  <Element class='FloorType' id='51' name='Generic 300mm'><Layer function='Structure' width='0.984251968503937' material='30'/></Element>
  <Element class='RoofType' id='52' name='Generic - 400mm'><Layer function='Structure' width='1.31233595800525' material='30'/></Element>
  <Element class='CeilingType' id='53' name='Generic'><Layer function='Structure' width='0.164041994750656' material='30'/></Element>
  <Element class='TextNoteType' id='54' name='2.5mm Arial'/>
</RevitModel>";
}
