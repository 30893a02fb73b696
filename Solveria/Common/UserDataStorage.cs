using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace Solveria.Common
{
    /// <summary>
    /// An element's user-data XML text, kept in extensible storage (a schema with one string field).
    /// </summary>
    public class UserDataStorage
    {
        private static readonly Guid SchemaGuid = new Guid("d2f5c1bf-cdf6-40d6-9def-f4c997696ea8");
        private const string DataField = "Data";
        private readonly Document doc;

        public UserDataStorage(Document doc)
        {
            this.doc = doc;
        }

        /// <summary>The stored text, or "" when the element has none.</summary>
        public string ReadData(Element element) => ReadEntity(element, SchemaGuid)?.Get<string>(DataField) ?? "";

        /// <summary>Stores the text on the element, in its own transaction unless one is open.</summary>
        public void WriteData(Element element, string data)
        {
            var entity = new Entity(GetSchema(SchemaGuid, "SolveriaUserData", b => b.AddSimpleField(DataField, typeof(string))));
            entity.Set(DataField, data ?? "");
            Modify(doc, "SolveRia - user data", () => element.SetEntity(entity));
        }

        /// <summary>The element's entity of the schema, or null when it has none.</summary>
        public static Entity ReadEntity(Element element, Guid schemaGuid)
        {
            Schema schema = Schema.Lookup(schemaGuid);
            Entity entity = schema == null ? null : element.GetEntity(schema);
            return entity != null && entity.IsValid() ? entity : null;
        }

        public static Schema GetSchema(Guid guid, string name, Action<SchemaBuilder> addFields)
        {
            Schema schema = Schema.Lookup(guid);
            if (schema != null) return schema;
            var builder = new SchemaBuilder(guid);
            builder.SetSchemaName(name);
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);
            addFields(builder);
            return builder.Finish();
        }

        /// <summary>Runs a model change inside the open transaction, or in a new one when none is open.</summary>
        public static void Modify(Document doc, string name, Action change)
        {
            if (doc.IsModifiable)
            {
                change();
                return;
            }
            using (var t = new Transaction(doc, name))
            {
                t.Start();
                change();
                t.Commit();
            }
        }
    }
}
