using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Solveria;
using Solveria.Common;

namespace TalriTor.DoorOrientation
{
    /// <summary>How the door families were modelled: facing vector towards the swing side (SwingTop) or towards the other face (Face).</summary>
    public enum DoorCreated { SwingTop, Face }

    /// <summary>
    /// Writes each door's orientation (the left or right text of the settings) into the shared text parameter
    /// "Door Orientation" (group "Doors" of the add-in's shared parameter file), skipping the excepted families.
    /// </summary>
    public class DoorHandler
    {
        public static readonly Guid OrientationParamGuid = new Guid("545da01e-15c6-4deb-b389-8d60e3f76d5e");

        public InfoGenerator InfoGenerator { get; } = new InfoGenerator();

        public void UpdateAll(Document doc)
        {
            IList<ElementId> excepted = InfoGenerator.GetDoorReversedData(doc) ?? new List<ElementId>();
            DoorCreated variant = InfoGenerator.GetDoorCreatedData(doc);
            using (Transaction t = new Transaction(doc))
            {
                t.Start("SolveRia - Door orientation");
                if (!AddParam(doc))
                {
                    t.RollBack();
                    return;
                }
                foreach (FamilyInstance door in new FilteredElementCollector(doc).OfCategory(BuiltInCategory.OST_Doors).OfClass(typeof(FamilyInstance)))
                {
                    if (door.Symbol == null || excepted.Contains(door.Symbol.Family.Id)) continue;
                    door.get_Parameter(OrientationParamGuid)?.Set(IsLeft(door, variant) ? Properties.Settings.Default.LeftOrientation : Properties.Settings.Default.RightOrientation);
                }
                t.Commit();
            }
        }

        /// <summary>
        /// The family has its hinges at the HandOrientation end; FacingFlipped negates FacingOrientation, HandFlipped and
        /// Mirrored negate HandOrientation, so each of them swaps left and right.
        /// </summary>
        public static bool IsLeft(FamilyInstance door, DoorCreated variant)
        {
            // Left door: seen from the side it swings to (FacingOrientation for SwingTop, its opposite for Face) the hinges are on the left, i.e. (hand x swing side).Z > 0.
            return (door.HandOrientation.CrossProduct(door.FacingOrientation).Z > 0) == (variant == DoorCreated.SwingTop);
        }

        /// <summary>Binds the "Doors" group of the add-in's shared parameter file to doors as instance parameters, as CmdLayersTag binds its layer parameters.</summary>
        private bool AddParam(Document doc)
        {
            Application app = doc.Application;
            string revitSharedParamName = app.SharedParametersFilename;
            try
            {
                app.SharedParametersFilename = Solveria.Common.Settings.SharedParamTxt;
                DefinitionGroup group = app.OpenSharedParameterFile()?.Groups.FirstOrDefault(g => g.Name == "Doors");
                if (group == null)
                {
                    TaskDialog.Show(LocalizedStrings.Error, LocalizedStrings.ErrTxtParamNotFound);
                    return false;
                }
                CategorySet catSet = app.Create.NewCategorySet();
                catSet.Insert(doc.Settings.Categories[BuiltInCategory.OST_Doors]);
                foreach (Definition def in group.Definitions)
                {
                    doc.ParameterBindings.Insert(def, app.Create.NewInstanceBinding(catSet), GroupTypeId.Text);
                }
                return true;
            }
            finally
            {
                app.SharedParametersFilename = revitSharedParamName;
            }
        }
    }

    /// <summary>The door settings stored in the document: extensible storage on ProjectInformation.</summary>
    public class InfoGenerator
    {
        private static readonly Guid SchemaGuid = new Guid("13e615c2-9b7d-49e7-af16-7560e1faa842");

        private static Entity Read(Document doc) => UserDataStorage.ReadEntity(doc.ProjectInformation, SchemaGuid);

        /// <summary>The excepted door-family ids; null when nothing is stored.</summary>
        public IList<ElementId> GetDoorReversedData(Document doc) => Read(doc)?.Get<IList<ElementId>>("ExceptedFamilies");

        /// <summary>The stored variant; SwingTop (as Revit's own door families are modelled) when nothing is stored.</summary>
        public DoorCreated GetDoorCreatedData(Document doc) => (DoorCreated)(Read(doc)?.Get<int>("DoorCreated") ?? 0);

        public void SetDoorData(Document doc, IEnumerable<ElementId> ids, DoorCreated variant)
        {
            Entity entity = new Entity(UserDataStorage.GetSchema(SchemaGuid, "CalraliaDoorOrientation", b =>
            {
                b.AddArrayField("ExceptedFamilies", typeof(ElementId));
                b.AddSimpleField("DoorCreated", typeof(int));
            }));
            entity.Set<IList<ElementId>>("ExceptedFamilies", ids.ToList());
            entity.Set("DoorCreated", (int)variant);
            UserDataStorage.Modify(doc, "SolveRia - Door settings", () => doc.ProjectInformation.SetEntity(entity));
        }
    }
}
