using Autodesk.Revit.DB;

namespace TalriTor.Common
{
    /// <summary>
    /// Class for handling duplicate type names during transfer
    /// </summary>
    public class TransferHandler : IDuplicateTypeNamesHandler
    {
        /// <summary>
        /// Method for setting handling duplicate type names
        /// </summary>
        /// <param name="args">Duplicate types arguments</param>
        /// <returns>Overriding duplicate option</returns>
        public DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args)
        {
            // When a transferred type has the same name as one already in the document, the
            // existing destination type is kept and the incoming one is not copied.
            return DuplicateTypeAction.UseDestinationTypes;
        }
    }
}
