/*
 * Handles MelroBex element requests by passing the default request handling to RevitEvent with a
 * fresh App and a zeroed BatchCounter, and creates the per-kind element handlers. Each handler
 * gets this object and the shared AttributeHandler.
 */
using System;

using Autodesk.Revit.DB;
using MelroBex.Handlers;
using MelroBex.Handlers.Element;
using Solveria.Common;
using Solveria.Addon.Element;

namespace Solveria.Addon
{
    public class ElementHandler : MelroBex.Handlers.Element.ElementHandler
    {
        /// <summary>
        /// Shared with every element handler created below, so element and attribute code use the
        /// same attribute handler instance.
        /// </summary>
        private readonly AttributeHandler attributeHandler;


        /// <summary>
        /// Reset to zero at the start of every request inside the callback; how it is counted up is
        /// left to the handlers that receive this object.
        /// </summary>
        internal int BatchCounter { get; set; } = 0;
        public Autodesk.Revit.UI.UIApplication App { get; set; }

        public ElementHandler(AttributeHandler attributeHandler)
        {
            this.attributeHandler = attributeHandler;
        }

        /// <summary>
        /// Returns true as soon as RevitEvent.Raise returns, whatever DefaultRequestHandle does
        /// inside the callback.
        /// </summary>
        public override bool HandleRequest(HTTPRequestCallback cb, MelroBex.HTTPRequest request, IntPtr nativeHandler)
        {
            RevitEvent.Raise((Autodesk.Revit.UI.UIApplication app) =>
            {
                BatchCounter = 0;
                App = app;
                DefaultRequestHandle(cb, request, nativeHandler);
            });
            return true;
        }

        /// <summary>
        /// Each Get*Handler call builds a new handler object rather than caching one, passing this
        /// so the handler can reach App and BatchCounter.
        /// </summary>
        public override IWallHandler GetWallHandler()
        {
            return new WallHandler(this, attributeHandler);
        }

        public override ISlabHandler GetSlabHandler()
        {
            return new FloorHandler(this, attributeHandler);
        }

        public override IRoofHandler GetRoofHandler()
        {
            return new RoofHandler(this, attributeHandler);
        }

        public override IObjectHandler GetObjectHandler()
        {
            return new FamilyHandler(this, attributeHandler);
        }

        public override IDoorHandler GetDoorHandler()
        {
            return new DoorHandler(this, attributeHandler);
        }

        public override IOpeningHandler GetOpeningHandler()
        {
            return new OpeningHandler(this, attributeHandler);
        }

        public override IWindowHandler GetWindowHandler()
        {
            return new WindowHandler(this, attributeHandler);
        }

        public override IZoneHandler GetZoneHandler()
        {
            return new ZoneHandler(this, attributeHandler);
        }
    }
}
