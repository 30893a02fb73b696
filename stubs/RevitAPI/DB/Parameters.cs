// Stand-in for Revit 2024's API (Autodesk.Revit.DB parameters: Parameter, Definition, StorageType, ParameterSet): in-memory, only the members this project calls. See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB;

public enum StorageType { None = 0, Integer = 1, Double = 2, String = 3, ElementId = 4 }

/// <summary>Stand-in storage of one parameter value held by an element.</summary>
internal sealed partial class ParamValue
{
    public Definition Def;
    public object Value;
    public bool ReadOnly;
    public ParamValue Clone() => (ParamValue)MemberwiseClone();
}

public partial class Parameter
{
    readonly Func<object> get;
    readonly Action<object> set;
    internal Parameter(Element element, Definition definition, StorageType storageType, Func<object> get, Action<object> set)
    {
        Element = element; Definition = definition; StorageType = storageType; this.get = get; this.set = set;
    }
    internal Parameter(Element element, ParamValue v)
        : this(element, v.Def, v.Def.StorageType, () => v.Value, v.ReadOnly ? null : (Action<object>)(x => v.Value = x)) { }

    public Element Element { get; }
    public Definition Definition { get; }
    public StorageType StorageType { get; }
    public bool IsReadOnly => set == null;

    public string AsString() => StorageType == StorageType.String ? (string)get() : null;
    public double AsDouble() => StorageType == StorageType.Double && get() is double d ? d : 0;
    public int AsInteger() => StorageType == StorageType.Integer && get() is int i ? i : 0;
    public ElementId AsElementId() => StorageType == StorageType.ElementId ? (get() as ElementId ?? ElementId.InvalidElementId) : ElementId.InvalidElementId;
    /// <summary>The value as shown in Revit: doubles in the document's display units, ids as element names.</summary>
    public string AsValueString()
    {
        var v = get();
        switch (StorageType)
        {
            case StorageType.Double:
                return v is double d ? UnitFormatUtils.Format(Element.Document.GetUnits(), Definition.GetDataType(), d, false) : null;
            case StorageType.Integer: return v is int i ? (Definition.GetDataType() == SpecTypeId.Boolean.YesNo ? (i != 0 ? "Yes" : "No") : i.ToString()) : null;
            case StorageType.ElementId: return v is ElementId id ? (Element.Document.GetElement(id)?.Name ?? (id == ElementId.InvalidElementId ? "<None>" : id.ToString())) : null;
            default: return v as string;
        }
    }

    public bool Set(string value) => Store(StorageType.String, value);
    public bool Set(double value) => Store(StorageType.Double, value);
    public bool Set(int value) => Store(StorageType.Integer, value);
    public bool Set(ElementId value) => Store(StorageType.ElementId, value);
    /// <summary>Stand-in (model reader): sets the value with no checks.</summary>
    internal void Put(object value) => set(value);
    bool Store(StorageType st, object value)
    {
        if (set == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is read-only.");
        if (st != StorageType) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter's storage type is not " + st + ".");
        // When the element has no document, the value is written with no transaction check at all.
        // In Revit, every change to an element's parameter must happen inside an open transaction.
        Element.Document?.Changing(Element, this);
        set(value);
        return true;
    }
}

public partial class ParameterSet : IEnumerable
{
    internal readonly List<Parameter> items = new List<Parameter>();
    /// <summary>
    /// Only enumeration is offered by this stub, whereas Revit's ParameterSet also has members such
    /// as Size, IsEmpty, Insert and Contains. Each read of Element.Parameters builds a new set from
    /// the element's current parameters.
    /// </summary>
    public IEnumerator GetEnumerator() => items.GetEnumerator();
}

public abstract partial class Definition
{
    public abstract string Name { get; }
    internal StorageType? storage;
    internal StorageType StorageType => storage ?? StorageOf(GetDataType());
    public abstract ForgeTypeId GetDataType();
    public virtual ForgeTypeId GetGroupTypeId() => group ?? GroupTypeId.General;
    internal ForgeTypeId group;

