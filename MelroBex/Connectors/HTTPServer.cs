using System;

namespace MelroBex.Connectors
{
    /// <summary>The native loopback HTTP server the catalogue talks to (the add-in object is one).</summary>
    public abstract class HTTPServer
    {
        internal IntPtr iServer;

        public int Port => SolveriaCommon.HTTPServer_GetPort(iServer);
    }

    /// <summary>Handles the server's requests beside the built-in routes; the base adds none.</summary>
    public class RequestsHandler
    {
        public RequestsHandler(HTTPServer server)
        {
        }
    }
}
