/*
 * Implements the layers-tag command. It binds shared layer parameters to walls, floors, roofs and
 * ceilings, loads the layer tag family when it is absent, lets the user pick one such element and
 * tags it at the picked point. Execute reads the document's default multi-category tag type first
 * and writes it back after tagging, but only when one was set. AddParam and LoadTagFamily each use
 * their own transaction and report failures in a dialog instead of ending the command.
 * StructureFilter limits the pick to the wall, floor, roof and ceiling element classes.
 */
using System.IO;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.ApplicationServices;
using TalriTor.Common;
using IExternalCommand = Autodesk.Revit.UI.IExternalCommand;
using Solveria;

namespace TalriTor.LayersTag
{
    /// <summary>
    /// Manual mode means each model change needs its own Transaction, which AddParam, LoadTagFamily
    /// and the restore block each open.
    /// </summary>
    [Transaction(TransactionMode.Manual)]
    public class CmdLayersTag : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData,
            ref string message,
            ElementSet elements)
        {
            UIApplication uiapp = commandData.Application;
            UIDocument uidoc = uiapp.ActiveUIDocument;
            Document doc = uidoc.Document;

            // Read before any other step, so the default as it stood before tagging can be written
            // back afterwards.
            ElementId defaultMultiTag = doc.GetDefaultFamilyTypeId(new ElementId(BuiltInCategory.OST_MultiCategoryTags));
            AddParam(doc);
            LoadTagFamily(doc, Solveria.Common.Settings.LayerTagFamily);

            Reference rElem;
            try
            {
                Selection selection = uidoc.Selection;
                // PickObject throws when the user cancels the pick. Any exception here returns
                // Cancelled, so nothing is tagged, although the parameters and family may already
                // have been added.
                rElem = selection.PickObject(ObjectType.Element, new StructureFilter(), LocalizedStrings.PromptSelectCompoundStructure);
            }
            catch (System.Exception)
            {
                return Result.Cancelled;
            }

            TagHandler tagHandler = new TagHandler();
            // The tag is placed at the point where the user clicked the element.
            tagHandler.CreateIndependentTag(doc, rElem, rElem.GlobalPoint);

            try
            {
                // InvalidElementId means no default was set, so nothing is restored. A failed
                // restore is only shown to the user, and the command still returns Succeeded.
                if (defaultMultiTag != ElementId.InvalidElementId)
                {
                    using (Transaction trans = new Transaction(doc))
                    {
                        trans.Start("BT - set default multi tag family");
                        doc.SetDefaultFamilyTypeId(new ElementId(BuiltInCategory.OST_MultiCategoryTags), defaultMultiTag);
                        trans.Commit();
                    }
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }

            return Result.Succeeded;
        }

        private void LoadTagFamily(Document doc, string familyPath)
        {
            Family family = default(Family);
            if (!doc.IsFamilyDocument)
            {
                Element existingFamily = new FilteredElementCollector(doc).OfClass(typeof(Family)).Where(x => x.Name == Solveria.Common.Settings.RealLayerTagFamilyName).FirstOrDefault();
                if (existingFamily != null)
                {
                    return;
                }
                if (File.Exists(familyPath))
                {
                    using (Transaction tran = new Transaction(doc))
                    {
                        tran.Start("SolveRia - Loading layers tag family");
                        doc.LoadFamily(familyPath, out family);
                        // The null check keeps the rename from running when LoadFamily returns no
                        // family.
                        if (family != null) family.Name = Solveria.Common.Settings.RealLayerTagFamilyName;
                        tran.Commit();
                    }
                }
                else
                {
                    // A missing file is only reported, and Execute still goes on to the pick.
                    Solveria.Common.Utils.ShowRevitDialog(LocalizedStrings.Error, LocalizedStrings.LayerTagNotFound, familyPath);
                }
            }
        }

        private void AddParam(Document doc)
        {
            Application app = doc.Application;
            // SharedParametersFilename is application-wide. It is saved here so that it points at
            // the command's own file only while this method runs.
            string revitSharedParamName = app.SharedParametersFilename.Clone() as string;
            try
            {
                string sharedParamTxt = Solveria.Common.Settings.SharedParamTxt;
                using (Transaction t = new Transaction(doc))
                {
                    t.Start("SolveRia - Adding wall layer parameters");

                    // OpenSharedParameterFile reads whichever file this property names, so the
                    // property must be set first.
                    app.SharedParametersFilename = sharedParamTxt;
                    DefinitionFile definitionFile = app.OpenSharedParameterFile();
                    if (definitionFile == null)
                    {
                        // A throw here or below is reported by the catch; the user's file path is
                        // restored in finally.
                        throw new System.Exception(LocalizedStrings.ErrTxtParamNotFound);
                    }
                    Category categoryWall = doc.Settings.Categories[BuiltInCategory.OST_Walls];
                    Category categoryFloor = doc.Settings.Categories[BuiltInCategory.OST_Floors];
                    Category categoryRoof = doc.Settings.Categories[BuiltInCategory.OST_Roofs];
                    Category categoryCeiling = doc.Settings.Categories[BuiltInCategory.OST_Ceilings];
                    var catSet = app.Create.NewCategorySet();
                    catSet.Insert(categoryWall);
                    catSet.Insert(categoryFloor);
                    catSet.Insert(categoryRoof);
                    catSet.Insert(categoryCeiling);
                    // A type binding attaches the parameters to element types, not instances, of
                    // the four categories.
                    var binding = app.Create.NewTypeBinding(catSet);
                    UIApplication uiapp = new UIApplication(app);
                    UIDocument uidoc = uiapp.ActiveUIDocument;
                    Document activeDoc = uidoc.Document;
                    var map = activeDoc.ParameterBindings;
                    // First() throws if the file has no group named "Layers". The catch reports
                    // this, and the transaction is disposed without Commit, so no bindings from
                    // this call are kept.
                    var group = definitionFile.Groups.Where(g => g.Name == "Layers").First();
                    var definitions = group.Definitions;
                    foreach (var definition in definitions)
                    {
                        var externalDef = definition as ExternalDefinition;
                        if (externalDef == null)
                        {
                            throw new System.Exception(LocalizedStrings.ErrParamNotFound);
                        }
                        // Every definition in the group is bound under the Text group. One
                        // non-external definition aborts the whole batch through the throw.
                        map.Insert(externalDef, binding, GroupTypeId.Text);
                    }
                    // Restored before Commit on success; the finally block restores it again on
                    // every failure path.
                    app.SharedParametersFilename = revitSharedParamName;
                    t.Commit();
                }
            }
            catch (System.Exception ex)
            {
                TaskDialog.Show(LocalizedStrings.Error, ex.Message);
            }
            finally
            {
                app.SharedParametersFilename = revitSharedParamName;
            }
        }
    }

    class StructureFilter : ISelectionFilter
    {
        /// <summary>
        /// Accepts walls, floors, roofs and ceiling or floor elements; every other element is
        /// rejected in the picker.
        /// </summary>
        public bool AllowElement(Element elem)
        {
            if (elem is Wall) return true;
            else if (elem is Floor) return true;
            else if (elem is RoofType) return true;
            else if (elem is RoofBase) return true;
            else if (elem is CeilingAndFloor) return true;

            return false;
        }

        public bool AllowReference(Reference reference, XYZ position)
        {
            return false;
        }
    }
}
