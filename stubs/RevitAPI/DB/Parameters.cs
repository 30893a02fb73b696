// Stand-in for Revit 2024's API (Autodesk.Revit.DB parameters: Parameter, Definition, StorageType, ParameterSet): in-memory, only the members this project calls. See README.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum StorageType { None = 0, Integer = 1, Double = 2, String = 3, ElementId = 4 }

    /// <summary>Stand-in storage of one parameter value held by an element.</summary>
    internal sealed class ParamValue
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
        public bool UserModifiable => set != null;
        public bool HasValue => get() != null;
        public bool IsShared => (Definition as InternalDefinition)?.guid != null;
        public Guid GUID => (Definition as InternalDefinition)?.guid ?? throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is not a shared parameter.");
        public ElementId Id => Definition is InternalDefinition i && i.BuiltInParameter != BuiltInParameter.INVALID ? new ElementId(i.BuiltInParameter) : Definition.ElementId;
        public ForgeTypeId GetUnitTypeId() => Element.Document.GetUnits().GetFormatOptions(Definition.GetDataType()).GetUnitTypeId();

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
        public bool SetValueString(string valueString)
        {
            if (StorageType != StorageType.Double && StorageType != StorageType.Integer) return false;
            if (!UnitFormatUtils.TryParse(Element.Document.GetUnits(), Definition.GetDataType(), valueString, out double d)) return false;
            return StorageType == StorageType.Double ? Set(d) : Set((int)Math.Round(d));
        }
        bool Store(StorageType st, object value)
        {
            if (set == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is read-only.");
            if (st != StorageType) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter's storage type is not " + st + ".");
            Element.Changing();
            set(value);
            Element.Document?.ParameterChanged(Element, this);
            return true;
        }
    }

    public partial class ParameterSet : IEnumerable
    {
        internal readonly List<Parameter> items = new List<Parameter>();
        public int Size => items.Count;
        public bool IsEmpty => items.Count == 0;
        public bool Insert(Parameter item) { items.Add(item); return true; }
        public bool Contains(Parameter item) => items.Contains(item);
        public IEnumerator GetEnumerator() => items.GetEnumerator();
        public ParameterSetIterator ForwardIterator() => new ParameterSetIterator(items);
    }
    public partial class ParameterSetIterator : IEnumerator
    {
        readonly IEnumerator inner;
        internal ParameterSetIterator(List<Parameter> items) { inner = items.GetEnumerator(); }
        public object Current => inner.Current;
        public bool MoveNext() => inner.MoveNext();
        public void Reset() => inner.Reset();
    }

    public abstract partial class Definition
    {
        public abstract string Name { get; }
        internal StorageType StorageType => StorageOf(GetDataType());
        internal virtual ElementId ElementId => ElementId.InvalidElementId;
        public abstract ForgeTypeId GetDataType();
        public virtual ForgeTypeId GetGroupTypeId() => group ?? GroupTypeId.General;
        internal ForgeTypeId group;

        internal static StorageType StorageOf(ForgeTypeId spec)
        {
            if (spec == null || spec == SpecTypeId.String.Text || spec == SpecTypeId.String.Url || spec == SpecTypeId.String.MultilineText) return StorageType.String;
            if (spec == SpecTypeId.Boolean.YesNo || spec == SpecTypeId.Int.Integer) return StorageType.Integer;
            if (spec == SpecTypeId.Reference.Material || Category.IsBuiltInCategory(spec)) return StorageType.ElementId;
            return StorageType.Double;
        }
    }

    public partial class InternalDefinition : Definition
    {
        readonly string name; readonly ForgeTypeId dataType;
        internal InternalDefinition(string name, ForgeTypeId dataType, BuiltInParameter bip = BuiltInParameter.INVALID, ElementId id = null)
        { this.name = name; this.dataType = dataType; BuiltInParameter = bip; elementId = id ?? ElementId.InvalidElementId; }
        readonly ElementId elementId;
        internal override ElementId ElementId => elementId;
        public override string Name => name;
        public BuiltInParameter BuiltInParameter { get; }
        public override ForgeTypeId GetDataType() => dataType;
        public bool VariesAcrossGroups => false;
        internal Guid? guid;
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            var p = BuiltInParam(parameterId);
            if (p != null) return p;
            return ParamValues.TryGetValue(parameterId.ToString(), out var v) ? new Parameter(this, v) : null;
        }
        public Parameter get_Parameter(Guid guid) => AllParameters().FirstOrDefault(p => (p.Definition as InternalDefinition)?.guid == guid);
        public Parameter get_Parameter(Definition definition) => AllParameters().FirstOrDefault(p => p.Definition == definition || p.Definition.Name == definition.Name);
        public Parameter LookupParameter(string name) => AllParameters().FirstOrDefault(p => p.Definition.Name == name);
        public IList<Parameter> GetParameters(string name) => AllParameters().Where(p => p.Definition.Name == name).ToList();
        public IList<Parameter> GetOrderedParameters() => AllParameters().ToList();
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
    internal static class BuiltInParameters
    {
        static readonly Dictionary<BuiltInParameter, InternalDefinition> defs = new Dictionary<BuiltInParameter, InternalDefinition>();
        internal static InternalDefinition Definition(BuiltInParameter bip)
        {
            if (!defs.TryGetValue(bip, out var d))
            {
                var info = Info.TryGetValue(bip, out var t) ? t : Tuple.Create(bip.ToString(), SpecTypeId.String.Text);
                defs[bip] = d = new InternalDefinition(info.Item1, info.Item2, bip);
            }
            return d;
        }
        static Tuple<string, ForgeTypeId> T(string n, ForgeTypeId s) => Tuple.Create(n, s);
        static readonly Dictionary<BuiltInParameter, Tuple<string, ForgeTypeId>> Info = new Dictionary<BuiltInParameter, Tuple<string, ForgeTypeId>>
        {
            [BuiltInParameter.ALL_MODEL_MARK] = T("Mark", SpecTypeId.String.Text),
        };
    }

    public enum BuiltInParameter
    {
        INVALID = -1,
        ALL_MODEL_MARK = -1001203,
    }
}
