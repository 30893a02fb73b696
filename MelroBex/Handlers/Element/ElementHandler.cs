/*
 * Serves the element routes of the native server by parsing the request URI and dispatching to the
 * per-kind handler that an overridable Get…Handler returns. OnRequest is the native entry point.
 * It calls the overridable HandleRequest, whose default runs DefaultRequestHandle, which completes
 * the callback either with the result and 200 or with an error body. The generic Handle chooses
 * between listing, deleting and reading one element, based on whether ids were given and on the
 * method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace MelroBex.Handlers.Element
{
    /// <summary>
    /// Answers the native server's element requests: GET /elements/&lt;kind&gt; lists ids, GET /elements/&lt;kind&gt;/&lt;id&gt;?details=&lt;DetailsType&gt;
    /// reads one element (all details by default), DELETE /elements/&lt;kind&gt;/&lt;id&gt;[,&lt;id&gt;…] deletes; kinds wall, slab, roof,
    /// object, door, window, opening and zone, each through its Get…Handler. Errors answer {"error": message} with 404
    /// (unknown kind or id, no handler), 405 or 500.
    /// </summary>
    public class ElementHandler
    {
        /// <summary>
        /// Held in a field so the delegate stays referenced while native code may call it.
        /// </summary>
        private SolveriaCommon.ElementHandler_HandleRequest iRequestCB;

        internal void Register(IntPtr aAddon)
        {
            iRequestCB = OnRequest;
            SolveriaCommon.AddonBase_RegisterElementHandler(aAddon, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, iRequestCB);
        }

        /// <summary>
        /// Catches exceptions from an overridden HandleRequest, answers 500 and still reports the
        /// request as handled.
        /// </summary>
        private bool OnRequest(IntPtr aHandler, IntPtr aRequest, int aRequestId)
        {
            var cb = new HTTPRequestCallback(aRequestId);
            try
            {
                return HandleRequest(cb, new HTTPRequest(aRequest), aHandler);
            }
            catch (Exception e)
            {
                Answer(cb, 500, e);
                return true;
            }
        }

        /// <summary>Handles the request and completes it through cb, at once or later; false when it is not handled.</summary>
        public virtual bool HandleRequest(HTTPRequestCallback cb, HTTPRequest request, IntPtr nativeHandler)
        {
            DefaultRequestHandle(cb, request, nativeHandler);
            return true;
        }

        /// <summary>Does the work of the request through the handlers and completes it.</summary>
        public void DefaultRequestHandle(HTTPRequestCallback cb, HTTPRequest request, IntPtr nativeHandler)
        {
            try
            {
                // Worked trace: "/elements/wall/12%2C15?details=3" gives segments
                // ["elements","wall","12,15"] after unescaping, details "3" and ids ["12","15"].
                // An absent or non-numeric details value means DetailsType.All.
                string[] uri = request.URI.Split(new[] { '?' }, 2);
                string[] seg = uri[0].Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
                string details = uri.Length < 2 ? null : uri[1].Split('&').Select(p => p.Split('=')).Where(p => p.Length == 2 && p[0] == "details").Select(p => p[1]).FirstOrDefault();
                DetailsType d = int.TryParse(details, out int flags) ? (DetailsType)flags : DetailsType.All;
                string[] ids = seg.Length == 3 ? seg[2].Split(',') : null;
                bool delete = request.Method == "DELETE";
                // Only /elements/<kind> (list) and /elements/<kind>/<ids> pass, and anything else
                // is 404. The route is checked before the method, so an unknown route never
                // answers 405.
                if (seg.Length < 2 || seg.Length > 3 || seg[0] != "elements")
                    throw new KeyNotFoundException("No such route: " + uri[0]);
                // DELETE needs ids and every other method must be GET, so a DELETE on a list route
                // or any POST gives 405.
                if (delete ? ids == null : request.Method != "GET")
                    throw new NotSupportedException(request.Method + " " + uri[0] + " is not allowed");
                object result = Handle(seg[1], ids, delete, d);
                // Element infos go through ToJson, which drops the parts not asked for and
                // releases user data. Id lists and delete results are serialized as they are.
                cb.Complete(200, Json.Bytes(result is TElementInfo info ? info.ToJson(d) : result), "application/json");
            }
            catch (Exception e)
            {
                Exception b = e.GetBaseException();
                // ArgumentException maps to 404 as well, like KeyNotFoundException from an unknown
                // kind or a missing handler.
                Answer(cb, b is KeyNotFoundException || b is ArgumentException ? 404 : b is NotSupportedException ? 405 : 500, b);
            }
        }

        private static void Answer(HTTPRequestCallback cb, int code, Exception e)
        {
            // Only 500s log the full exception, and the body carries just the message.
            Console.WriteLine("MelroBex: element request failed: " + (code == 500 ? e.ToString() : e.Message));
            cb.Complete(code, Json.Bytes(new JObject { ["error"] = e.Message }), "application/json");
        }

        private object Handle(string kind, string[] ids, bool delete, DetailsType d)
        {
            switch (kind)
            {
                case "wall": return Handle<IWallHandler, TWallInfo>(GetWallHandler(), ids, delete, d, h => h.ListWalls(), h => h.DeleteWalls(ids), (h, i) => h.GetWallInfo(d, ref i));
                case "slab": return Handle<ISlabHandler, TSlabInfo>(GetSlabHandler(), ids, delete, d, h => h.ListSlabs(), h => h.DeleteSlabs(ids), (h, i) => h.GetSlabInfo(d, ref i));
                case "roof": return Handle<IRoofHandler, TRoofInfo>(GetRoofHandler(), ids, delete, d, h => h.ListRoofs(), h => h.DeleteRoofs(ids), (h, i) => h.GetRoofInfo(d, ref i));
                case "object": return Handle<IObjectHandler, TObjectInfo>(GetObjectHandler(), ids, delete, d, h => h.ListObjects(), h => h.DeleteObjects(ids), (h, i) => h.GetObjectInfo(d, ref i));
                case "door": return Handle<IDoorHandler, TDoorInfo>(GetDoorHandler(), ids, delete, d, h => h.ListDoors(), h => h.DeleteDoors(ids), (h, i) => h.GetDoorInfo(d, ref i));
                case "window": return Handle<IWindowHandler, TWindowInfo>(GetWindowHandler(), ids, delete, d, h => h.ListWindows(), h => h.DeleteWindows(ids), (h, i) => h.GetWindowInfo(d, ref i));
                case "opening": return Handle<IOpeningHandler, TOpeningInfo>(GetOpeningHandler(), ids, delete, d, h => h.ListOpenings(), h => h.DeleteOpenings(ids), (h, i) => h.GetOpeningInfo(d, ref i));
                case "zone": return Handle<IZoneHandler, TZoneInfo>(GetZoneHandler(), ids, delete, d, h => h.ListZones(), h => h.DeleteZones(ids), (h, i) => h.GetZoneInfo(d, ref i));
            }
            throw new KeyNotFoundException("Unknown element kind: " + kind);
        }

        /// <summary>
        /// Null ids mean list. With DELETE every id goes to the handler and is echoed back as
        /// {"deleted":[...]}. Otherwise only the first id is read, so a GET of "12,15" returns
        /// element 12.
        /// </summary>
        private static object Handle<H, T>(H handler, string[] ids, bool delete, DetailsType d, Func<H, IEnumerable<string>> list, Action<H> del, Action<H, T> get)
            where H : class where T : TElementInfo, new()
        {
            if (handler == null)
                throw new KeyNotFoundException("No handler for " + typeof(T).Name);
            if (ids == null)
                return list(handler).ToList();
            if (delete)
            {
                del(handler);
                return new JObject { ["deleted"] = new JArray(ids) };
            }
            // Init sets the id and creates only the detail containers that d asks for. The getter
            // receives the info as a ref lambda parameter, so a handler must fill it in place;
            // assigning a new object does not reach the answer.
            var info = new T();
            info.Init(ids[0], d);
            get(handler, info);
            return info;
        }

        /// <summary>
        /// Each getter returns null by default, which makes its kind answer 404 until it is
        /// overridden.
        /// </summary>
        public virtual IWallHandler GetWallHandler() => null;
        public virtual ISlabHandler GetSlabHandler() => null;
        public virtual IRoofHandler GetRoofHandler() => null;
        public virtual IObjectHandler GetObjectHandler() => null;
        public virtual IDoorHandler GetDoorHandler() => null;
        public virtual IOpeningHandler GetOpeningHandler() => null;
        public virtual IWindowHandler GetWindowHandler() => null;
        public virtual IZoneHandler GetZoneHandler() => null;
    }
}
