using System;
using System.Runtime.InteropServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace MelroBex
{
    /// <summary>Version of the add-in as AddonBase_Create takes it (by value; the date crosses as UTF-8).</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct BTVersion
    {
        public int major, minor, build;
        [MarshalAs(UnmanagedType.LPStr)] public string assemblyDate;
    }

    public struct Point2D
    {
        public double X, Y;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct TPoint3D
    {
        public double x, y, z;
    }

    /// <summary>An HTTP request of the native server, read at once (the native request lives only until it is completed).</summary>
    public class HTTPRequest
    {
        public string Method { get; }
        /// <summary>Path and query, e.g. "/elements/wall/123?details=15".</summary>
        public string URI { get; }
        public byte[] Body { get; }

        internal HTTPRequest(IntPtr aRequest)
        {
            Method = SolveriaCommon.HTTPRequest_GetMethod(aRequest);
            URI = SolveriaCommon.HTTPRequest_GetURI(aRequest);
            Body = new byte[SolveriaCommon.HTTPRequest_GetBody(aRequest, null, 0)];
            SolveriaCommon.HTTPRequest_GetBody(aRequest, Body, Body.Length);
        }
    }

    /// <summary>How MelroBex writes and reads JSON: enums by name, null members left out.</summary>
    internal static class Json
    {
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            Converters = { new StringEnumConverter() }
        });

        internal static byte[] Bytes(object o) => Encoding.UTF8.GetBytes((o as JToken ?? JToken.FromObject(o, Serializer)).ToString(Formatting.None));
    }
}
