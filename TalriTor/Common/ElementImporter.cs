using System;
using System.Linq;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using MelroBex.UserData;
using Solveria.Catalogues.Objects;
using Solveria.Common;
using Solveria.Common.Objects;
using TalriTor.Common.Failures;
using Material = Solveria.Common.Objects.Material;
using RvtMaterial = Autodesk.Revit.DB.Material;
using RvtFamily = Autodesk.Revit.DB.Family;

namespace TalriTor.Common
{
    /// <summary>
    /// Imports downloaded catalogue objects into the active document.
    /// </summary>
    public class ElementImporter : IDisposable
    {
        readonly UIApplication app;
        readonly Document doc;
        readonly ImportCommon importCommon;

        public ElementImporter(UIApplication app)
        {
            this.app = app;
            // The document is taken once, at construction. GenerateDetail instead reads the active
            // document from its own app argument.
            doc = app.ActiveUIDocument.Document;
            importCommon = new ImportCommon(app);
        }

        /// <summary>
        /// Creates or updates the material (with a palette colour: the colour's material). Without a colour and with one
        /// wall, floor, roof or ceiling (or its type) selected, LayerSelectionForm offers the material for one of its layers.
        /// </summary>
        public void ImportMaterial(Material material, MaterialColor color)
        {
            var id = CreateMaterial(material, color);
            var selection = app.ActiveUIDocument.Selection.GetElementIds();
            // The layer offer is made only for a plain material. ImportPalette always passes a
            // colour, so importing a palette never opens the form.
            if (color == null && selection.Count == 1)
            {
                var element = doc.GetElement(selection.First());
                // If a wall or other instance is selected, its type is used. A selection that is
                // neither a host type nor has one yields null and is skipped.
                var type = element as HostObjAttributes ?? doc.GetElement(element.GetTypeId()) as HostObjAttributes;
                if (type is WallType || type is FloorType || type is RoofType || type is CeilingType)
                    using (var form = new LayerSelectionForm(type, doc, id))
                        form.ShowDialog();
            }
        }

        public void ImportPalette(Material material)
        {
            foreach (var color in material.Colors)
                ImportMaterial(material, color);
        }

        /// <summary>
        /// Creates or updates the layered type T named as the sandwich (a copy of the document's first layered T).
        /// </summary>
        public void ImportSandwich<T>(Sandwich sandwich) where T : HostObjAttributes
        {
            var layers = sandwich.Layers;
            // The layer materials are created first, each in its own transaction, because a second
            // Transaction cannot start while the sandwich one is open. materialIds[i] belongs to
            // layers[i].
            var materialIds = layers.Select(x => { x.Material.Folder = sandwich.Folder; return CreateMaterial(x.Material, null); }).ToList();
            HostObjAttributes type;
            using (var t = new Transaction(doc, "SolveRia - Import Sandwich"))
            {
                t.Start();
                var types = new FilteredElementCollector(doc).OfClass(typeof(T)).Cast<T>().ToList();
                // An existing type with the sandwich's name is overwritten. Otherwise the first T
                // that has a compound structure is duplicated. First throws if the document has no
                // such type.
                type = types.FirstOrDefault(x => x.Name == sandwich.Name)
                    ?? (HostObjAttributes)types.First(x => x.GetCompoundStructure() != null).Duplicate(sandwich.Name);
                var cs = type.GetCompoundStructure();
                // Layer thickness comes in metres and is stored in Revit's internal feet, e.g. 0.2
                // m becomes about 0.656 ft.
                cs.SetLayers(layers.Select((x, i) => new CompoundStructureLayer(UnitUtils.ConvertToInternalUnits(x.Thickness, UnitTypeId.Meters), x.Function, materialIds[i])).ToList());
                if (layers.Any(x => x.Core))
                {
                    // The shell counts are the layers outside the core. For 5 layers with core at
                    // indexes 2 and 3, that gives exterior 2 and interior 5 - 1 - 3 = 1.
                    cs.SetNumberOfShellLayers(ShellLayerType.Exterior, layers.FindIndex(x => x.Core));
                    cs.SetNumberOfShellLayers(ShellLayerType.Interior, layers.Count - 1 - layers.FindLastIndex(x => x.Core));
                }
                type.SetCompoundStructure(cs);
                SetValues(type, sandwich.Description, sandwich.Manufacturer);
                t.Commit();
            }
            // false: the sandwich's property sets become type parameters, unlike a material's.
            ImportUserData(type, sandwich.UserData, false);
        }

