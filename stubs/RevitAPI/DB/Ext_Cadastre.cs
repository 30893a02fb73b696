// Stand-in for Revit 2024's API (Autodesk.Revit.DB BuiltInFailures.CurveFailures): the failure id the cadastre import's InaccurateLine preprocessor calls. See README.
namespace Autodesk.Revit.DB
{
    public static partial class BuiltInFailures
    {
        public static partial class CurveFailures
        {
            public static FailureDefinitionId LineTooShortWarning { get; } = FailureDefinitionId.Define("5e2a8b1c-0d1f-4a0e-9c1b-6f0e2d3a4b70", "Line is too short.");
        }
    }
}
