using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace TalriTor.Common.Failures
{
    /// <summary>
    /// Implementation of issue saving
    /// </summary>
    public class DetailFailure : IFailuresPreprocessor
    {
        /// <summary>
        /// Method for processing arbitrary malicious states during the import of details
        /// </summary>
        /// <param name="failuresAccessor">Messages container</param>
        /// <returns>Continues as far as possible</returns>
        public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
        {
            // Inside event handler, get all warnings 
            IList<FailureMessageAccessor> failures = failuresAccessor.GetFailureMessages();
            
            foreach (FailureMessageAccessor f in failures)
            {
                // Check failure definition ids against ones that you want to dismiss, 
                FailureDefinitionId id = f.GetFailureDefinitionId();
                
                // Only the bad-face warning from DWG import is removed; every other failure
                // message is left for Revit to handle.
                if (id == BuiltInFailures.ImportFailures.BadFaceFoundInDwg)
                {
                    failuresAccessor.DeleteWarning(f);
                }
            }
            
            // Continue lets the transaction go ahead after the listed warnings have been deleted.
            return FailureProcessingResult.Continue ;
        }
    }
}