    internal static StorageType StorageOf(ForgeTypeId spec)
    {
        if (spec == null || spec == SpecTypeId.String.Text || spec == SpecTypeId.String.Url || spec == SpecTypeId.String.MultilineText) return StorageType.String;
        if (spec == SpecTypeId.Boolean.YesNo || spec == SpecTypeId.Int.Integer || spec == SpecTypeId.Int.NumberOfPoles) return StorageType.Integer;
        if (spec == SpecTypeId.Reference.Material || Category.IsBuiltInCategory(spec)) return StorageType.ElementId;
        return StorageType.Double;
    }
}

public partial class InternalDefinition : Definition
{
    readonly string name; readonly ForgeTypeId dataType;
    internal InternalDefinition(string name, ForgeTypeId dataType, BuiltInParameter bip = BuiltInParameter.INVALID)
    { this.name = name; this.dataType = dataType; BuiltInParameter = bip; }
    public override string Name => name;
    public BuiltInParameter BuiltInParameter { get; }
    public override ForgeTypeId GetDataType() => dataType;
    internal Guid? guid;
}

public partial class Element
{
    public Parameter get_Parameter(BuiltInParameter parameterId)
    {
        var p = BuiltInParam(parameterId);
        if (p != null) return p;
        return ParamValues.TryGetValue(parameterId.ToString(), out var v) ? new Parameter(this, v) : null;
    }
    public Parameter get_Parameter(Guid guid) => AllParameters().FirstOrDefault(p => (p.Definition as InternalDefinition)?.guid == guid);
    public Parameter LookupParameter(string name) => AllParameters().FirstOrDefault(p => p.Definition.Name == name);
    public ParameterSet Parameters { get { var s = new ParameterSet(); s.items.AddRange(AllParameters()); return s; } }

    /// <summary>Built-in parameters mapped to this element's properties (overridden by the element classes).</summary>
    internal virtual Parameter BuiltInParam(BuiltInParameter bip)
    {
        bool type = this is ElementType || this is Material, model = Category?.CategoryType == CategoryType.Model;
        switch (bip)
        {
            case BuiltInParameter.ALL_MODEL_MARK: return model && !type ? Prop(bip, "Mark", "") : null;
            case BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS: return model && !type ? Prop(bip, "Comments", "") : null;
            case BuiltInParameter.ELEM_TYPE_PARAM: return !type && typeId != ElementId.InvalidElementId ? P(bip, () => typeId, v => typeId = (ElementId)v) : null;
            case BuiltInParameter.PHASE_CREATED: return model && !type ? P(bip, () => CreatedPhaseId, v => props["CreatedPhaseId"] = v) : null;
            case BuiltInParameter.PHASE_DEMOLISHED: return model && !type ? P(bip, () => DemolishedPhaseId, v => props["DemolishedPhaseId"] = v) : null;
            case BuiltInParameter.ALL_MODEL_MANUFACTURER: return type ? Prop(bip, "Manufacturer", "") : null;
            case BuiltInParameter.ALL_MODEL_DESCRIPTION: return type ? Prop(bip, "Description", "") : null;
            case BuiltInParameter.ALL_MODEL_MODEL: return type ? Prop(bip, "Model", "") : null;
            case BuiltInParameter.ALL_MODEL_URL: return type ? Prop(bip, "URL", "") : null;
            case BuiltInParameter.ALL_MODEL_TYPE_COMMENTS: return type ? Prop(bip, "TypeComments", "") : null;
            default: return null;
        }
    }
    /// <summary>A built-in parameter stored in the element's simple properties.</summary>
    internal Parameter Prop<T>(BuiltInParameter bip, string key, T def) => P(bip, () => Get(key, def), v => props[key] = v);

    /// <summary>Makes a built-in parameter backed by a property; set == null means read-only.</summary>
    internal Parameter P(BuiltInParameter bip, Func<object> get, Action<object> set = null)
    {
        var def = BuiltInParameters.Definition(bip);
        return new Parameter(this, def, def.StorageType, get, set);
    }

