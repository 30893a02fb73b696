using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Linq;
using MelroBex;
using Solveria;
using Solveria.Common.Objects;
using Solveria.Catalogues.Objects;
using Solveria.Common;
using TalriTor.Cadastre;
using System;

namespace TalriTor.Common
{
    /// <summary>
    /// Class handles import of incoming xml files
    /// </summary>
    public class ElementImportHandler
    {
        /// <summary>
        /// Method for importing / overwriting material
        /// </summary>
        /// <param name="app">Instatnce of revit application</param>
        /// <param name="material">Material object loaded from XML</param>
        internal void ImportMaterial(UIApplication app, Material material)
        {
            // The importer is disposed only after the catalogue is shown again, so the refresh
            // runs while it is still alive.
            using (var importer = new ElementImporter(app))
            {
                // Disposing the material here releases it once the import returns, including when
                // the import throws.
                using (material)
                {
                    // The second argument is passed as null; material import takes no extra
                    // context from this path.
                    importer.ImportMaterial(material, null);
                }
                App.mainApp.ShowCatalogue();
            }
        }

        /// <summary>
        /// Method for importing / overwriting RAL
        /// </summary>
        /// <param name="app">Instatnce of revit application</param>
        /// <param name="material">Material object loaded from XML</param>
        internal void ImportRALs(UIApplication app, Material material)
        {
            using (var importer = new ElementImporter(app))
            {
                // The material is disposed right after the palette import, before the importer
                // itself.
                using (material)
                {
                    importer.ImportPalette(material);
                }
            }
        // The catalogue is shown only after the importer has been disposed, unlike the material
        // import.
        App.mainApp.ShowCatalogue();
    }

        /// <summary>
        /// Method returns name of addon
        /// </summary>
        /// <returns>Name of addon in english</returns>
        public string GetName()
        {
            return "SolveRia element importer";
        }

        /// <summary>
        /// Method for importing sandwich
        /// </summary>
        /// <param name="app">Instatnce of revit application</param>
        /// <param name="sandwich">Sandwich object loaded from XML</param>
        internal void ImportSandwich(UIApplication app, Sandwich sandwich)
        {
            using (var importer = new ElementImporter(app))
            {
                using (sandwich)
                {
                    // Sandwich types outside Wall, Floor, Roof and Ceiling match no case, so
                    // nothing is imported for them and no error is raised.
                    switch (sandwich.SandwichType)
                    {
                        case SandwichType.Wall:
                            {
                                // The generic argument picks the Revit host type that the layered
                                // structure is created as.
                                importer.ImportSandwich<Autodesk.Revit.DB.WallType>(sandwich);
                                break;
                            }
                        case SandwichType.Floor:
                            {
                                importer.ImportSandwich<Autodesk.Revit.DB.FloorType>(sandwich); break;
                            }

                        case SandwichType.Roof:
                            {
                                importer.ImportSandwich<Autodesk.Revit.DB.RoofType>(sandwich); break;
                            }
                        case SandwichType.Ceiling:
                            {
                                importer.ImportSandwich<Autodesk.Revit.DB.CeilingType>(sandwich); break;
                            }
                    }

                }
            }
        }

        /// <summary>
        /// Method for importing Rfa
        /// </summary>
        /// <param name="app">Instatnce of revit application</param>
        /// <param name="family">Family object loaded from XML</param>
        internal void ImportObjects(UIApplication app, Family family)
        {
            using (var importer = new ElementImporter(app))
            {
                using (family)
                {
                    importer.ImportFamily(family);
                }
            }
        }

        /// <summary>
        /// Method for importing District/Site
        /// </summary>
        /// <param name="app">Instatnce of revit application</param>
        /// <param name="svg">Map file</param>
        /// <param name="txt">Terrain file</param>
        /// <param name="additionalFiles">Texture images</param>
        /// <param name="transformPoint">Transformation of the map</param>
        /// <param name="texturesGenerated">Terrain files already processed</param>
        internal void ImportCadastre(UIApplication app, string svg, string txt, IEnumerable<string> additionalFiles, MelroBex.Point2D transformPoint, ref List<string> texturesGenerated)
        {
            // Both generators are declared before the try block so that the finally block can
            // dispose whichever of them was created.
            MapGenerator districtMapGenerator = null;
            Catalogues.Commands.Cadastre.TerrainGenerator textureGenerator = null;
            var textureInfos = new List<MapGenerator.TextureImageInfo>();
            try
            {
                if (svg != null)
                {
                    districtMapGenerator = new MapGenerator(app.ActiveUIDocument.Document);
                    // Texture placement data found while drawing the map is collected into the
                    // list and used later by the terrain step.
                    districtMapGenerator.CreateMapGrouped(svg, app, transformPoint, ref textureInfos);
                } 

                // The terrain is built only once per text file, because the caller passes the same
                // list for every map file.
                if (txt != null && !texturesGenerated.Contains(txt))
                {
                    MapGenerator.TextureImageInfo textureData = null;
                    // When no map was drawn, or none reported texture data, the terrain is
                    // generated with null texture data.
                    if (textureInfos.Count > 0)
                    {
                        textureData = textureInfos[0];
                    }

                    // The last supplied image is taken as the terrain texture; an empty sequence
                    // makes Last throw.
                    var imageFile = additionalFiles.Last();
                    
                    // The file is recorded before generation, so a failed run is not retried for
                    // later maps in the same batch.
                    texturesGenerated.Add(txt);
                    textureGenerator = new Catalogues.Commands.Cadastre.TerrainGenerator(app.ActiveUIDocument.Document, app);
                    textureGenerator.Generate(txt, imageFile, textureData);
                }

                App.mainApp.ShowCatalogue();
            }
            catch (Exception ex)
            {
                // The map progress form is closed before the dialog, so the dialog is not hidden
                // behind it.
                districtMapGenerator?.DestroyProgressForm();

                // Alert the user about the failure
                TaskDialog mainDialog = new TaskDialog(LocalizedStrings.Error);
                mainDialog.MainInstruction = ex.Message;
                mainDialog.MainIcon = TaskDialogIcon.TaskDialogIconWarning;
                mainDialog.Show();
                // The exception is shown to the user and then passed on, so the caller stops
                // processing the remaining files.
                throw ex;

            }
            finally
            {
                districtMapGenerator?.Dispose();
                textureGenerator?.Dispose();
            }
        }



        /// <summary>
        /// Method for importing detail
        /// </summary>
        /// <param name="app">Instatnce of revit application</param>
        /// <param name="detail">Detail object loaded from XML</param>
        internal void ImportDetail(UIApplication app, Detail detail)
        {
            using (var importer = new ElementImporter(app))
            {
                using (detail)
                {
                    importer.GenerateDetail(app, detail );
                }
            }
        }

    }
}
