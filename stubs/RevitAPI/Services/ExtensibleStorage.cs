// Stand-in for Revit 2024's API (Autodesk.Revit.DB.ExtensibleStorage): only the members this project calls. See README.
// Schemas live for the session; entities are stored on elements (copies, as in Revit) and take part in undo.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public enum AccessLevel { Public = 1 }
    public enum ContainerType { Simple = 0, Array = 1, Map = 2 }

    public partial class Field
    {
        internal Field(string name, ContainerType container, Type keyType, Type valueType)
        { FieldName = name; ContainerType = container; KeyType = keyType; ValueType = valueType; }
        public string FieldName { get; }
        public ContainerType ContainerType { get; }
        public Type KeyType { get; }
        public Type ValueType { get; }
        internal Type StoredType => ContainerType == ContainerType.Array ? typeof(IList<>).MakeGenericType(ValueType)
            : ContainerType == ContainerType.Map ? typeof(IDictionary<,>).MakeGenericType(KeyType, ValueType) : ValueType;
    }

    public partial class FieldBuilder
    {
        internal FieldBuilder() { }
    }

    public partial class Schema
    {
        static readonly Dictionary<Guid, Schema> schemas = new Dictionary<Guid, Schema>();
        internal readonly List<Field> fields = new List<Field>();
        internal Schema(Guid guid) { GUID = guid; }
        public Guid GUID { get; }
        public static Schema Lookup(Guid guid) { lock (schemas) return schemas.TryGetValue(guid, out var s) ? s : null; }
        public Field GetField(string fieldName) => fields.FirstOrDefault(f => f.FieldName == fieldName);
        internal void Register()
        {
            lock (schemas)
            {
                if (schemas.ContainsKey(GUID)) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A Schema with this GUID already exists.");
                schemas[GUID] = this;
            }
        }
    }

    public partial class SchemaBuilder
    {
        readonly Schema schema;
        public SchemaBuilder(Guid guid) { schema = new Schema(guid); }
        /// <summary>Stand-in: the name and access levels are not used.</summary>
        public SchemaBuilder SetSchemaName(string schemaName) => this;
        public SchemaBuilder SetReadAccessLevel(AccessLevel readAccessLevel) => this;
        public SchemaBuilder SetWriteAccessLevel(AccessLevel writeAccessLevel) => this;
        public FieldBuilder AddSimpleField(string fieldName, Type fieldType) => Add(fieldName, ContainerType.Simple, null, fieldType);
        public FieldBuilder AddArrayField(string fieldName, Type fieldType) => Add(fieldName, ContainerType.Array, null, fieldType);
        public FieldBuilder AddMapField(string fieldName, Type keyType, Type valueType) => Add(fieldName, ContainerType.Map, keyType, valueType);
        FieldBuilder Add(string name, ContainerType c, Type key, Type value)
        {
            if (schema.GetField(name) != null) throw new Autodesk.Revit.Exceptions.ArgumentException("A field named \"" + name + "\" already exists.");
            var f = new Field(name, c, key, value);
            schema.fields.Add(f);
            // The builder returned is not tied to the new field and has no setters in this stub,
            // whereas Revit's FieldBuilder sets the field's documentation and spec.
            return new FieldBuilder();
        }
        public Schema Finish() { schema.Register(); return schema; }
    }

    public partial class Entity
    {
        internal readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Entity() { }
        public Entity(Schema schema) { Schema = schema ?? throw new Autodesk.Revit.Exceptions.ArgumentNullException("schema"); }
        public Schema Schema { get; }
        public bool IsValid() => Schema != null;

        public FieldType Get<FieldType>(string fieldName) => Get<FieldType>(FieldOf(fieldName));
        public FieldType Get<FieldType>(Field field)
        {
            if (values.TryGetValue(field.FieldName, out var v)) return (FieldType)Copy(v);
            if (typeof(FieldType) == typeof(string)) return (FieldType)(object)"";
            if (typeof(FieldType) == typeof(ElementId)) return (FieldType)(object)ElementId.InvalidElementId;
            if (typeof(FieldType) == typeof(Entity)) return (FieldType)(object)new Entity();
            if (field.ContainerType != ContainerType.Simple) return (FieldType)NewContainer(field.StoredType);
            return default(FieldType);
        }
        public void Set<FieldType>(string fieldName, FieldType value) => Set(FieldOf(fieldName), value);
        /// <summary>
        /// No unit or spec is asked for, so double and XYZ fields take plain values here; Revit
        /// needs the overload with a unit for such fields and throws without it.
        /// </summary>
        public void Set<FieldType>(Field field, FieldType value)
        {
            if (!field.StoredType.IsAssignableFrom(typeof(FieldType)))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The field \"" + field.FieldName + "\" does not hold values of type " + typeof(FieldType).Name + ".");
            values[field.FieldName] = Copy(value);
        }

        Field FieldOf(string name)
        {
            if (Schema == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The entity is not valid.");
            return Schema.GetField(name) ?? throw new Autodesk.Revit.Exceptions.ArgumentException("There is no field named \"" + name + "\" in the schema.");
        }

        internal Entity Copy()
        {
            var e = new Entity(Schema);
            foreach (var p in values) e.values[p.Key] = Copy(p.Value);
            return e;
        }

        static object NewContainer(Type t) => Activator.CreateInstance((t.GetGenericArguments().Length == 1 ? typeof(List<>) : typeof(Dictionary<,>)).MakeGenericType(t.GetGenericArguments()));
        static object Copy(object v)
        {
            if (v is Entity e) return e.IsValid() ? e.Copy() : new Entity();
            var t = v?.GetType().GetInterfaces().FirstOrDefault(i => i.IsGenericType && (i.GetGenericTypeDefinition() == typeof(IList<>) || i.GetGenericTypeDefinition() == typeof(IDictionary<,>)));
            if (t == null) return v;
            var c = NewContainer(t);
            if (c is IList l) foreach (var x in (IList)v) l.Add(Copy(x));
            else foreach (DictionaryEntry x in (IDictionary)v) ((IDictionary)c).Add(x.Key, Copy(x.Value));
            return c;
        }
    }
}

namespace Autodesk.Revit.DB
{
    using Autodesk.Revit.DB.ExtensibleStorage;

    public partial class Element
    {
        /// <summary>Entities by schema; replaced (not changed) on write, so undo snapshots keep the old one.</summary>
        internal Dictionary<Guid, Entity> entities = new Dictionary<Guid, Entity>();
        public Entity GetEntity(Schema schema) => entities.TryGetValue(schema.GUID, out var e) ? e.Copy() : new Entity();
        public void SetEntity(Entity entity)
        {
            if (!entity.IsValid()) throw new Autodesk.Revit.Exceptions.ArgumentException("The entity is not valid.");
            Changing();
            entities = new Dictionary<Guid, Entity>(entities) { [entity.Schema.GUID] = entity.Copy() };
        }
    }
}