        /// <summary>
        /// Loads (or reloads) the family's .rfa and records its user data.
        /// </summary>
        public void ImportFamily(Solveria.Common.Objects.Family family)
        {
            RvtFamily loaded;
            using (var t = new Transaction(doc, "SolveRia - Import Family"))
            {
                t.Start();
                doc.LoadFamily(family.GetPath(family.File), new FamilyLoadOption(), out loaded);
                t.Commit();
            }
            // null: the user data is stored, but its property sets are not turned into parameters.
            ImportUserData(loaded, family.UserData, null);
        }

        /// <summary>
        /// Imports the detail's drawing into a new drafting view named as the detail.
        /// </summary>
        public void GenerateDetail(UIApplication app, Detail detail)
        {
            var doc = app.ActiveUIDocument.Document;
            using (var t = new Transaction(doc, "SolveRia - Import Detail"))
            {
                t.Start();
                t.SetFailureHandlingOptions(t.GetFailureHandlingOptions().SetFailuresPreprocessor(new DetailFailure()));
                var viewType = new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>().First(x => x.ViewFamily == ViewFamily.Drafting);
                var view = ViewDrafting.Create(doc, viewType.Id);
                // Revit rejects a view name already in use. The exception then leaves the
                // transaction uncommitted, so disposing it rolls back the new view.
                view.Name = detail.Name;
                doc.Import(detail.GetPath(detail.File), new DWGImportOptions { ThisViewOnly = true }, view, out ElementId _);
                t.Commit();
            }
        }

        ElementId CreateMaterial(Material material, MaterialColor color)
        {
            // A colour's name takes precedence, so each palette colour gets its own material. A
            // material with the same name is updated, not duplicated.
            var name = color?.Name ?? material.Name;
            RvtMaterial rvtMaterial;
            using (var t = new Transaction(doc, "SolveRia - Import Material"))
            {
                t.Start();
                rvtMaterial = new FilteredElementCollector(doc).OfClass(typeof(RvtMaterial)).Cast<RvtMaterial>().FirstOrDefault(x => x.Name == name)
                    ?? (RvtMaterial)doc.GetElement(RvtMaterial.Create(doc, name));
                // Without a palette colour, the material's own colour (if any) is applied.
                color = color ?? material.Color;
                if (color != null)
                    rvtMaterial.Color = new Color(color.R, color.G, color.B);
                SetValues(rvtMaterial, material.Description, material.Manufacturer);
                foreach (var file in material.Files)
                {
                    // Appearance asset or fill pattern: the first one the .rvt file holds.
                    var source = app.Application.OpenDocumentFile(material.GetPath(file.Path));
                    var ids = new FilteredElementCollector(source).OfClass(file.Type == RvtFileType.Appearance ? typeof(AppearanceAssetElement) : typeof(FillPatternElement)).ToElementIds().Take(1).ToList();
                    var options = new CopyPasteOptions();
                    options.SetDuplicateTypeNamesHandler(new TransferHandler());
                    var id = ElementTransformUtils.CopyElements(source, ids, doc, null, options).First();
                    source.Close(false);
                    // Any file type other than Appearance and CutFill sets the surface foreground
                    // pattern.
                    if (file.Type == RvtFileType.Appearance)
                        rvtMaterial.AppearanceAssetId = id;
                    else if (file.Type == RvtFileType.CutFill)
                        rvtMaterial.CutForegroundPatternId = id;
                    else
                        rvtMaterial.SurfaceForegroundPatternId = id;
                }
                t.Commit();
            }
            // This runs after the material transaction has committed. true: property sets become
            // instance parameters.
            ImportUserData(rvtMaterial, material.UserData, true);
            return rvtMaterial.Id;
        }

        static void SetValues(Element element, string description, string manufacturer)
        {
            // A null value leaves the parameter unchanged; an empty string is written.
            if (description != null)
                element.get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION).Set(description);
            if (manufacturer != null)
                element.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER).Set(manufacturer);
        }

        /// <summary>
        /// Stores the user data on the element; with psetsAsInstance given, its property sets also become parameters.
        /// </summary>
        void ImportUserData(Element element, XmlElement userData, bool? psetsAsInstance)
        {
            // Without user data, nothing is stored and no parameters are added.
            if (userData == null)
                return;
            using (var data = new SolveriaUserData())
            {
                data.Set(userData.OuterXml);
                new UserDataStorage(doc).WriteData(element, data.ToString());
                var psets = data.GetPropertySets();
                // Property sets are imported only when asked for (non-null) and present.
                if (psetsAsInstance != null && psets.Count > 0)
                    importCommon.ImportPsetProperties(doc, element, psets, psetsAsInstance.Value);
            }
        }

        public void Dispose()
        {
            importCommon.Dispose();
        }
    }
}
