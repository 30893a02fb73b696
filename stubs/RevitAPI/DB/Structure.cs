// Stand-in for Revit 2024's API (Autodesk.Revit.DB.Structure): in-memory, only the members this project calls. See README.

namespace Autodesk.Revit.DB.Structure;

public enum StructuralType { NonStructural = 0, Beam = 1, Brace = 2, Column = 3, Footing = 4, UnknownFraming = 5 }