    IEnumerable<Parameter> AllParameters()
    {
        foreach (BuiltInParameter bip in Enum.GetValues(typeof(BuiltInParameter)))
        {
            var p = bip == BuiltInParameter.INVALID ? null : BuiltInParam(bip);
            if (p != null) yield return p;
        }
        foreach (var v in ParamValues.Values.ToList()) yield return new Parameter(this, v);
        if (Document == null) yield break;
        foreach (var def in Document.ParameterBindings.DefinitionsFor(this))
            if (!ParamValues.ContainsKey(def.Name))
            {
                var v = new ParamValue { Def = def };
                ParamValues[def.Name] = v;
                yield return new Parameter(this, v);
            }
    }

    /// <summary>Stand-in: adds (or replaces) a stored parameter value (used by the model reader and creation methods).</summary>
    internal ParamValue SetParamValue(Definition def, object value, bool readOnly = false)
    {
        var key = def is InternalDefinition i && i.BuiltInParameter != BuiltInParameter.INVALID ? i.BuiltInParameter.ToString() : def.Name;
        return ParamValues[key] = new ParamValue { Def = def, Value = value, ReadOnly = readOnly };
    }
    internal ParamValue SetParamValue(BuiltInParameter bip, object value) => SetParamValue(BuiltInParameters.Definition(bip), value);
}

/// <summary>Stand-in: names and data types of the built-in parameters.</summary>
internal static partial class BuiltInParameters
{
    static readonly Dictionary<BuiltInParameter, InternalDefinition> defs = new Dictionary<BuiltInParameter, InternalDefinition>();
    internal static InternalDefinition Definition(BuiltInParameter bip)
    {
        if (!defs.TryGetValue(bip, out var d))
        {
            var info = (Info.TryGetValue(bip.ToString(), out var t) ? t : bip + "|T").Split('|');
            var kind = info[1];
            // A built-in parameter missing from Info takes its enum member name as its Name and
            // text as its data type. Revit gives each built-in parameter its own display name and
            // data type.
            var spec = kind == "L" ? SpecTypeId.Length : kind == "A" ? SpecTypeId.Area : kind == "V" ? SpecTypeId.Volume : kind == "N" ? SpecTypeId.Number :
                kind == "I" ? SpecTypeId.Int.Integer : kind == "U" ? SpecTypeId.String.Url : kind == "E" ? new ForgeTypeId() : SpecTypeId.String.Text;
            defs[bip] = d = new InternalDefinition(info[0], spec, bip) { storage = kind == "E" ? StorageType.ElementId : (StorageType?)null };
        }
        return d;
    }
    /// <summary>Display name | data kind (T text, U url, L length, A area, V volume, N number, I integer, E element id).</summary>
    static readonly Dictionary<string, string> Info = new Dictionary<string, string>
    {
        ["ALL_MODEL_DESCRIPTION"] = "Description|T", ["ALL_MODEL_FAMILY_NAME"] = "Family Name|T", ["ALL_MODEL_INSTANCE_COMMENTS"] = "Comments|T",
        ["ALL_MODEL_MANUFACTURER"] = "Manufacturer|T", ["ALL_MODEL_MARK"] = "Mark|T", ["ALL_MODEL_MODEL"] = "Model|T",
        ["ALL_MODEL_TYPE_COMMENTS"] = "Type Comments|T", ["ALL_MODEL_TYPE_NAME"] = "Type Name|T", ["ALL_MODEL_URL"] = "URL|U",
        ["CEILING_HEIGHTABOVELEVEL_PARAM"] = "Height Offset From Level|L", ["CURVE_ELEM_LENGTH"] = "Length|L", ["DATUM_TEXT"] = "Name|T",
        ["DOOR_HEIGHT"] = "Height|L", ["DOOR_WIDTH"] = "Width|L", ["ELEM_FAMILY_AND_TYPE_PARAM"] = "Family and Type|E",
        ["ELEM_FAMILY_PARAM"] = "Family|E", ["ELEM_TYPE_PARAM"] = "Type|E", ["FAMILY_HEIGHT_PARAM"] = "Height|L",
        ["FAMILY_LEVEL_PARAM"] = "Level|E", ["FAMILY_WIDTH_PARAM"] = "Width|L", ["FLOOR_ATTR_THICKNESS_PARAM"] = "Thickness|L",
        ["FLOOR_HEIGHTABOVELEVEL_PARAM"] = "Height Offset From Level|L", ["HOST_AREA_COMPUTED"] = "Area|A", ["HOST_ID_PARAM"] = "Host Id|E",
        ["HOST_PERIMETER_COMPUTED"] = "Perimeter|L", ["HOST_VOLUME_COMPUTED"] = "Volume|V", ["INSTANCE_HEAD_HEIGHT_PARAM"] = "Head Height|L",
        ["INSTANCE_SILL_HEIGHT_PARAM"] = "Sill Height|L", ["LEADER_ARROWHEAD"] = "Leader Arrowhead|E", ["LEADER_OFFSET_SHEET"] = "Leader/Border Offset|L",
        ["LEVEL_ELEV"] = "Elevation|L", ["LEVEL_PARAM"] = "Level|E", ["LINE_COLOR"] = "Color|I",
        ["LINE_PEN"] = "Line Weight|I", ["MATERIAL_ID_PARAM"] = "Material|E", ["MATERIAL_NAME"] = "Name|T",
        ["PHASE_CREATED"] = "Phase Created|E", ["PHASE_DEMOLISHED"] = "Phase Demolished|E",
        ["RASTER_SHEETHEIGHT"] = "Height|L", ["RASTER_SHEETWIDTH"] = "Width|L",
        ["ROOF_ATTR_THICKNESS_PARAM"] = "Thickness|L", ["ROOF_BASE_LEVEL_PARAM"] = "Base Level|E", ["ROOF_LEVEL_OFFSET_PARAM"] = "Base Offset From Level|L",
        ["ROOM_AREA"] = "Area|A", ["ROOM_LEVEL_ID"] = "Level|E", ["ROOM_LOWER_OFFSET"] = "Base Offset|L",
        ["ROOM_NAME"] = "Name|T", ["ROOM_NUMBER"] = "Number|T", ["ROOM_PERIMETER"] = "Perimeter|L",
        ["ROOM_UPPER_LEVEL"] = "Upper Limit|E", ["ROOM_UPPER_OFFSET"] = "Limit Offset|L", ["ROOM_VOLUME"] = "Volume|V",
        ["SCHEDULE_LEVEL_PARAM"] = "Level|E", ["SHEET_NAME"] = "Sheet Name|T", ["SHEET_NUMBER"] = "Sheet Number|T",
        ["SYMBOL_FAMILY_NAME_PARAM"] = "Family Name|T", ["SYMBOL_NAME_PARAM"] = "Type Name|T", ["TEXT_BACKGROUND"] = "Background|I",
        ["TEXT_BOX_VISIBILITY"] = "Show Border|I", ["TEXT_FONT"] = "Text Font|T", ["TEXT_SIZE"] = "Text Size|L",
        ["TEXT_STYLE_BOLD"] = "Bold|I", ["TEXT_STYLE_ITALIC"] = "Italic|I", ["TEXT_STYLE_UNDERLINE"] = "Underline|I",
        ["TEXT_TAB_SIZE"] = "Tab Size|L", ["TEXT_WIDTH_SCALE"] = "Width Factor|N", ["VIEWER_CROP_REGION"] = "Crop View|I",
        ["VIEWER_CROP_REGION_VISIBLE"] = "Crop Region Visible|I", ["VIEW_NAME"] = "View Name|T", ["VIEW_SCALE"] = "View Scale|I",
        ["VIEW_SCALE_PULLDOWN_METRIC"] = "View Scale|I", ["VIEW_TEMPLATE"] = "View Template|E", ["WALL_BASE_CONSTRAINT"] = "Base Constraint|E",
        ["WALL_BASE_OFFSET"] = "Base Offset|L", ["WALL_HEIGHT_TYPE"] = "Top Constraint|E", ["WALL_KEY_REF_PARAM"] = "Location Line|I",
        ["WALL_STRUCTURAL_SIGNIFICANT"] = "Structural|I", ["WALL_TOP_OFFSET"] = "Top Offset|L", ["WALL_USER_HEIGHT_PARAM"] = "Unconnected Height|L",
        ["WINDOW_HEIGHT"] = "Height|L", ["WINDOW_WIDTH"] = "Width|L",
    };
}

public enum BuiltInParameter
{
    INVALID = -1,
    ALL_MODEL_DESCRIPTION = -1001001, ALL_MODEL_FAMILY_NAME = -1001002, ALL_MODEL_INSTANCE_COMMENTS = -1001003, ALL_MODEL_MANUFACTURER = -1001004, ALL_MODEL_MARK = -1001203,
    ALL_MODEL_MODEL = -1001005, ALL_MODEL_TYPE_COMMENTS = -1001006, ALL_MODEL_TYPE_NAME = -1001007, ALL_MODEL_URL = -1001008, CEILING_HEIGHTABOVELEVEL_PARAM = -1001009,
    CURVE_ELEM_LENGTH = -1001010, DATUM_TEXT = -1001011, DOOR_HEIGHT = -1001012, DOOR_WIDTH = -1001013, ELEM_FAMILY_AND_TYPE_PARAM = -1001014,
    ELEM_FAMILY_PARAM = -1001015, ELEM_TYPE_PARAM = -1001016, FAMILY_HEIGHT_PARAM = -1001017, FAMILY_LEVEL_PARAM = -1001018, FAMILY_WIDTH_PARAM = -1001019,
    FLOOR_ATTR_THICKNESS_PARAM = -1001020, FLOOR_HEIGHTABOVELEVEL_PARAM = -1001021, HOST_AREA_COMPUTED = -1001022, HOST_ID_PARAM = -1001023, HOST_PERIMETER_COMPUTED = -1001024,
    HOST_VOLUME_COMPUTED = -1001025, INSTANCE_HEAD_HEIGHT_PARAM = -1001026, INSTANCE_SILL_HEIGHT_PARAM = -1001027, LEADER_ARROWHEAD = -1001028, LEADER_OFFSET_SHEET = -1001029,
    LEVEL_ELEV = -1001030, LEVEL_PARAM = -1001031, LINE_COLOR = -1001032, LINE_PEN = -1001033, MATERIAL_ID_PARAM = -1001034,
    MATERIAL_NAME = -1001035, PHASE_CREATED = -1001036, PHASE_DEMOLISHED = -1001037,
    RASTER_SHEETHEIGHT = -1001040, RASTER_SHEETWIDTH = -1001041, ROOF_ATTR_THICKNESS_PARAM = -1001042, ROOF_BASE_LEVEL_PARAM = -1001043, ROOF_LEVEL_OFFSET_PARAM = -1001044,
    ROOM_AREA = -1001045, ROOM_LEVEL_ID = -1001046, ROOM_LOWER_OFFSET = -1001047, ROOM_NAME = -1001048, ROOM_NUMBER = -1001049,
    ROOM_PERIMETER = -1001050, ROOM_UPPER_LEVEL = -1001051, ROOM_UPPER_OFFSET = -1001052, ROOM_VOLUME = -1001053, SCHEDULE_LEVEL_PARAM = -1001054,
    SHEET_NAME = -1001055, SHEET_NUMBER = -1001056, SYMBOL_FAMILY_NAME_PARAM = -1001057, SYMBOL_NAME_PARAM = -1001058, TEXT_BACKGROUND = -1001059,
    TEXT_BOX_VISIBILITY = -1001060, TEXT_FONT = -1001061, TEXT_SIZE = -1001062, TEXT_STYLE_BOLD = -1001063, TEXT_STYLE_ITALIC = -1001064,
    TEXT_STYLE_UNDERLINE = -1001065, TEXT_TAB_SIZE = -1001066, TEXT_WIDTH_SCALE = -1001067, VIEWER_CROP_REGION = -1001068, VIEWER_CROP_REGION_VISIBLE = -1001069,
    VIEW_NAME = -1001070, VIEW_SCALE = -1001071, VIEW_SCALE_PULLDOWN_METRIC = -1001072, VIEW_TEMPLATE = -1001073, WALL_BASE_CONSTRAINT = -1001074,
    WALL_BASE_OFFSET = -1001075, WALL_HEIGHT_TYPE = -1001076, WALL_KEY_REF_PARAM = -1001077, WALL_STRUCTURAL_SIGNIFICANT = -1001078, WALL_TOP_OFFSET = -1001079,
    WALL_USER_HEIGHT_PARAM = -1001080, WINDOW_HEIGHT = -1001081, WINDOW_WIDTH = -1001082,
}
