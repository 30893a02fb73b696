/*
 * Builds a Revit topography surface from a comma-separated point file and, when texture
 * information is given, drapes an image over it through a material. Inside one transaction,
 * Generate reads and rotates the points and creates the surface. It then computes texture scales
 * and offsets from the point extent and TextureImageInfo, finds a template appearance asset in the
 * model or copies it from the settings project, and creates or updates a material named after the
 * texture file and assigns it. A second transaction stamps that material's appearance asset with a
 * description. The class keeps only the document and UI application it was given, and the template
 * project comes back by reference so Generate can close it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Visual;
using Autodesk.Revit.UI;
using System.Linq.Expressions;
using System.Reflection;
using Solveria;
using Solveria.Common;
using TalriTor.Common;
using System.Drawing;
using TalriTor.Cadastre.MapGenerator;
using System.Globalization;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace TalriTor.Catalogues.Commands.Cadastre
{
    public class TerrainGenerator : IDisposable
    {
        private UIApplication uiApp = null;
        private Document doc = null;
        public TerrainGenerator(Document doc, UIApplication uiApp)
        {
            this.uiApp = uiApp;
            this.doc = doc;
        }
        /// <summary>
        /// fileName names the point file and texturePath the image. A null textureImageInfo still
        /// creates the surface but skips all texture work.
        /// </summary>
        public void Generate(string fileName, string texturePath, TextureImageInfo textureImageInfo)
        {
            // The angle of the active project location is read at the internal origin, and the
            // points are turned by its negative about the Z axis through that origin. An angle of
            // 30 degrees turns each point by -30 degrees.
            var angle = doc.ActiveProjectLocation.GetProjectPosition(XYZ.Zero).Angle;
            var rotationTransform = Transform.CreateRotation(XYZ.BasisZ, -angle);

            string materialName = Path.GetFileNameWithoutExtension(texturePath);
            Document materialsDocument = null;
            using (Transaction transaction = new Transaction(doc))
            {  
                transaction.Start("BT Generating of Topography Surface");  

                // ToList reads the whole file once inside the transaction. The same points feed
                // both TopographySurface.Create and the Min calls in the texture calculations, and
                // enumerating the lazy iterator twice would read the file twice.
                List<XYZ> pointsInFeet = GetPointsFromFile(fileName,rotationTransform).ToList();
                TopographySurface topographySurface = TopographySurface.Create(doc, pointsInFeet);

                double xScale = 0, yScale=0, finalOffsetXInches=0, finalOffsetYInches=0;
                if (textureImageInfo != null)
				{
                    string appearanceFile = Settings.OrthoDefaultAppearence;
                    // Must run before the material is built, because the scales and inch offsets
                    // it returns are written into the bitmap asset further down.
                    CalculateTextureScalesAndPositions(pointsInFeet, texturePath, textureImageInfo, out xScale, out yScale, out finalOffsetXInches, out finalOffsetYInches);
                    if (File.Exists(fileName))
                    {
                        // Looks first for an asset already named after the texture file. Only if
                        // none exists does it open the settings project and copy the asset named
                        // "AS04_CIHLA_01_CERVENA" from there, renaming the copy to that requested
                        // name.
                        var appearanceAssetId = GetRenderAppearance(doc, ref materialsDocument,"AS04_CIHLA_01_CERVENA", appearanceFile, materialName);
                        ApplyTextureToTopography(topographySurface, appearanceAssetId, texturePath, textureImageInfo, finalOffsetXInches, finalOffsetYInches, xScale, yScale);
                    }
                }

                transaction.Commit();
            }
            // The template project opened for its appearance is closed once the copy is committed.
            materialsDocument?.Close(false);

            // The appearance asset is looked up by the "_Appearance" suffix that
            // CreateOrGetMaterial gives its duplicates. If none is found, this transaction commits
            // without changes.
            using (Transaction transaction = new Transaction(doc, "Modify Appearance Asset Properties"))
            {

                transaction.Start();  // Start a new transaction

                var collector = new FilteredElementCollector(doc);
                var appearanceAsset = collector.OfClass(typeof(AppearanceAssetElement))
                    .Cast<AppearanceAssetElement>().FirstOrDefault(a => a.Name == materialName + "_Appearance");
                if (appearanceAsset != null)
				{
                    // Sets the description to "BT Ortho" and the keyword to an empty string.
                    ModifyAppearanceAssetProperties(appearanceAsset,"BT Ortho","");
                }

                transaction.Commit();  // Commit the transaction
            }
        }
        /// <summary>
        /// Walks only the asset's top-level properties, not connected sub-assets, and sets the
        /// string ones named "description" and "keyword". A value that IsValidValue rejects throws
        /// ArgumentException before scope.Commit is reached.
        /// </summary>
        void ModifyAppearanceAssetProperties(AppearanceAssetElement appearanceAsset, string descriptionValue, string keywordValue)
        {
            using (var scope = new AppearanceAssetEditScope(appearanceAsset.Document))
            {
                var modifiedAsset = scope.Start(appearanceAsset.Id);

                for (int i = 0; i < modifiedAsset.Size; ++i)
                {
                    AssetProperty prop = modifiedAsset[i];

                    // Check if the property is the 'description' to update the value.
                    if (prop.Name == "description")
                    {
                        AssetPropertyString descriptionProp = prop as AssetPropertyString;
                        if (descriptionProp != null)
                        {
                            ValidateAndSetAssetPropertyString(descriptionProp, descriptionValue);
                        }
                    }
                    // Check if the property is the 'keyword' to update the value.
                    else if (prop.Name == "keyword")
                    {
                        AssetPropertyString keywordProp = prop as AssetPropertyString;
                        if (keywordProp != null)
                        {
                            ValidateAndSetAssetPropertyString(keywordProp, keywordValue);
                        }
                    }
                }

                scope.Commit(true);  // Commit the changes
            }
        }
        IEnumerable<XYZ> GetPointsFromFile(string file, Transform transformation)
        {
            
            var lines = System.IO.File.ReadLines(file);
            foreach (var line in lines)
            {
                if (!string.IsNullOrEmpty(line))
				{
                    var xyz = line.Split(',');
                    yield return transformation.OfPoint( new XYZ(Utils.ConvertMetersToFeet(Convert.ToDouble(xyz[0], CultureInfo.InvariantCulture)),
                                                                 Utils.ConvertMetersToFeet(Convert.ToDouble(xyz[1], CultureInfo.InvariantCulture)),
                                                                 Utils.ConvertMetersToFeet(Convert.ToDouble(xyz[2], CultureInfo.InvariantCulture))  ));
                }
            }
        }

        /// <summary>
        /// The material is assigned through the surface's STRUCTURAL_MATERIAL_PARAM parameter.
        /// </summary>
        void ApplyTextureToTopography(TopographySurface topoSurface , ElementId appearanceId, string texturePath, TextureImageInfo textureImageInfo, double offsetXInches, double offsetYInches, double xScale, double yScale)
        {
            ElementId newMaterialId = CreateOrGetMaterial(texturePath, appearanceId, textureImageInfo.RotationAngleRad, xScale, yScale, offsetXInches, offsetYInches).Id;
            topoSurface.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM).Set(newMaterialId);
        }

        /// <summary>
        /// A null transform places the copies at their source positions. Name clashes with types
        /// already in the target are passed to TransferHandler.
        /// </summary>
        public static ICollection<ElementId> CopyElements(Document sourceDoc, Document targetDoc, ICollection<ElementId> elements)
        {
            var options = new CopyPasteOptions();
            options.SetDuplicateTypeNamesHandler(new TransferHandler());
            return ElementTransformUtils.CopyElements(sourceDoc, elements, targetDoc, null, options);
        }
        /// <summary>
        /// Has three outcomes. It returns the id of an asset already named requestedName in
        /// targetDoc, or InvalidElementId when appearanceFile is null. Otherwise it opens
        /// appearanceFile, copies the asset named appearanceName into targetDoc and returns the
        /// copy's id. The opened document goes out through appearanceDoc so the caller can close
        /// it. Throws when the file is missing or lacks the asset, and must run inside an open
        /// transaction because it copies elements.
        /// </summary>
        ElementId GetRenderAppearance(Document targetDoc, ref Document appearanceDoc, string appearanceName, string appearanceFile, string requestedName)
        {
            var appearanceAsset = AppearanceAssetElement.GetAppearanceAssetElementByName(targetDoc, requestedName);
            if (appearanceAsset == null)
            {
                if (appearanceFile != null)
                {
                    if (!File.Exists(appearanceFile))
                        throw new Exception(String.Format("{0}:\n {1}", LocalizedStrings.ErrProjectNotFound, appearanceFile));
                    else
                    {
                        appearanceDoc = uiApp.Application.OpenDocumentFile(appearanceFile);
                        appearanceAsset = AppearanceAssetElement.GetAppearanceAssetElementByName(appearanceDoc, appearanceName);
                        if (appearanceAsset == null)
                            throw new Exception(String.Format("{0}:\n {1}", LocalizedStrings.ErrMaterialNotFound, appearanceName));
                        ICollection<ElementId> ids = new List<ElementId> { appearanceAsset.Id };
                        var id = CopyElements(appearanceDoc, targetDoc, ids).FirstOrDefault();
                        if (id != ElementId.InvalidElementId)
                        {
                            // Renaming the copy to requestedName lets the lookup at the top find
                            // it on a later call, so the template project is not opened again.
                            if (appearanceName != null)
                                targetDoc.GetElement(id).Name = requestedName;
                        }
                        return id;
                    }
                }
                else
                    return ElementId.InvalidElementId;
            }
            else
                return appearanceAsset.Id;
        }

        /// <summary>
        /// An invalid value throws ArgumentException. A valid value whose assignment still throws
        /// is silently left unchanged.
        /// </summary>
        void ValidateAndSetAssetPropertyString(AssetPropertyString assetPropertyString, string newValue)
        {
            // Check if the new value is valid for this property.
            if (assetPropertyString.IsValidValue(newValue))
            {
                // Set the new string value.
                try
                {
                    assetPropertyString.Value = newValue;
                }
                catch (Exception)
                {
                }
            }
            else
            {
                throw new ArgumentException($"The input value '{newValue}' is invalid for the property '{assetPropertyString.Name}'.");
            }
        }
        /// <summary>
        /// The material is named after the texture file without its extension, so
        /// "D:\ortho\site.jpg" gives "site". An existing material keeps its current appearance
        /// asset, which is edited in place. Otherwise a new material gets a duplicate of
        /// appearanceId's asset named "site_Appearance", and the texture is written into that
        /// duplicate. appearanceId must resolve to an AppearanceAssetElement on that branch.
        /// </summary>
        Material CreateOrGetMaterial(string texturePath, ElementId appearanceId, double rotation, double scaleX, double scaleY, double offsetXInches, double offsetYInches)
        {
            string materialName = Path.GetFileNameWithoutExtension(texturePath);

            var collector = new FilteredElementCollector(doc);
            var material = collector.OfClass(typeof(Material))
                                    .Cast<Material>().FirstOrDefault(m => m.Name == materialName);
            if (material == null)
            {
                AppearanceAssetElement appearanceAssetElement = null;
                // Create a new material if it doesn't exist
                ElementId newMaterialId = Material.Create(doc, materialName);
                material = doc.GetElement(newMaterialId) as Material;
                appearanceAssetElement = (doc.GetElement(appearanceId) as AppearanceAssetElement).Duplicate(materialName + "_Appearance");
                material.AppearanceAssetId = appearanceAssetElement.Id;
                using (AppearanceAssetEditScope appearanceScope = new AppearanceAssetEditScope(doc))
                {
                    // Start an edit scope to modify the asset, passing in the Id of the appearance asset element.
                    Asset editableAsset = appearanceScope.Start(appearanceAssetElement.Id);
                    // The texture is set only when generic_diffuse's first connected property is a
                    // UnifiedBitmapSchema asset. If it is not, the scope still commits with the
                    // asset unchanged.
                    AssetProperty diffuseProperty = editableAsset.FindByName("generic_diffuse");
                    if (diffuseProperty != null)
                    {
                        Asset connectedAsset = diffuseProperty.GetConnectedProperty(0) as Asset;
                        if (connectedAsset != null && connectedAsset.Name == "UnifiedBitmapSchema")
                        {
                            PrintConnectedAssetNames(connectedAsset);
                            AssetPropertyString texturePathAsset = connectedAsset.FindByName(UnifiedBitmap.UnifiedbitmapBitmap) as AssetPropertyString;
                            // Path to your texture file
                            if (texturePathAsset != null && texturePathAsset.IsValidValue(texturePath))
                            {  
                                texturePathAsset.Value = texturePath;
                            }

                            SetTextureScaleAndOffset(connectedAsset, rotation, offsetXInches, offsetYInches, scaleX, scaleY);
                        }
                    }
                    appearanceScope.Commit(true);
                }
            }
            else
            {
                ElementId appearanceAssetId = material.AppearanceAssetId;
                UpdateTextureInAppearanceAsset(appearanceAssetId, texturePath, rotation, offsetXInches, offsetYInches, scaleX, scaleY);

            }

            return material;
        }
        /// <summary>
        /// Returns one comma-joined string with an entry for each top-level property and each of
        /// its connected properties, such as "assetProperty.Name:a, connectedProperty.Name:b".
        /// </summary>
        string PrintConnectedAssetNames(Asset asset)
        {
            List<string> printNames = new List<string>();
            for (int ii = 0; ii < asset.Size; ++ii)
            {
                var assetProperty = asset[ii];
                printNames.Add( $"assetProperty.Name:{assetProperty.Name}");
                if (assetProperty.NumberOfConnectedProperties > 0)
                {
                    var connectedProperties = assetProperty.GetAllConnectedProperties();
                    foreach (var connectedProperty in connectedProperties)
                    {
                        printNames.Add($"connectedProperty.Name:{connectedProperty.Name}");
                    }
                }
            }
            return string.Join(", ", printNames);
        }

        // Assuming this method is part of a class that has access to `doc`, and we want to update an existing texture's properties.
        void UpdateTextureInAppearanceAsset(ElementId appearanceAssetId, string texturePath, double rotation, double offsetXInches, double offsetYInches, double scaleX, double scaleY)
        {
            AppearanceAssetElement appearanceAssetElement = doc.GetElement(appearanceAssetId) as AppearanceAssetElement;

            using (AppearanceAssetEditScope appearanceScope = new AppearanceAssetEditScope(doc))
            {
                Asset editableAsset = appearanceScope.Start(appearanceAssetElement.Id);
                AssetProperty diffuseProperty = editableAsset.FindByName("generic_diffuse");  // This typically refers to diffuse texture.

                if (diffuseProperty != null)
                {
                    Asset connectedAsset = diffuseProperty.GetConnectedProperty(0) as Asset;
                    if (connectedAsset != null && connectedAsset.Name == "UnifiedBitmapSchema")
                    {
                        PrintConnectedAssetNames(connectedAsset);
                        AssetPropertyString texturePathAsset = connectedAsset.FindByName(UnifiedBitmap.UnifiedbitmapBitmap) as AssetPropertyString;
                        if ( texturePathAsset != null && texturePathAsset.IsValidValue(texturePath))
                        {
                            texturePathAsset.Value = texturePath;
                        }

                        SetTextureScaleAndOffset(connectedAsset, rotation, offsetXInches, offsetYInches, scaleX, scaleY);
                    }
                }
                appearanceScope.Commit(true);
            }
        }
        /// <summary>
        /// Loads the whole image through System.Drawing to read its pixel size and disposes it
        /// afterwards. A missing file throws.
        /// </summary>
        public static void GetImageSizeFromFile(string filePath, out int width, out int height)
        {
            using (var img = System.Drawing.Image.FromFile(filePath))
            {
                width = img.Width;
                height = img.Height;
            }
        }

        

        /// <summary>
        /// Returns texture corner minus mesh corner: a texture bottom-left of (100, 200) and a mesh
        /// bottom-left of (110, 205) give (-10, -5, 0). Z is always 0.
        /// </summary>
        public static XYZ CalculateSimpleOffset(XYZ blTextureMeters, XYZ blMeshMeters, double rotationAngleRad)
        {

            // Calculate the differences
            double dx = blMeshMeters.X - blTextureMeters.X;
            double dy = blMeshMeters.Y - blTextureMeters.Y;

            return new XYZ(-dx, -dy, 0);
        }

        public static double ConvertFeetToMeters(double valueInFeet)
        {
            // For example, 10 feet gives 3.048 meters.
            return valueInFeet * 0.3048; // 0.3048 meters in one foot
        }
        /// <summary>
        /// Measures from the bottom-left of the point bounding box. An empty list throws in Min.
        /// </summary>
        public static XYZ CalculateTextureOffsets(List<XYZ> pointsInFeet, TextureImageInfo textureInfo)
        {
            double minX = pointsInFeet.Min(p => p.X);
            double minY = pointsInFeet.Min(p => p.Y);

            // Converts the feet minima with Utils.ConvertToMeters so both corners are compared in
            // the same units as textureInfo's BL fields.
            double minXmeters = Utils.ConvertToMeters(minX);
            double minYmeters = Utils.ConvertToMeters(minY);
            XYZ blTextureOffsetMeters = new XYZ(textureInfo.BLXmeters, textureInfo.BLYmeters, 0);
            XYZ blMinMaxOffsetMeters = new XYZ(minXmeters, minYmeters, 0);

            XYZ offsetvec = CalculateSimpleOffset(blTextureOffsetMeters, blMinMaxOffsetMeters, textureInfo.RotationAngleRad);

            return new XYZ(offsetvec.X, offsetvec.Y, 0);
        }
        /// <summary>
        /// texturePath must name a readable image, because GetImageSizeFromFile loads it. Scales
        /// are the absolute image extent in meters times 100, so a width of 250.5 or -250.5 gives
        /// 25050. Offsets go from meters to inches by times 100 divided by 2.54, so -10 gives about
        /// -393.70.
        /// </summary>
        public void CalculateTextureScalesAndPositions(List<XYZ> pointsInFeet, string texturePath, TextureImageInfo textureImageInfo, out double xScale, out double yScale, out double finalOffsetXInches, out double finalOffsetYInches)
        {
            double minX = pointsInFeet.Min(p => p.X);
            double minY = pointsInFeet.Min(p => p.Y);

            GetImageSizeFromFile(texturePath, out int imageWidthPx, out int imageHeightPx);

            // Calculate scale for X and Y directions
            xScale = (100* Math.Abs(textureImageInfo.Widthmeters));
            yScale = (100 * Math.Abs(textureImageInfo.Heightmeters));
            XYZ textureOffsetm = CalculateTextureOffsets(pointsInFeet, textureImageInfo);
            finalOffsetXInches = (textureOffsetm.X * 100) / 2.54;
            finalOffsetYInches = (textureOffsetm.Y * 100) / 2.54;
        }

        /// <summary>
        /// Rotation comes in radians and is stored in degrees: 0.5236 gives about 30. Every
        /// property of the bitmap asset is checked by name, and each matching value is written only
        /// when the property has the expected type and IsValidValue accepts the number. A property
        /// that fails either check keeps its old value.
        /// </summary>
        void SetTextureScaleAndOffset(Asset connectedAsset, double rotation, double offsetXInches, double offsetYInches, double scaleX, double scaleY)
        {
            double rotationAngleDegrees = rotation * (180.0 / Math.PI);
            for (int ii = 0; ii < connectedAsset.Size; ++ii)
            {
                var assetProperty = connectedAsset[ii];

                if (assetProperty.Name == UnifiedBitmap.TextureWAngle)
                {
                    AssetPropertyDouble rotationAngle = assetProperty as AssetPropertyDouble;
                    if (rotationAngle != null && rotationAngle.IsValidValue(rotationAngleDegrees))
                    {
                        rotationAngle.Value = rotationAngleDegrees;
                    }
                }

                if (assetProperty.Name == UnifiedBitmap.TextureRealWorldScaleX)
                {
                    AssetPropertyDistance scaleXAsset = assetProperty as AssetPropertyDistance;
                    if (scaleXAsset != null && scaleXAsset.IsValidValue(scaleX))
                    {
                        scaleXAsset.Value = scaleX;
                    }
                }

                if (assetProperty.Name == UnifiedBitmap.TextureRealWorldScaleY)
                {
                    AssetPropertyDistance scaleYAsset = assetProperty as AssetPropertyDistance;
                    if (scaleYAsset != null && scaleYAsset.IsValidValue(scaleY))
                    {
                        scaleYAsset.Value = scaleY;
                    }
                }

                if (assetProperty.Name == UnifiedBitmap.TextureRealWorldOffsetX)
                {
                    AssetPropertyDistance offsetXAsset = assetProperty as AssetPropertyDistance;
                    if (offsetXAsset != null && offsetXAsset.IsValidValue(offsetXInches))
                    {
                        offsetXAsset.Value = offsetXInches;
                    }
                }

                if (assetProperty.Name == UnifiedBitmap.TextureRealWorldOffsetY)
                {
                    AssetPropertyDistance offsetYAsset = assetProperty as AssetPropertyDistance;
                    if (offsetYAsset != null && offsetYAsset.IsValidValue(offsetYInches))
                    {
                        offsetYAsset.Value = offsetYInches;
                    }
                }
            }
        }

        /// <summary>
        /// Dispose does nothing. The template project is closed in Generate, not here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
