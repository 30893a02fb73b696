/*
 * Set parses XML text into the native document and ToString serializes it back, so the JSON
 * converter writes user data as a single string and reads a string by making a fresh owned
 * instance. GetProperties returns a separate native object with its own Dispose. GetPropertySets
 * instead copies every set into plain managed lists and frees the native list before returning, so
 * its result outlives the user data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace MelroBex.UserData
{
    /// <summary>
    /// User data of an element or attribute: the native XML document (format in the README). Made here it is owned
    /// and deleted on Dispose; over a pointer handed in by a native callback it is borrowed.
    /// </summary>
    [JsonConverter(typeof(SolveriaUserDataConverter))]
    public class SolveriaUserData : IDisposable
    {
        /// <summary>
        /// Zero after Dispose.
        /// </summary>
        internal IntPtr iHandle;
        /// <summary>
        /// False for borrowed handles, so Dispose leaves a pointer that native code handed in
        /// undeleted.
        /// </summary>
        private readonly bool iOwned;

        public SolveriaUserData()
        {
            iHandle = SolveriaCommon.SolveriaUserData_Create();
            iOwned = true;
        }

        internal SolveriaUserData(IntPtr aNative)
        {
            iHandle = aNative;
        }

        /// <summary>
        /// Deletes an owned handle nobody disposed; SuppressFinalize in Dispose keeps this from
        /// running again after an explicit Dispose.
        /// </summary>
        ~SolveriaUserData() => Dispose();

        public void Dispose()
        {
            if (iOwned && iHandle != IntPtr.Zero)
                SolveriaCommon.SolveriaUserData_Delete(iHandle);
            // Zeroed for borrowed handles too, so a second Dispose does nothing.
            iHandle = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }

        /// <summary>Reads the XML text; empty text gives empty user data. Throws FormatException on bad XML.</summary>
        public void Set(string aXml)
        {
            // Null text is treated like "", which the summary says gives empty user data.
            byte[] data = Encoding.UTF8.GetBytes(aXml ?? "");
            // A nonzero result means the parse failed; the error message is read back from the
            // same handle.
            if (SolveriaCommon.SolveriaUserData_ReadFromMemory(iHandle, data, data.Length) != 0)
                throw new FormatException("User data: " + SolveriaCommon.SolveriaUserData_GetLastParseErrorMsg(iHandle));
        }

        public override string ToString()
        {
            // A first call with no buffer gives the byte count; the second fills a buffer of
            // exactly that size, the same sizing HTTPRequest uses for its body.
            byte[] data = new byte[SolveriaCommon.SolveriaUserData_Serialize(iHandle, null, 0)];
            SolveriaCommon.SolveriaUserData_Serialize(iHandle, data, data.Length);
            return Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// The result deletes its own native handle on Dispose, separately from this user data.
        /// </summary>
        public SolveriaXMLProperties GetProperties() => new SolveriaXMLProperties(SolveriaCommon.SolveriaUserData_GetProperties(iHandle));

        /// <summary>A copy of the property sets as they are now.</summary>
        public SolveriaPropertySets GetPropertySets()
        {
            var sets = new SolveriaPropertySets();
            IntPtr native = SolveriaCommon.SolveriaUserData_GetPropertySets(iHandle);
            try
            {
                // Walks the sets from the first until NextSet returns zero; each set's child
                // elements are its properties, read from their guid, name and description
                // attributes and their text.
                for (IntPtr s = SolveriaCommon.SolveriaXMLPropertySets_GetFirstSet(native); s != IntPtr.Zero; s = SolveriaCommon.SolveriaXMLPropertySets_NextSet(s))
                {
                    var set = new SolveriaPropertySet { Name = SolveriaCommon.SolveriaXMLPropertySet_GetName(s) };
                    for (IntPtr p = SolveriaCommon.TiXmlElement_FirstChildElement(s); p != IntPtr.Zero; p = SolveriaCommon.TiXmlElement_NextSibling(p))
                        set.Add(new SolveriaXMLProperty
                        {
                            Guid = SolveriaCommon.TiXmlElement_Attribute(p, "guid"),
                            Name = SolveriaCommon.TiXmlElement_Attribute(p, "name"),
                            Description = SolveriaCommon.TiXmlElement_Attribute(p, "description"),
                            Value = SolveriaCommon.TiXmlElement_TextValue(p)
                        });
                    sets.Add(set);
                }
            }
            finally
            {
                // Runs even if a read throws, so the native set list is always freed; the managed
                // copies hold strings only and stay usable.
                SolveriaCommon.SolveriaXMLPropertySets_Delete(native);
            }
            return sets;
        }
    }

    /// <summary>The unique properties (name → value) of a user data; valid while the user data lives.</summary>
    public class SolveriaXMLProperties : IDisposable
    {
        private IntPtr iHandle;

        internal SolveriaXMLProperties(IntPtr aNative)
        {
            iHandle = aNative;
        }

        public void Dispose()
        {
            if (iHandle != IntPtr.Zero)
                SolveriaCommon.SolveriaXMLProperties_Delete(iHandle);
            iHandle = IntPtr.Zero;
        }

        public bool HasUniquePropertyValue(string aName) => SolveriaCommon.SolveriaXMLProperties_HasUniquePropertyValue(iHandle, aName);

        public bool SetUniquePropertyValue(string aName, string aValue) => SolveriaCommon.SolveriaXMLProperties_SetUniquePropertyValue(iHandle, aName, aValue);
    }

    public class SolveriaPropertySets : List<SolveriaPropertySet>
    {
    }

    public class SolveriaPropertySet : List<SolveriaXMLProperty>
    {
        public string Name { get; set; }
    }

    public class SolveriaXMLProperty
    {
        public string Guid { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Value { get; set; }
    }

    /// <summary>User data in JSON: its XML text.</summary>
    internal class SolveriaUserDataConverter : JsonConverter<SolveriaUserData>
    {
        /// <summary>
        /// Emits the serialized XML as one JSON string value.
        /// </summary>
        public override void WriteJson(JsonWriter writer, SolveriaUserData value, JsonSerializer serializer) => writer.WriteValue(value.ToString());

        public override SolveriaUserData ReadJson(JsonReader reader, Type objectType, SolveriaUserData existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null gives a null member; any other value becomes a new owned instance, and
            // Set throws FormatException on bad XML.
            if (reader.TokenType == JsonToken.Null)
                return null;
            var data = new SolveriaUserData();
            data.Set((string)reader.Value);
            return data;
        }
    }
}
