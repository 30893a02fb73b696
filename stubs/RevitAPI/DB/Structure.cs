// Stand-in for Revit 2024's API (Autodesk.Revit.DB.Structure): nothing here is called; the namespace only stays for a using in 003's ImportCommon.cs. See README.

namespace Autodesk.Revit.DB.Structure;

public enum StructuralType { NonStructural = 0 }
