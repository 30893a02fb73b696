/*
 * Extends the base request handler for the add-on's server. The server goes to the base
 * constructor, and the attribute handler is kept in a field of this class.
 */
using Autodesk.Revit.UI;
using MelroBex;
using Solveria;
using Solveria.Addon;
using Solveria.Catalogues.Objects;
using Solveria.Common;
using Solveria.Common.Objects;
using MelroBex.Connectors;
using TalriTor.Common;
using MelroBex.Handlers;
using TalriTor.Cadastre;
using Autodesk.Revit.DB;

namespace TalriTor.Addon
{
    /// <summary>
    /// Class for handling for incoming requests on setver
    /// </summary>
    class RequestHandler : RequestsHandler
    {
        private AttributeHandler attributeHandler;

        public RequestHandler(HTTPServer server, AttributeHandler attributeHandler) : base(server)
        {
            this.attributeHandler = attributeHandler;
        }
    }
}
