/*
 * Connects native attribute callbacks to per-type handlers, which a subclass supplies by
 * overriding the Get…Handler methods. Register wraps each public virtual entry point in a delegate
 * that converts the integer codes to enums and runs it. Any exception becomes a status code: 0 on
 * success, 404 when the base exception is a KeyNotFoundException (unknown type or missing
 * handler), 500 otherwise. Reads go through Read, which prepares an info with only the requested
 * parts for the handler to fill. Writes go through Write, which deserializes JSON into the
 * matching info type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelroBex.UserData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MelroBex.Handlers.Attribute
{
    /// <summary>
    /// Answers the native server's attribute requests (materials, objects, sandwiches, stories) through the handler of
    /// each type: an attribute as JSON (Id, Name, attributes, userData as XML text), a list as {"attributes": [...]},
    /// set from JSON of the same shape, user data read and written. Unknown type or no handler: code 404; failure: 500.
    /// </summary>
    public class AttributeHandler
    {
        /// <summary>
        /// Needed because the handler interfaces fill infos through ref parameters, which
        /// Action&lt;T&gt; cannot express.
        /// </summary>
        private delegate void Getter<T>(ref T info);

        /// <summary>
        /// The delegates live in fields so they stay referenced for as long as native code can call
        /// them.
        /// </summary>
        private SolveriaCommon.AttributeHandler_HandleAttribute iHandleAttribute;
        private SolveriaCommon.AttributeHandler_HandleAttributes iHandleAttributes;
        private SolveriaCommon.AttributeHandler_HandleSetAttribute iHandleSetAttribute;
        private SolveriaCommon.AttributeHandler_GetAttributeUserData iGetAttributeUserData;
        private SolveriaCommon.AttributeHandler_SetAttributeUserData iSetAttributeUserData;

        internal void Register(IntPtr aAddon)
        {
            // Answer writes either the attribute JSON or an {"error": message} object into json,
            // so a body always goes back with the code.
            iHandleAttribute = (int t, string id, int p, ref string json) => Answer(ref json, () => { HandleAttribute((AttributeType)t, id, (AttributeProperty)p, out JObject o); return o; });
            iHandleAttributes = (int t, int p, ref string json) => Answer(ref json, () => { HandleAttributes((AttributeType)t, (AttributeProperty)p, out JObject o); return o; });
            // Malformed JSON makes JObject.Parse throw, and Run reports it as 500 because it is
            // not a KeyNotFoundException.
            iHandleSetAttribute = (t, id, json) => Run(() => HandleSetAttribute((AttributeType)t, id, JObject.Parse(json)));
            iGetAttributeUserData = (t, id, native) => Run(() =>
            {
                var userData = new SolveriaUserData(native);
                GetAttributeUserData((AttributeType)t, id, ref userData);
                // An override may replace userData with another object. Its text is then copied
                // into a fresh wrapper around the native handle so the result still reaches the
                // caller.
                if (userData.iHandle != native)
                    new SolveriaUserData(native).Set(userData.ToString());
            });
            iSetAttributeUserData = (t, id, native) => Run(() => SetAttributeUserData((AttributeType)t, id, new SolveriaUserData(native)));
            SolveriaCommon.AddonBase_RegisterAttributeHandler(aAddon, iHandleAttribute, iHandleSetAttribute, iHandleAttributes, null, iGetAttributeUserData, iSetAttributeUserData);
        }

        /// <summary>
        /// On success returns 0 with compact JSON. On failure it replaces the body with the
        /// innermost message, e.g. {"error":"No handler for IStoryHandler"} with 404.
        /// </summary>
        private static int Answer(ref string aJson, Func<JObject> aAnswer)
        {
            try
            {
                aJson = aAnswer().ToString(Formatting.None);
                return 0;
            }
            catch (Exception e)
            {
                aJson = new JObject { ["error"] = e.GetBaseException().Message }.ToString(Formatting.None);
                return Code(e);
            }
        }

        private static int Run(Action aAction)
        {
            try
            {
                aAction();
                return 0;
            }
            catch (Exception e)
            {
                return Code(e);
            }
        }

        private static int Code(Exception e)
        {
            // GetBaseException unwraps nested exceptions, so a KeyNotFoundException thrown deep
            // inside still maps to 404. Only 500s log the full exception.
            bool notFound = e.GetBaseException() is KeyNotFoundException;
            Console.WriteLine("MelroBex: attribute request failed: " + (notFound ? e.GetBaseException().Message : e.ToString()));
            return notFound ? 404 : 500;
        }

        public virtual void HandleAttribute(AttributeType attributeType, string attributeId, AttributeProperty properties, out JObject aTarget)
        {
            aTarget = ToJson(Read(attributeType, attributeId, properties, null));
        }

        public virtual void HandleAttributes(AttributeType attributeType, AttributeProperty properties, out JObject aTarget)
        {
            // The ids are materialized once before any read, and each id is read with the same
            // properties. For example, ids ["a","b"] give {"attributes":[{...a...},{...b...}]}.
            List<string> ids = List(attributeType).ToList();
            aTarget = new JObject { ["attributes"] = new JArray(ids.Select(id => ToJson(Read(attributeType, id, properties, null)))) };
        }

        public virtual void HandleSetAttribute(AttributeType type, string attributeId, JObject aData)
        {
            Write(type, attributeId, aData, null);
        }

        public virtual void GetAttributeUserData(AttributeType type, string attributeId, ref SolveriaUserData userData)
        {
            Read(type, attributeId, AttributeProperty.None, userData);
        }

        public virtual void SetAttributeUserData(AttributeType type, string attributeId, SolveriaUserData userData)
        {
            Write(type, attributeId, null, userData);
        }

        public virtual IBuildingMaterialHandler GetBuildingMaterialHandler() => null;
        public virtual IObjectHandler GetObjectHandler() => null;
        public virtual ISandwichHandler GetSandwichHandler() => null;
        public virtual IStoryHandler GetStoryHandler() => null;

        /// <summary>
        /// A missing handler counts as not found, so a type whose Get…Handler returns null answers
        /// 404 rather than 500.
        /// </summary>
        private static T Need<T>(T aHandler) where T : class => aHandler ?? throw new KeyNotFoundException("No handler for " + typeof(T).Name);

        private IEnumerable<string> List(AttributeType type)
        {
            switch (type)
            {
                case AttributeType.BuildingMaterial: return Need(GetBuildingMaterialHandler()).ListBuildingMaterials();
                case AttributeType.Object: return Need(GetObjectHandler()).ListObjects();
                case AttributeType.Sandwich: return Need(GetSandwichHandler()).ListSandwiches();
                case AttributeType.Story: return Need(GetStoryHandler()).ListStories();
            }
            throw new KeyNotFoundException("Unknown attribute type " + type);
        }

        /// <summary>Reads an attribute; userData given: filled in place (else made when properties ask for it).</summary>
        private AttributeInfo Read(AttributeType type, string id, AttributeProperty properties, SolveriaUserData userData)
        {
            bool attributes = properties.HasFlag(AttributeProperty.Attributes);
            // Parts not asked for stay null. The attributes part is created only with the
            // Attributes flag, and a new user data object only with the UserData flag unless one
            // was passed in. Stories have no attributes part.
            userData = userData ?? (properties.HasFlag(AttributeProperty.UserData) ? new SolveriaUserData() : null);
            switch (type)
            {
                case AttributeType.BuildingMaterial:
                    return Get(new BuildingMaterialInfo { Id = id, userData = userData, attributes = attributes ? new CommonAttributes() : null }, Need(GetBuildingMaterialHandler()).GetBuildingMaterialInfo);
                case AttributeType.Object:
                    return Get(new ObjectInfo { Id = id, userData = userData, attributes = attributes ? new ObjectAttributes() : null }, Need(GetObjectHandler()).GetObjectInfo);
                case AttributeType.Sandwich:
                    return Get(new SandwichInfo { Id = id, userData = userData, attributes = attributes ? new SandwichAttributes() : null }, Need(GetSandwichHandler()).GetSandwichInfo);
                case AttributeType.Story:
                    return Get(new StoryInfo { Id = id, userData = userData }, Need(GetStoryHandler()).GetStoryInfo);
            }
            throw new KeyNotFoundException("Unknown attribute type " + type);
        }

        private static T Get<T>(T aInfo, Getter<T> aGet)
        {
            // The handler may fill the object or replace it through ref, and whichever object it
            // leaves is returned.
            aGet(ref aInfo);
            return aInfo;
        }

        /// <summary>Sets an attribute from JSON (may be null) and/or the given user data.</summary>
        private void Write(AttributeType type, string id, JObject data, SolveriaUserData userData)
        {
            switch (type)
            {
                case AttributeType.BuildingMaterial: Set<BuildingMaterialInfo>(id, data, userData, Need(GetBuildingMaterialHandler()).SetBuildingMaterialInfo); return;
                case AttributeType.Object: Set<ObjectInfo>(id, data, userData, Need(GetObjectHandler()).SetObjectInfo); return;
                case AttributeType.Sandwich: Set<SandwichInfo>(id, data, userData, Need(GetSandwichHandler()).SetSandwichInfo); return;
                case AttributeType.Story: Set<StoryInfo>(id, data, userData, Need(GetStoryHandler()).SetStoryInfo); return;
            }
            throw new KeyNotFoundException("Unknown attribute type " + type);
        }

        private static void Set<T>(string id, JObject data, SolveriaUserData userData, Action<T> set) where T : AttributeInfo, new()
        {
            // Without JSON an empty info is used. The id from the request overrides any Id in the
            // JSON, and user data that is passed in replaces what the JSON held.
            T info = data?.ToObject<T>(Json.Serializer) ?? new T();
            info.Id = id;
            if (userData != null)
                info.userData = userData;
            try
            {
                set(info);
            }
            finally
            {
                // Disposes the user data even when the handler throws, including a wrapper passed
                // in by SetAttributeUserData.
                info.userData?.Dispose();
            }
        }

        private static JObject ToJson(AttributeInfo aInfo)
        {
            try
            {
                // Serializes first and disposes in finally, so the user data is read into the JSON
                // before it is released, even when serializing fails.
                return JObject.FromObject(aInfo, Json.Serializer);
            }
            finally
            {
                aInfo.userData?.Dispose();
            }
        }
    }
}
