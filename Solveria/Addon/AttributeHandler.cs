/*
 * Serves building material, object (family), sandwich (compound host type) and story (level)
 * attributes from the active Revit document to the MelroBex attribute handler base. The four
 * public request overrides pass their work to RevitEvent as a callback that receives a
 * UIApplication, store it in App, and only then call the base implementation. The Get/List/Set
 * interface methods below all read App.ActiveUIDocument, so they depend on App having been set by
 * one of those callbacks. Ids travel as strings on both sides: List methods emit ElementId strings
 * and the Get/Set methods resolve info.BT_ElementId() back to a document element.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Solveria.Common;
using MelroBex.Handlers.Attribute;
using MelroBex.UserData;
using Newtonsoft.Json.Linq;

namespace Solveria.Addon
{
    /// <summary>
    /// One instance implements all four attribute interfaces, so the Get*Handler overrides return
    /// this and every interface method shares the same App value.
    /// </summary>
    public class AttributeHandler : MelroBex.Handlers.Attribute.AttributeHandler, MelroBex.Handlers.Attribute.IBuildingMaterialHandler, MelroBex.Handlers.Attribute.IObjectHandler, MelroBex.Handlers.Attribute.ISandwichHandler, MelroBex.Handlers.Attribute.IStoryHandler
    {
        /// <summary>
        /// Assigned inside each RevitEvent callback; null until the first request has run, and
        /// every interface method dereferences it without a check.
        /// </summary>
        public UIApplication App { get; set; }

        public AttributeHandler()
        {
        }

        public override void HandleAttribute(MelroBex.Handlers.AttributeType attributeType, string attributeId,
            MelroBex.Handlers.AttributeProperty properties, out JObject aTarget)
        {
            // The callback's return value comes back through the out parameter, so aTarget is the
            // JObject the base produced inside the callback.
            RevitEvent.Raise((UIApplication app) =>
            {
                App = app;
                base.HandleAttribute(attributeType, attributeId, properties, out JObject target);
                return target;
            }, out aTarget);
        }

        public override void HandleAttributes(MelroBex.Handlers.AttributeType attributeType, MelroBex.Handlers.AttributeProperty properties,
            out JObject aTarget)
        {
            RevitEvent.Raise((UIApplication app) =>
            {
                App = app;
                base.HandleAttributes(attributeType, properties, out JObject target);
                return target;
            }, out aTarget);
        }

        public override void HandleSetAttribute(MelroBex.Handlers.AttributeType type, string attributeId, JObject aData)
        {
            RevitEvent.RaiseSync((UIApplication app) =>
            {
                App = app;
                base.HandleSetAttribute(type, attributeId, aData);
            });
        }

        /// <summary>
        /// A ref parameter cannot be captured by a lambda in C#, so the value is copied into a
        /// local, passed by ref to the base inside the callback, and copied back afterwards.
        /// </summary>
        public override void GetAttributeUserData(MelroBex.Handlers.AttributeType type, string attributeId, ref SolveriaUserData userData)
        {
            SolveriaUserData input = userData;
            RevitEvent.RaiseSync((UIApplication app) =>
            {
                App = app;
                base.GetAttributeUserData(type, attributeId, ref input);
            });
            // Writes back whatever the base assigned to input; this only reflects the base's
            // result if RaiseSync has finished running the callback by this point.
            userData = input;
        }

        public override void SetAttributeUserData(MelroBex.Handlers.AttributeType type, string attributeId, SolveriaUserData userData)
        {
            RevitEvent.RaiseSync((UIApplication app) =>
            {
                App = app;
                base.SetAttributeUserData(type, attributeId, userData);
            });
        }

        /// <summary>
        /// This and the three overrides below return this rather than a new object, so App stays
        /// shared across the handlers.
        /// </summary>
        public override MelroBex.Handlers.Attribute.IBuildingMaterialHandler GetBuildingMaterialHandler()
        {
            return this;
        }

        public override MelroBex.Handlers.Attribute.IObjectHandler GetObjectHandler()
        {
            return this;
        }

        public override MelroBex.Handlers.Attribute.ISandwichHandler GetSandwichHandler()
        {
            return this;
        }

        public override MelroBex.Handlers.Attribute.IStoryHandler GetStoryHandler()
        {
            return this;
        }

        /// <summary>
        /// Fills the info passed in: Name always, attributes and userData only when the caller
        /// supplied those objects. It throws when the id resolves to nothing or to an element that
        /// is not a Material. The material is disposed when the using block ends.
        /// </summary>
        public void GetBuildingMaterialInfo(ref MelroBex.Handlers.Attribute.BuildingMaterialInfo info)
        {
            using (Autodesk.Revit.DB.Material material = App.ActiveUIDocument.Document.GetElement(info.BT_ElementId()) as Autodesk.Revit.DB.Material)
            {
                if (material == null)
                {
                    throw new Exception();
                }

                info.Name = material.Name;
                if (info.attributes != null)
                {
                    info.attributes.Manufacturer = material.BT_GetManufacturer();
                    info.attributes.Description = material.BT_GetDescription();
                }

                if (info.userData != null)
                {
                    // User data is read from the material through UserDataStorage and copied into
                    // info.userData with Set.
                    UserDataStorage udata = new UserDataStorage(App.ActiveUIDocument.Document);
                    info.userData.Set(udata.ReadData(material));
                }
            }
        }

        /// <summary>
        /// This is an iterator, so the collector is created and App is read only when enumeration
        /// starts, not when the method is called. The collector is disposed when enumeration ends
        /// or the enumerator is disposed.
        /// </summary>
        public IEnumerable<string> ListBuildingMaterials()
        {
            using (FilteredElementCollector col = new FilteredElementCollector(App.ActiveUIDocument.Document))
            {
                IEnumerable<ElementId> materialIds = col.WhereElementIsNotElementType().OfClass(typeof(Material)).ToElementIds().Where(x => x != ElementId.InvalidElementId);
                foreach (ElementId elementId in materialIds)
                {
                    yield return elementId.ToString();
                }
            }
        }

        /// <summary>
        /// Accepts either a Family or a FamilySymbol id. A symbol is swapped for its family, and
        /// the symbol is kept so its name can be appended. Example: family "Door" with symbol "D1"
        /// gives "Door - D1". Any other element type throws "Object not found".
        /// </summary>
        public void GetObjectInfo(ref MelroBex.Handlers.Attribute.ObjectInfo info)
        {
            Autodesk.Revit.DB.Element element = App.ActiveUIDocument.Document.GetElement(info.BT_ElementId());
            FamilySymbol familySymbol = null;
            if (element is FamilySymbol fs)
            {
                element = fs.Family;
                familySymbol = fs;
            }

            if (!(element is Family family))
            {
                throw new Exception("Object not found");
            }

            using (family)
            {
                info.Name = family.Name;
                if (familySymbol != null)
                {
                    info.Name += " - " + familySymbol.Name;
                }

                if (info.attributes != null)
                {
                    info.attributes.Manufacturer = family.BT_GetManufacturer();
                    info.attributes.Description = family.BT_GetDescription();
                    // The family's category id is compared to three built-in categories; any other
                    // category, including structural columns or furniture, maps to Generic.
                    if (family.FamilyCategory.Id.IntegerValue == (int)BuiltInCategory.OST_Doors)
                    {
                        info.attributes.ObjectType = ObjectType.Door;
                    }
                    else if (family.FamilyCategory.Id.IntegerValue == (int)BuiltInCategory.OST_Windows)
                    {
                        info.attributes.ObjectType = ObjectType.Window;
                    }
                    else if (family.FamilyCategory.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming)
                    {
                        info.attributes.ObjectType = ObjectType.StructuralFraming;
                    }
                    else
                    {
                        info.attributes.ObjectType = ObjectType.Generic;
                    }

                    // Every symbol of the family is listed, not only the one requested. Names are
                    // appended, so Symbols must already be non-null, and names already in the list
                    // stay there.
                    foreach (ElementId symbolId in family.GetFamilySymbolIds())
                    {
                        FamilySymbol symbol = App.ActiveUIDocument.Document.GetElement(symbolId) as FamilySymbol;
                        info.attributes.Symbols.Add(symbol.Name);
                    }
                }

                if (info.userData != null)
                {
                    UserDataStorage udata = new UserDataStorage(App.ActiveUIDocument.Document);
                    info.userData.Set(udata.ReadData(family));
                }
            }
        }

        public IEnumerable<string> ListObjects()
        {
            using (FilteredElementCollector col = new FilteredElementCollector(App.ActiveUIDocument.Document))
            {
                IEnumerable<ElementId> familyIds = col.WhereElementIsNotElementType().OfClass(typeof(Family)).ToElementIds().Where(x => x != ElementId.InvalidElementId);
                foreach (ElementId elementId in familyIds)
                {
                    yield return elementId.ToString();
                }

            }
        }

        /// <summary>
        /// HostObjAttributes covers the wall, roof, ceiling and floor types listed by
        /// ListSandwiches. Layers are read from the type's compound structure, and types without
        /// one leave Layers empty. It throws when the element is missing or is not a
        /// HostObjAttributes.
        /// </summary>
        public void GetSandwichInfo(ref MelroBex.Handlers.Attribute.SandwichInfo info)
        {
            using (HostObjAttributes sandwich = App.ActiveUIDocument.Document.GetElement(info.BT_ElementId()) as HostObjAttributes)
            {
                if (sandwich == null)
                {
                    throw new Exception();
                }

                info.Name = sandwich.Name;
                if (info.attributes != null)
                {
                    info.attributes.Manufacturer = sandwich.BT_GetManufacturer();
                    info.attributes.Description = sandwich.BT_GetDescription();
                    // Existing entries are kept, so calling this twice on the same info appends
                    // the layers twice.
                    if (info.attributes.Layers == null)
                    {
                        info.attributes.Layers = new List<SandwichLayer>();
                    }

                    using (CompoundStructure cs = sandwich.GetCompoundStructure())
                    {
                        if (cs != null)
                        {
                            IList<CompoundStructureLayer> llist = cs.GetLayers();
                            // Layer indices run from the order returned by GetLayers, and the core
                            // range is inclusive at both ends.
                            int laCoreStart = cs.GetFirstCoreLayerIndex();
                            int laCoreEnd = cs.GetLastCoreLayerIndex();
                            int index = 0;
                            foreach (CompoundStructureLayer lay in llist)
                            {
                                // Flags combine two tests. Example: layers [Finish1, Structure,
                                // Finish2] with core 1..1 give Variable, Core, Variable. The
                                // literal 0 is the empty LayerFlags value, since C# converts the
                                // constant 0 to any enum.
                                info.attributes.Layers.Add(new SandwichLayer()
                                {
                                    BuildingMaterial = lay.MaterialId.ToString(),
                                    Thickness = lay.BT_WidthInMeters(),
                                    Flags = (index >= laCoreStart && index <= laCoreEnd ? LayerFlags.Core : LayerFlags.None) | ((lay.Function == MaterialFunctionAssignment.Finish1 || lay.Function == MaterialFunctionAssignment.Finish2) ? LayerFlags.Variable : 0)
                                });
                                index++;
                            }
                        }
                    }
                }

                if (info.userData != null)
                {
                    UserDataStorage udata = new UserDataStorage(App.ActiveUIDocument.Document);
                    info.userData.Set(udata.ReadData(sandwich));
                }
            }
        }

        /// <summary>
        /// Unlike the material and object lists, this collects element types
        /// (WhereElementIsElementType), matching any of the four host type classes through one
        /// multiclass filter.
        /// </summary>
        public IEnumerable<string> ListSandwiches()
        {
            using (FilteredElementCollector col = new FilteredElementCollector(App.ActiveUIDocument.Document))
            {
                List<Type> types = new List<Type>()
                {
                    typeof(WallType),
                    typeof(RoofType),
                    typeof(CeilingType),
                    typeof(FloorType)
                };

                using (ElementFilter filter = new ElementMulticlassFilter(types))
                {
                    IEnumerable<ElementId> typeIds = col.WhereElementIsElementType().WherePasses(filter).ToElementIds().Where(x => x != ElementId.InvalidElementId);
                    foreach (ElementId elementId in typeIds)
                    {
                        yield return elementId.ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Writes info.userData serialized with ToString onto the material, then imports its
        /// property sets only when there is at least one. Nothing is written when userData is null,
        /// but a missing material still throws.
        /// </summary>
        public void SetBuildingMaterialInfo(MelroBex.Handlers.Attribute.BuildingMaterialInfo info)
        {
            using (Autodesk.Revit.DB.Material material = App.ActiveUIDocument.Document.GetElement(info.BT_ElementId()) as Autodesk.Revit.DB.Material)
            {
                if (material == null)
                {
                    throw new Exception();
                }

                if (info.userData != null)
                {
                    var doc = App.ActiveUIDocument.Document;
                    UserDataStorage udata = new UserDataStorage(doc);
                    udata.WriteData(material, info.userData.ToString());
                    var pset = info.userData.GetPropertySets();
                    if (pset != null && pset.Count() > 0)
                    {
                        using (ImportCommon import = new ImportCommon(App))
                        {
                            import.ImportPsetProperties(doc, material, pset, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only a Family id is accepted here; a FamilySymbol id throws, even though GetObjectInfo
        /// accepts one. Only the serialized user data is written, and no property sets are
        /// imported.
        /// </summary>
        public void SetObjectInfo(MelroBex.Handlers.Attribute.ObjectInfo info)
        {
            Autodesk.Revit.DB.Element element = App.ActiveUIDocument.Document.GetElement(info.BT_ElementId());
            if (!(element is Family family))
            {
                throw new Exception();
            }

            using (family)
            {
                if (info.userData != null)
                {
                    UserDataStorage udata = new UserDataStorage(App.ActiveUIDocument.Document);
                    udata.WriteData(family, info.userData.ToString());
                }
            }
        }

        /// <summary>
        /// Same steps as SetBuildingMaterialInfo, applied to a host type, with false rather than
        /// true as the last ImportPsetProperties argument.
        /// </summary>
        public void SetSandwichInfo(SandwichInfo info)
        {
            using (HostObjAttributes sandwich = App.ActiveUIDocument.Document.GetElement(info.BT_ElementId()) as HostObjAttributes)
            {
                if (sandwich == null)
                {
                    throw new Exception();
                }

                if (info.userData != null)
                {
                    var doc = App.ActiveUIDocument.Document;
                    UserDataStorage udata = new UserDataStorage(doc);
                    udata.WriteData(sandwich, info.userData.ToString());
                    var pset = info.userData.GetPropertySets();
                    if (pset != null && pset.Count() > 0)
                    {
                        using (ImportCommon import = new ImportCommon(App))
                        {
                            import.ImportPsetProperties(doc, sandwich, pset, false);
                        }
                    }
                }

            }
        }
        #region IStoryHandler

        /// <summary>
        /// An explicit interface implementation, so it is reachable only through an IStoryHandler
        /// reference such as the one GetStoryHandler returns.
        /// </summary>
        void IStoryHandler.GetStoryInfo(ref StoryInfo info)
        {
            using (Autodesk.Revit.DB.Level level = App.ActiveUIDocument.Document.GetElement(info.BT_ElementId()) as Autodesk.Revit.DB.Level)
            {
                if (level == null)
                {
                    throw new Exception();
                }

                info.Name = level.Name;
                info.Height = level.BT_LevelHeight();
                // Level.ProjectElevation is in Revit internal units (feet) and is converted to
                // meters; Height comes from the BT_LevelHeight extension.
                info.Level = Utils.ConvertToMeters(level.ProjectElevation);
            }
        }

        /// <summary>
        /// Collects every Level and emits its id as a string. Unlike the other lists, it applies no
        /// element-type or invalid-id filter.
        /// </summary>
        IEnumerable<string> IStoryHandler.ListStories()
        {
            using (FilteredElementCollector col = new FilteredElementCollector(App.ActiveUIDocument.Document))
            {
                ICollection<ElementId> levelIds = col.OfClass(typeof(Level)).ToElementIds();
                foreach (ElementId elementId in levelIds)
                {
                    yield return elementId.ToString();
                }
            }
        }

        /// <summary>
        /// Story data is read-only; any attempt to set it throws NotSupportedException.
        /// </summary>
        public void SetStoryInfo(StoryInfo info)
        {
            throw new NotSupportedException();
        }
        #endregion

    }
}
