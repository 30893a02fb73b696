/*
 * Gives windows the shared opening logic: the base class is built with the windows category, and
 * deleting, listing and info retrieval each forward to a base method.
 */
using Autodesk.Revit.DB;
using MelroBex.Handlers;
using MelroBex.Handlers.Element;
using MelroBex.Handlers.Element.Definitions;
using System.Collections.Generic;

namespace Solveria.Addon.Element
{
    internal partial class WindowHandler : OpeningHandlerBase, IWindowHandler
    {
        public WindowHandler(ElementHandler baseHandler, AttributeHandler attributeHandler) : base(baseHandler, attributeHandler, BuiltInCategory.OST_Windows)
        {
        }
        #region IWindowHandler
        public void DeleteWindows(IEnumerable<string> ids)
        {
            this.DeleteElements(ids);
        }
        public void GetWindowInfo(DetailsType details, ref TWindowInfo info)
        {
            // The three sections are passed by ref so the base method fills them in place inside
            // info.
            GetElementInfo(details, info, ref info.Attributes, ref info.Placement, ref info.Quantities);
        }
        public IEnumerable<string> ListWindows()
        {
            return this.ListElements();
        }
        #endregion
    }
}
