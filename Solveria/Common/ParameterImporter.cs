using System;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace Solveria.Common
{
    /// <summary>
    /// Binds shared-parameter definitions to categories of a project. The definitions go to a shared parameter
    /// file (the given one, or a temporary one); the application's own file is put back in Dispose.
    /// </summary>
    public class ParameterImporter : IDisposable
    {
        private readonly Autodesk.Revit.ApplicationServices.Application app;
        private readonly string previousFile;
        private readonly string tempFile;
        private readonly DefinitionFile definitionFile;

        public ParameterImporter(UIApplication uiApp, string sharedParameterFile)
        {
            app = uiApp.Application;
            previousFile = app.SharedParametersFilename;
            if (sharedParameterFile == null)
            {
                sharedParameterFile = tempFile = Path.Combine(Path.GetTempPath(), "SolveRia_" + Guid.NewGuid().ToString("N") + ".txt");
                File.WriteAllText(sharedParameterFile, "");
            }
            app.SharedParametersFilename = sharedParameterFile;
            definitionFile = app.OpenSharedParameterFile();
        }

        /// <summary>
        /// Creates (or reuses) the definition with this GUID and binds it, as an instance or type parameter, to the
        /// category in the given parameter group. Needs an open transaction.
        /// </summary>
        public void AddDefinitionToProject(Document doc, Category category, string name, string guid, string description,
            ForgeTypeId dataType, bool isInstance, ForgeTypeId group, bool hideWhenNoValue)
        {
            DefinitionGroup defGroup = definitionFile.Groups.get_Item("SolveRia") ?? definitionFile.Groups.Create("SolveRia");
            Definition definition = defGroup.Definitions.OfType<ExternalDefinition>().FirstOrDefault(d => d.GUID == new Guid(guid))
                ?? defGroup.Definitions.Create(new ExternalDefinitionCreationOptions(name, dataType)
                {
                    GUID = new Guid(guid),
                    Description = description,
                    HideWhenNoValue = hideWhenNoValue
                });

            CategorySet categories = app.Create.NewCategorySet();
            categories.Insert(category);
            Binding binding = isInstance ? (Binding)app.Create.NewInstanceBinding(categories) : app.Create.NewTypeBinding(categories);
            if (!doc.ParameterBindings.Insert(definition, binding, group))
                doc.ParameterBindings.ReInsert(definition, binding, group);
        }

        public void Dispose()
        {
            app.SharedParametersFilename = previousFile ?? "";
            if (tempFile != null) File.Delete(tempFile);
        }
    }
}
