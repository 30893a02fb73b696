/*
 * Exposes windows through IWindowHandler by passing delete, list and info calls to
 * OpeningHandlerBase, which the constructor binds to the Revit Windows category.
 */
using Solveria.Catalogues;
using MelroBex.Handlers;
using MelroBex.Handlers.Element;
using MelroBex.Handlers.Element.Definitions;
using System.Collections.Generic;

namespace Solveria.Addon.Element
{
    internal class WindowHandler : OpeningHandlerBase, IWindowHandler
    {
        public WindowHandler(ElementHandler baseHandler, AttributeHandler attributeHandler)
            : base(baseHandler, attributeHandler, Autodesk.Revit.DB.BuiltInCategory.OST_Windows)
        {
        }

        public void DeleteWindows(IEnumerable<string> ids)
        {
            DeleteElements(ids);
        }

        /// <summary>
        /// Passes info along with refs to its attribute, placement and quantity sections, so the
        /// base can fill the parts that details asks for.
        /// </summary>
        public void GetWindowInfo(DetailsType details, ref TWindowInfo info)
        {
            GetElementInfo(details, info, ref info.Attributes, ref info.Placement, ref info.Quantities);
        }

        public IEnumerable<string> ListWindows()
        {
            return ListElements();
        }
    }
}
