using Autodesk.Revit.DB.Visual;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using TalriTor.Common;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using TalriTor.Cadastre;
using Solveria;
using Solveria.Common;
using Document = Autodesk.Revit.DB.Document;
using System.Drawing;

namespace TalriTor.Catalogues.Commands.Cadastre
{
    /// <summary>
    /// Builds a terrain surface from a point file and drapes a texture material over it. Dispose
    /// holds no resources, so the using pattern only scopes the instance.
    /// </summary>
    public class TerrainGenerator : IDisposable
    {
        private UIApplication uiApp;
        private Document doc;

        public TerrainGenerator(Document doc, UIApplication uiApp)
        {
            this.uiApp = uiApp;
            this.doc = doc;
        }

        /// <summary>
        /// Two transactions run in order: the first creates the surface, material and texture
        /// mapping, and the second edits the duplicated appearance asset by name. The second finds
        /// nothing when no asset named materialName + "_Appearance" exists.
        /// </summary>
        public void Generate(string fileName, string texturePath, TalriTor.Cadastre.MapGenerator.TextureImageInfo textureImageInfo)
        {
            ProjectPosition position = doc.ActiveProjectLocation.GetProjectPosition(XYZ.Zero);
            double rotationAngle = position.Angle;
            // The project position angle is undone with a negative rotation about Z, so the points
            // land in the model's unrotated frame before the surface is created.
            Transform rotationTransform = Transform.CreateRotation(XYZ.BasisZ, -rotationAngle);
            // The texture file name without extension is the material name, so two textures with
            // the same base name in different folders share one material.
            string materialName = System.IO.Path.GetFileNameWithoutExtension(texturePath);

            Document appearanceDoc = null;
            using (Transaction t = new Transaction(doc))
            {
                t.Start("BT Generating of Topography Surface");
                List<XYZ> points = GetPointsFromFile(fileName, rotationTransform).ToList();
                // The points are materialized into a list first because the scale and offset
                // calculation enumerates them again, and the reader is lazy.
                TopographySurface topoSurface = TopographySurface.Create(doc, points);
                var xScale = 0.0;
                var yScale = 0.0;
                var offsetX = 0.0;
                var offsetY = 0.0;

                // With no texture info the surface is created untextured and the scales and
                // offsets stay zero.
                if (textureImageInfo != null)
                {
                    string appearanceFile = Solveria.Common.Settings.OrthoDefaultAppearence;

                    CalculateTextureScalesAndPositions(points,texturePath, textureImageInfo, out xScale, out yScale, out offsetX, out offsetY);
                    // This checks the point file, not the texture path, so a missing texture
                    // surfaces later as an exception from the image loader.
                    if (File.Exists(fileName))
                    {
                        ElementId appearanceId = GetRenderAppearance(doc, ref appearanceDoc, "AS04_CIHLA_01_CERVENA", appearanceFile, materialName);
                        ApplyTextureToTopography(topoSurface, appearanceId, texturePath, textureImageInfo, offsetX, offsetY, xScale, yScale);
                    }
                }

                t.Commit();
            }
            // The template project opened for its appearance is closed once the copy is committed.
            appearanceDoc?.Close(false);

            // Manually adjust properties of apperance asset
            string description = "BT Ortho";
            string keyword = "";

            using (Transaction transaction = new Transaction(doc, "Modify Appearance Asset Properties"))
            {
                transaction.Start();
                // Find the appearance asset by name
                FilteredElementCollector collector = new FilteredElementCollector(doc);
                AppearanceAssetElement appearanceAsset = collector.OfClass(typeof(AppearanceAssetElement))
                                                             .Cast<AppearanceAssetElement>()
                                                             .FirstOrDefault(a => a.Name == materialName + "_Appearance");

                if (appearanceAsset != null)
                {
                    ModifyAppearanceAssetProperties(appearanceAsset, description, keyword); 
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Only properties named exactly "description" or "keyword" that are string properties are
        /// rewritten. All other properties are left untouched.
        /// </summary>
        private void ModifyAppearanceAssetProperties(AppearanceAssetElement appearanceAsset, string descriptionValue, string keywordValue)
        {
            using (AppearanceAssetEditScope editScope = new AppearanceAssetEditScope(appearanceAsset.Document))
            {
                Asset editableAsset = editScope.Start(appearanceAsset.Id);

                // Debug: Print the name of the appearance asset being edited
                System.Diagnostics.Debug.WriteLine("Modifying appearance asset: " + appearanceAsset.Name);

                // Iterate through the properties to find and modify the description and keyword properties
                for (int i = 0; i < editableAsset.Size; i++)
                {
                    AssetProperty property = editableAsset[i];

                    if (property.Name == "description")
                    {
                        AssetPropertyString descriptionProperty = property as AssetPropertyString;
                        if (descriptionProperty != null)
                        {
                            ValidateAndSetAssetPropertyString(descriptionProperty, descriptionValue);
                        }
                    }
                    else if (property.Name == "keyword")
                    {
                        AssetPropertyString keywordProperty = property as AssetPropertyString;
                        if (keywordProperty != null)
                        {
                            ValidateAndSetAssetPropertyString(keywordProperty, keywordValue);
                        }
                    }
                }

                // The asset edits only persist if this commit runs inside the caller's open
                // transaction.
                editScope.Commit(true);
            }
        }

        /// <summary>
        /// Get coordiantes from file
        /// </summary>
        /// <param name="file"></param>
        /// <param name="transformation"></param>
        /// <returns></returns>
        private IEnumerable<XYZ> GetPointsFromFile(string file, Transform transformation)
        {
            // The file is read lazily, so it must stay readable until the caller finishes
            // enumerating.
            IEnumerable<string> lines = File.ReadLines(file);

            foreach (string line in lines)
            {
                if (!string.IsNullOrEmpty(line))
                {
                    // Each non-empty line needs at least three comma-separated numbers in meters,
                    // in invariant culture. Fewer fields throw an index exception, and extra
                    // fields are ignored.
                    string[] split = line.Split(',');// Coordinates are in Meters

                    // Each point is converted to feet first and then rotated about the origin,
                    // matching the transform built in Generate.
                    yield return transformation.OfPoint(new XYZ(
                      Utils.ConvertMetersToFeet(Convert.ToDouble(split[0], CultureInfo.InvariantCulture)),
                      Utils.ConvertMetersToFeet(Convert.ToDouble(split[1], CultureInfo.InvariantCulture)),
                      Utils.ConvertMetersToFeet(Convert.ToDouble(split[2], CultureInfo.InvariantCulture))
                    ));
                }
            }
        }

        private void ApplyTextureToTopography(TopographySurface topoSurface, ElementId appearanceId, string texturePath, 
            TalriTor.Cadastre.MapGenerator.TextureImageInfo textureImageInfo, double offsetXInches, double offsetYInches, 
            double xScale, double yScale)

        {
            Material material = CreateOrGetMaterial(texturePath, appearanceId, textureImageInfo.RotationAngleRad, xScale, yScale, offsetXInches, offsetYInches);

            // Assign the material to the topography surface
            ElementId materialId = material.Id;
            // The surface takes the material through its material parameter, so the material must
            // exist before this call.
            topoSurface.get_Parameter(BuiltInParameter.MATERIAL_ID_PARAM).Set(materialId);
        }

        /// <summary>
        /// Duplicate type names found during the copy are resolved by the supplied handler, not by
        /// the API default.
        /// </summary>
        public static ICollection<ElementId> CopyElements(
        Document sourceDoc,
        Document targetDoc,
        ICollection<ElementId> elements)
        {
            ICollection<ElementId> res;

            CopyPasteOptions copyPasteOptions = new CopyPasteOptions();
            copyPasteOptions.SetDuplicateTypeNamesHandler(new TalriTor.Common.TransferHandler());
            res = ElementTransformUtils.CopyElements(sourceDoc, elements, targetDoc,
              null, copyPasteOptions);
            return res;
        }

        /// <summary>
        /// Returns the asset already in the target document when one matches requestedName.
        /// Otherwise it copies appearanceName from the template file and renames the copy to
        /// requestedName. The opened template document is handed back through appearanceDoc, and
        /// this method does not close it.
        /// </summary>
        private ElementId GetRenderAppearance(Document targetDoc, ref Document appearanceDoc, string appearanceName, string appearanceFile, string requestedName)
        {
            AppearanceAssetElement appearanceAsset = AppearanceAssetElement.GetAppearanceAssetElementByName(targetDoc, requestedName);

            if (appearanceAsset == null)
            {
                if (appearanceFile != null)
                {
                    // the material doesn't exist in the current project
                    // so copy it from appearanceFile project
                    if (!File.Exists(appearanceFile)) throw new Exception(string.Format("{0}:\n {1}", LocalizedStrings.ErrProjectNotFound, appearanceFile));
                    appearanceDoc = uiApp.Application.OpenDocumentFile(appearanceFile);
                    appearanceAsset
                      = AppearanceAssetElement.GetAppearanceAssetElementByName(
                        appearanceDoc, appearanceName);

                    if (appearanceAsset == null) throw new Exception(string.Format("{0}:\n {1}", LocalizedStrings.ErrMaterialNotFound, appearanceName));

                    ICollection<ElementId> elemsToCopy
                      = new List<ElementId>() { appearanceAsset.Id };
                    ICollection<ElementId> copies = CopyElements(
                      appearanceDoc, targetDoc, elemsToCopy);
                    ElementId copied = copies.FirstOrDefault();
                    // The rename is skipped when the copy yields an invalid id.
                    if (copied != ElementId.InvalidElementId && appearanceName != null)
                    {
                        // rename the copied material asset
                        targetDoc.GetElement(copied).Name = requestedName;
                    }
                    return copied;
                }
                else
                {
                    // no appearanceFile specified
                    // return "no valid assetId" code.
                    return ElementId.InvalidElementId;
                }
            }
            else
            {
                // the material exists in the current doc
                // so return the AssetId
                return appearanceAsset.Id;
            }
        }

        /// <summary>
        /// An invalid value throws and aborts the caller. A failure while setting a valid value is
        /// only logged, and the old value stays.
        /// </summary>
        private void ValidateAndSetAssetPropertyString(AssetPropertyString assetPropertyString, string newValue)
        {
            Debug.WriteLine($"Setting property '{assetPropertyString.Name}' from '{assetPropertyString.Value}' to '{newValue}'");

            if (assetPropertyString.IsValidValue(newValue))
            {
                try
                {
                    assetPropertyString.Value = newValue;
                    Debug.WriteLine($"Successfully set property '{assetPropertyString.Name}' to '{newValue}'");
                }
                catch (Exception ex)
                {
                    Debug.WriteLine($"Failed to set property '{assetPropertyString.Name}' to '{newValue}': {ex.Message}");
                }
            }
            else
            {
                string message = $"The input value '{newValue}' is invalid for the property '{assetPropertyString.Name}'.";
                Debug.WriteLine(message);
                throw new ArgumentException(message);
            }
        }

        /// <summary>
        /// An existing material with this name is updated in place. A new material gets its own
        /// duplicated appearance, so editing the texture never alters the template asset.
        /// </summary>
        private Material CreateOrGetMaterial(string texturePath, ElementId appearanceId, double rotation, double scaleX, double scaleY, double offsetXInches, double offsetYInches)
        {
            string materialName = Path.GetFileNameWithoutExtension(texturePath);

            FilteredElementCollector materialCollector = new FilteredElementCollector(doc);
            Material existingMaterial = materialCollector.OfClass(typeof(Material))
                                            .Cast<Material>()
                                            .FirstOrDefault(m => m.Name == materialName);

            AppearanceAssetElement appearanceAsset=null;

            if (existingMaterial == null)
            {
                ElementId materialId = Material.Create(doc, materialName);
                existingMaterial = doc.GetElement(materialId) as Material;

                AppearanceAssetElement renderAppearanceAsset = doc.GetElement(appearanceId) as AppearanceAssetElement;

                // Duplicate the render appearance asset and assign it to the material
                appearanceAsset = renderAppearanceAsset.Duplicate(materialName + "_Appearance");
                existingMaterial.AppearanceAssetId = appearanceAsset.Id;

                // Set texture properties
                using (AppearanceAssetEditScope scope = new AppearanceAssetEditScope(doc))
                {
                    Asset assetToEdit = scope.Start(appearanceAsset.Id);

                    // Find the property of the asset to edit
                    AssetProperty diffuseProperty = assetToEdit.FindByName("generic_diffuse");

                    if (diffuseProperty != null)
                    {
                        Autodesk.Revit.DB.Visual.Asset connectedAsset = diffuseProperty.GetConnectedProperty(0) as Autodesk.Revit.DB.Visual.Asset;

                        // Texture settings are applied only when the diffuse slot holds a bitmap
                        // asset. Any other connection leaves the material without the photo.
                        if (connectedAsset != null && connectedAsset.Name == "UnifiedBitmapSchema")
                        {
                            // Print the names of all connected asset properties for debugging.
                            PrintConnectedAssetNames(connectedAsset);

                            var texture = connectedAsset.FindByName(UnifiedBitmap.UnifiedbitmapBitmap) as AssetPropertyString;

                            // The path is set only when the property accepts it. Otherwise the
                            // template's bitmap stays in place.
                            if (texture != null && texture.IsValidValue(texturePath))
                            {
                                texture.Value = texturePath;
                            }

                            // Set texture rotation, offset, and scale
                            SetTextureScaleAndOffset(connectedAsset, rotation, offsetXInches, offsetYInches, scaleX, scaleY);
                        }
                    }
                    scope.Commit(true);
                }
            }
            else
            {
                // Update the existing texture
                ElementId appearanceAssetId = existingMaterial.AppearanceAssetId;
                UpdateTextureInAppearanceAsset(appearanceAssetId, texturePath, rotation, offsetXInches, offsetYInches, scaleX, scaleY);
            }

            return existingMaterial;
        }

        /// <summary>
        /// Print the names of all connected asset properties for debugging.
        /// </summary>
        /// <param name="asset"></param>
        /// <returns></returns>
        private string PrintConnectedAssetNames(Autodesk.Revit.DB.Visual.Asset asset)
        {
            List<string> propAssetNames = new List<string>();

            for (int i = 0; i < asset.Size; i++)
            {
                AssetProperty assetProperty = asset[i];
                propAssetNames.Add("assetProperty.Name:" + assetProperty.Name);
                if (assetProperty.NumberOfConnectedProperties > 0)
                {
                    IList<AssetProperty> connectedProperties = assetProperty.GetAllConnectedProperties();
                    foreach (AssetProperty connectedProperty in connectedProperties)
                    {
                        propAssetNames.Add("connectedProperty.Name:" + connectedProperty.Name);
                    }
                }
            }
            return String.Join(", ", propAssetNames);
        }

        /// <summary>
        /// Updates an existing texture in an appearance asset by modifying its properties based on provided parameters.
        /// </summary>
        /// <param name="appearanceAssetId">The <see cref="ElementId"/> of the appearance asset to update.</param>
        /// <param name="texturePath">The path to the new texture file.</param>
        /// <param name="rotation">The rotation angle to apply to the texture.</param>
        /// <param name="offsetXInches">The X offset in inches for the texture.</param>
        /// <param name="offsetYInches">The Y offset in inches for the texture.</param>
        /// <param name="scaleX">The X scale factor to apply to the texture.</param>
        /// <param name="scaleY">The Y scale factor to apply to the texture.</param>
        /// <remarks>
        /// This method retrieves the specified appearance asset element by its ID, and then uses an 
        /// <see cref="AppearanceAssetEditScope"/> to start editing its asset. It finds the diffuse property 
        /// and updates the texture path, rotation, offset, and scale using the provided parameters.
        /// </remarks>
        /// <example>
        /// <code>
        /// UpdateTextureInAppearanceAsset(appearanceAssetId, "path/to/texture.png", 15.0, 1.0, 2.0, 1.5, 1.5);
        /// </code>
        /// </example>
        /// <returns>This method does not return any value.</returns>
        private void UpdateTextureInAppearanceAsset(ElementId appearanceAssetId, string texturePath, double rotation, double offsetXInches, double offsetYInches, double scaleX, double scaleY)
        {
            AppearanceAssetElement appearanceAssetElement = doc.GetElement(appearanceAssetId) as AppearanceAssetElement;

            using (AppearanceAssetEditScope scope = new AppearanceAssetEditScope(doc))
            {
                Asset assetToEdit = scope.Start(appearanceAssetElement.Id);
                AssetProperty diffuseProperty = assetToEdit.FindByName("generic_diffuse");

                if (diffuseProperty != null)
                {
                    Autodesk.Revit.DB.Visual.Asset connectedAsset = diffuseProperty.GetConnectedProperty(0) as Autodesk.Revit.DB.Visual.Asset;
                    if (connectedAsset != null && connectedAsset.Name == "UnifiedBitmapSchema")
                    {
                        // Print the names of all connected asset properties for debugging.
                        PrintConnectedAssetNames(connectedAsset);

                        var texture = connectedAsset.FindByName(UnifiedBitmap.UnifiedbitmapBitmap) as AssetPropertyString;
                        if (texture != null && texture.IsValidValue(texturePath))
                        {
                            texture.Value = texturePath;
                        }

                        // Set texture rotation, offset, and scale
                        SetTextureScaleAndOffset(connectedAsset, rotation, offsetXInches, offsetYInches, scaleX, scaleY);
                    }
                }
                scope.Commit(true);
            }
        }

        public static void GetImageSizeFromFile(string filePath, out int width, out int height)
        {
            using (Image image = Image.FromFile(filePath))
            {
                width = image.Width;
                height = image.Height;
            }
        }

        /// <summary>
        /// Calculates the simple offset of a texture's bottom-left corner 
        /// relative to a mesh's bottom-left corner.
        /// </summary>
        /// <param name="blTextureMeters">The bottom-left corner coordinates of the texture in meters.</param>
        /// <param name="blMeshMeters">The bottom-left corner coordinates of the mesh in meters.</param>
        /// <param name="rotationAngleRad">The rotation angle of the model in radians (not applied).</param>
        /// <returns>The texture's bottom-left corner minus the mesh's bottom-left corner, in meters.</returns>
        public static XYZ CalculateSimpleOffset(XYZ blTextureMeters, XYZ blMeshMeters, double rotationAngleRad)
        {
            // Calculate the basic offset in meters
            double offsetX = blMeshMeters.X - blTextureMeters.X;
            double offsetY = blMeshMeters.Y - blTextureMeters.Y;

            // Negate the offset
            XYZ negatedOffset = new XYZ(-offsetX, -offsetY, 0);

            return negatedOffset;
        }

        /// <summary>
        /// Converts a length value from feet to meters.
        /// </summary>
        /// <param name="valueInFeet">The length value in feet to be converted.</param>
        /// <returns>The length value in meters.</returns>
        public static double ConvertFeetToMeters(double valueInFeet)
        {
            // Example: 10 ft * 0.3048 gives 3.048 m.
            return valueInFeet * 0.3048;
        }

        /// <summary>
        /// Calculates the offsets needed to position the texture's bottom-left corner at the mesh's bottom-left corner.
        /// </summary>
        /// <param name="pointsInFeet">A list of points in feet.</param>
        /// <param name="textureInfo">Texture information including bottom-left corner coordinates in meters.</param>
        /// <returns>An XYZ point representing the X and Y offsets in meters.</returns>
        public static XYZ CalculateTextureOffsets(List<XYZ> pointsInFeet, MapGenerator.TextureImageInfo textureInfo)
        {
            // Find the minimum X and Y coordinates of the terrain
            double minX = pointsInFeet.Min(p => p.X);
            double minY = pointsInFeet.Min(p => p.Y);

            // Convert the minimum X and Y coordinates to meters
            double minXInMeters = Utils.ConvertToMeters(minX);
            double minYInMeters = Utils.ConvertToMeters(minY);

            // Convert the texture bottom-left corner from meters to XYZ format in meters
            XYZ blTextureMeters = new XYZ(textureInfo.BLXmeters, textureInfo.BLYmeters, 0);
            XYZ blMeshMeters = new XYZ(minXInMeters, minYInMeters, 0);

            // Calculate the offset from the texture's bottom-left corner to the mesh's bottom-left corner
            XYZ offsetMeters = CalculateSimpleOffset(blTextureMeters, blMeshMeters, textureInfo.RotationAngleRad);


            // Return the offsets in the required XYZ format
            return new XYZ(offsetMeters.X, offsetMeters.Y, 0);
        }

        /// <summary>
        /// Calculates the scale and offset adjustments required for texturing based on terrain and texture dimensions.
        /// </summary>
        /// <param name="pointsInFeet">A list of points in feet representing the terrain.</param>
        /// <param name="texturePath">The path to the texture image file.</param>
        /// <param name="textureImageInfo">Texture information including bottom-left corner coordinates in meters.</param>
        /// <param name="xScale">The calculated X scale for the texture.</param>
        /// <param name="yScale">The calculated Y scale for the texture.</param>
        /// <param name="finalOffsetXInches">The calculated X offset in inches for the texture.</param>
        /// <param name="finalOffsetYInches">The calculated Y offset in inches for the texture.</param>
        /// <remarks>
        /// The scale is the absolute real-world width and height of the texture, converted from meters to centimeters.
        /// The offset is the difference between the texture's bottom-left position and the terrain's minimum 
        /// coordinates, converted from meters to inches.
        ///
        /// <b>Example:</b>
        /// <code>
        /// CalculateTextureScalesAndPositions(pointsInFeet, "path/to/texture.png", textureImageInfo, out xScale, out yScale, out offsetX, out offsetY);
        /// </code>
        /// </remarks>
        public void CalculateTextureScalesAndPositions(List<XYZ> pointsInFeet, string texturePath, 
            TalriTor.Cadastre.MapGenerator.TextureImageInfo textureImageInfo, out double xScale, out double yScale, out 
            double finalOffsetXInches,out double finalOffsetYInches)
        {
            // Get the size of the texture image
            int imageWidth, imageHeight;
            GetImageSizeFromFile(texturePath, out imageWidth, out imageHeight);

            // Calculate the scales to match the texture's real-world dimensions
            xScale = (100 * Math.Abs(textureImageInfo.Widthmeters));
            yScale = (100 * Math.Abs(textureImageInfo.Heightmeters));
            

            XYZ textureOffsets = CalculateTextureOffsets(pointsInFeet, textureImageInfo);

            // Meters are converted to inches by way of centimeters. For example, -3 m gives -300 /
            // 2.54, about -118.11 in.
            finalOffsetXInches = (textureOffsets.X * 100)/2.54;
            finalOffsetYInches = (textureOffsets.Y * 100) / 2.54;

        }
        private void SetTextureScaleAndOffset(Autodesk.Revit.DB.Visual.Asset connectedAsset, double rotation, double offsetXInches, double offsetYInches, double scaleX, double scaleY)
        {
            // Convert radians to degrees
            var rotationInDegrees = rotation * (180.0 / Math.PI);


            // Each matching property is written only when it has the expected type and accepts the
            // value. Otherwise it is skipped silently and keeps its old value.
            for (int i = 0; i < connectedAsset.Size; i++)
            {
                AssetProperty assetProperty = connectedAsset[i];
                if (assetProperty.Name == UnifiedBitmap.TextureWAngle) // rotation
                {
                    var rotationProperty = assetProperty as AssetPropertyDouble;
                    if (rotationProperty != null && rotationProperty.IsValidValue(rotationInDegrees))
                    {
                        rotationProperty.Value = rotationInDegrees;
                    }
                }
                if (assetProperty.Name == UnifiedBitmap.TextureRealWorldScaleX) // scaleX
                {
                    var realWorldScaleX = assetProperty as AssetPropertyDistance;
                    if (realWorldScaleX != null && realWorldScaleX.IsValidValue(scaleX))
                    {
                        realWorldScaleX.Value = scaleX;
                    }
                }
                if (assetProperty.Name == UnifiedBitmap.TextureRealWorldScaleY) // scaleY
                {
                    var realWorldScaleY = assetProperty as AssetPropertyDistance;
                    if (realWorldScaleY != null && realWorldScaleY.IsValidValue(scaleY))
                    {
                        realWorldScaleY.Value = scaleY;
                    }
                }
                if ((assetProperty.Name == UnifiedBitmap.TextureRealWorldOffsetX))//offsetXInches
                {
                    var offsetXProperty = assetProperty as AssetPropertyDistance;
                    if (offsetXProperty != null && offsetXProperty.IsValidValue(offsetXInches))
                    {
                        offsetXProperty.Value = offsetXInches;
                    }
                }
                if ((assetProperty.Name == UnifiedBitmap.TextureRealWorldOffsetY)) // offsetYInches
                {
                    var offsetYProperty = assetProperty as AssetPropertyDistance;
                    if (offsetYProperty != null && offsetYProperty.IsValidValue(offsetYInches))
                    {
                        offsetYProperty.Value = offsetYInches;
                    }
                }

            }
        }

        public void Dispose()
        {
        }
    }
}
