/*
 * Draws a map read from an SVG file into a Revit plan view. First it deserializes the file. A
 * first pass over its groups creates or reuses one text note type per text style key and one
 * line-style subcategory per line style name. A second pass draws each group into a floor plan
 * named "BT_" plus the localized layout word: paths become model lines, labels become text notes,
 * symbol uses become detail family instances, and images become raster instances. Every position
 * is taken relative to the SVG origin, converted to feet and rotated by the negative project
 * angle. The ids of created lines, notes and instances are gathered into one Revit group. The
 * shared progressForm field must be created before the drawing methods run, and all element
 * creation needs an open Transaction, because the helpers only open SubTransactions.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using TalriTor.Catalogues.Commands.Cadastre;
using TalriTor.Catalogues.Commands.Cadastre.Objects;
using TalriTor.Cadastre.Objects;
using Solveria.Common;
using TalriTor.Common;
using MelroBex;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Group = TalriTor.Cadastre.Objects.Group;
using Point = TalriTor.Cadastre.Objects.Point;
using Path = TalriTor.Cadastre.Objects.Path;
using Label = TalriTor.Cadastre.Objects.Label;
using Color = System.Drawing.Color;

namespace TalriTor.Cadastre
{
    /// <summary>
    /// Holds the target document and the progress window between calls; Dispose closes that window.
    /// </summary>
    public class MapGenerator : IDisposable
    {
        /// <summary>
        /// Document every element, type, view and level is created in or looked up from; set once
        /// by the constructor.
        /// </summary>
        Document doc;
        /// <summary>
        /// Set by CreateMapGrouped and CreateMapOld before drawing; GeneratePaths and
        /// GenerateLabels call Increment on it, so they fail if it was never created.
        /// CreateMapGrouped leaves it open, and the caller closes it through DestroyProgressForm or
        /// Dispose.
        /// </summary>
        ProgressForm progressForm;

        /// <summary>
        /// One entry per placed raster image. BLXmeters and BLYmeters hold the rotated corner
        /// computed in PlaceImage. Width and height are the scaled SVG size in meters and keep a
        /// negative scale's sign. RotationAngleRad is the summed group and image rotation, and
        /// TexturePath is the file name as written in the SVG, not the resolved path.
        /// </summary>
        public class TextureImageInfo
        {
            public double BLXmeters { get; set; }
            public double BLYmeters { get; set; }
            public double Widthmeters { get; set; }
            public double Heightmeters { get; set; }

            public double RotationAngleRad { get; set; }
            public string TexturePath { get; set; }
        }

        /// <summary>
        /// Shortest segment, in Revit's internal feet, that ModelDetailLine will draw; shorter ones
        /// return null so Line.CreateBound is never given nearly coincident ends.
        /// </summary>
        private const double minLineLength = 1.0e-9;

        /// <summary>
        /// Only stores the document; no transaction or window is opened here.
        /// </summary>
        public MapGenerator(Document doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Destroy porgress bar window
        /// </summary>
        public void DestroyProgressForm()
        {
            // Close can already dispose a form, which is why Dispose is guarded by IsDisposed. The
            // field is not cleared, so the same form object stays referenced afterwards.
            if (progressForm != null)
            {
                progressForm.Close();
                if (!progressForm.IsDisposed)
                {
                    progressForm.Dispose();
                }
            }
        }

        /// <summary>
        /// Vytvori klic z popisu pro nasledne vyhledavani textovych stylu.
        /// </summary>
        /// <param name="group">\class Group</param>
        /// <returns>\class string</returns>
        private string GetTextStyleKey(Group group)
        {
            // The key is the concatenation of style name, size, font, color and the two flags, for
            // example "Popis" + "2.5" + "Arial" + "0,0,0" + "False" + "False". Groups with
            // identical values share one key and so one text note type. The key also becomes that
            // type's name in CreateTextStyle. A null TextStyle gives "", which callers treat as
            // "use the default text type".
            if (group.TextStyle != null)
            {
                return group.TextStyle + group.FontSize.ToString() + group.FontName +
                    group.Color.ToString() + group.IsBold.ToString() + group.IsItalic.ToString();
            }
            return "";
        }

        /// <summary>
        /// Draw the map from the downloaded svg file into a plan view and group the created elements
        /// </summary>
        /// <param name="downloadedFile">svg file</param>
        /// <param name="app">Revit application</param>
        /// <param name="transformPoint">shift of the svg origin</param>
        /// <param name="aOutTextures">placed images</param>
        /// <returns>false if the svg file could not be read</returns>
        public bool CreateMapGrouped(string downloadedFile, UIApplication app, Point2D transformPoint, ref List<TextureImageInfo> aOutTextures)
        {
            // A file that cannot be deserialized returns false before any transaction starts, so
            // the document is left untouched.
            Svg svg = XmlParser.DeserializeElement<Svg>(downloadedFile);
            if (svg == null) return false;

            // The total counts paths and labels only, matching the two methods that call
            // Increment; images and symbol uses do not advance the bar. The project position angle
            // at the internal origin is negated into a rotation about Z through the origin. Paths
            // and labels then share that rotation.
            int total = 0;
            double angle = doc.ActiveProjectLocation.GetProjectPosition(XYZ.Zero).Angle;
            Transform transformation = Transform.CreateRotation(XYZ.BasisZ, -angle);

            // Starts as the active view, but is replaced by the generated plan, which is activated
            // once all transactions are closed.
            View view = doc.ActiveView;

            // The transaction group joins the drawing transaction and the grouping transaction;
            // Assimilate merges them into a single undo entry.
            using (TransactionGroup tg = new TransactionGroup(doc, "Create and Edit Group"))
            {
                tg.Start();
                // Collects ids of model lines, text notes and family instances for the final
                // group; images are never added, so they stay outside the group.
                ICollection<ElementId> allElems = new List<ElementId>();
                using (Transaction transaction = new Transaction(doc, "SolveRia - cadastre generator"))
                {
                    transaction.Start();
                    // Failures raised inside this transaction are passed to the InaccurateLine
                    // preprocessor before Revit reports them.
                    FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                    failOpt.SetFailuresPreprocessor(new InaccurateLine());
                    transaction.SetFailureHandlingOptions(failOpt);

                    // Maps text style keys to text note type ids and line style names to graphics
                    // style ids, so each style is created once however many groups use it.
                    Dictionary<string, ElementId> styles = new Dictionary<string, ElementId>();

                    // The first pass only creates styles and counts work; nothing is drawn until
                    // every style exists.
                    foreach (Group group in svg.Groups)
                    {
                        string textStyleKey = GetTextStyleKey(group);
                        if (!string.IsNullOrEmpty(textStyleKey) && !styles.ContainsKey(textStyleKey))
                        {
                            ElementId textTypeId = CreateTextStyle(doc, textStyleKey, group.FontSize, group.FontName, group.Color, group.IsBold, group.IsItalic);
                            styles.Add(textStyleKey, textTypeId);
                        }

                        if (!string.IsNullOrEmpty(group.LineStyle) && !styles.ContainsKey(group.LineStyle))
                        {
                            ElementId lineStyleId = CreateLineStyle(doc, group.LineStyle, group.Color, group.Pen);
                            styles.Add(group.LineStyle, lineStyleId);
                        }
                        total += group.Paths.Count;
                        total += group.Labels.Count;
                    }

                    // Example of the shift: origin (10, 20) with transformPoint (3, 4) becomes (7,
                    // 16). If either coordinate already equals the negated transformPoint
                    // coordinate, no shift is applied at all.
                    Point svgOrigin = svg.GetOrigin();

                    if (svgOrigin.X != -transformPoint.X && svgOrigin.Y != -transformPoint.Y)
                    {
                        svgOrigin.X -= transformPoint.X;
                        svgOrigin.Y -= transformPoint.Y;
                    }

                    // Must run before the drawing loop, because GeneratePaths and GenerateLabels
                    // increment this form once per item.
                    progressForm = App.mainApp.GetProgress(Solveria.LocalizedStrings.MsgMapZoneCreating + "...", total);

                    // Reuses a plan of this name or creates one with its level at elevation 0,
                    // inside a SubTransaction of the open transaction.
                    view = CreateViewLevel("BT_" + Solveria.LocalizedStrings.Layout, 0, ViewFamily.FloorPlan);

                    // Every generated point gets this Z, so all map elements lie at the plan
                    // level's height.
                    double elevation = view.GenLevel.ProjectElevation;

                    // The second pass draws each group in a fixed order: images first, then paths,
                    // labels and symbol uses, using the styles resolved in the first pass.
                    foreach (Group g in svg.Groups)
                    {
                        GenerateImages(svgOrigin, view, g, ref aOutTextures);
                        Element textStyleEl = null;
                        string key = GetTextStyleKey(g);
                        // An empty key or a key missing from the dictionary leaves textStyleEl
                        // null, and GenerateLabels then falls back to the document's default text
                        // note type.
                        if (key != "" && styles.ContainsKey(key))
                        {
                            textStyleEl = doc.GetElement(styles[key]);
                        }

                        ElementId lineStyleId = null;
                        // A null lineStyleId makes ModelDetailLine keep the default line style.
                        if (g.LineStyle != null && styles.ContainsKey(g.LineStyle))
                        {
                            lineStyleId = styles[g.LineStyle];
                        }

                        GeneratePaths(transformation, svgOrigin, view, elevation, allElems, g, lineStyleId);
                        GenerateLabels(transformation, svgOrigin, view, elevation, allElems, g, textStyleEl);
                        GenerateSymbolUses(app, svgOrigin, view, elevation, allElems, g);
                    }

                    // If any drawing step throws before this commit, disposing the started
                    // transaction rolls all drawn elements back.
                    transaction.Commit();
                }



                // Grouping runs in its own transaction within the same group, after the drawn
                // elements have been committed.
                using (Transaction transaction = new Transaction(doc, "Create and Name Group"))
                {
                    transaction.Start();

                    // A group is made only when at least one line, note or instance was created.
                    if (allElems.Count > 0)
                    {
                        GroupType groupType = doc.Create.NewGroup(allElems).GroupType;
                        // The GUID suffix keeps the group type name unique, so running the
                        // generator again does not reuse an existing type name.
                        groupType.Name = Solveria.LocalizedStrings.Map + "_" + Guid.NewGuid().ToString();
                    }


                    transaction.Commit();
                }


                // Assimilate leaves one undo step covering both transactions.
                tg.Assimilate();
            }

            // The new plan is activated only after the transaction group has closed; Revit refuses
            // to change the active view while a transaction is open.
            app.ActiveUIDocument.ActiveView = view;

            return true;
        }

        /// <summary>
        /// Same steps as CreateMapGrouped, but style creation, drawing and grouping all happen in
        /// one transaction. It also closes the progress window itself before committing.
        /// </summary>
        public bool CreateMapOld(string downloadedFile, UIApplication app, Point2D transformPoint, ref List<TextureImageInfo> aOutTextures)
        {
            Svg svg = XmlParser.DeserializeElement<Svg>(downloadedFile);
            if (svg == null) return false;

            int total = 0;
            double angle = doc.ActiveProjectLocation.GetProjectPosition(XYZ.Zero).Angle;
            Transform transformation = Transform.CreateRotation(XYZ.BasisZ, -angle);

            View view = doc.ActiveView;

            using (Transaction transaction = new Transaction(doc))
            {
                // The transaction name is given to Start instead of the constructor.
                transaction.Start("SolveRia - cadastre generator");
                FailureHandlingOptions failOpt = transaction.GetFailureHandlingOptions();
                failOpt.SetFailuresPreprocessor(new InaccurateLine());
                transaction.SetFailureHandlingOptions(failOpt);

                Dictionary<string, ElementId> styles = new Dictionary<string, ElementId>();

                foreach (Group group in svg.Groups)
                {
                    string textStyleKey = GetTextStyleKey(group);
                    if (!string.IsNullOrEmpty(textStyleKey) && !styles.ContainsKey(textStyleKey))
                    {
                        ElementId textTypeId = CreateTextStyle(doc, textStyleKey, group.FontSize, group.FontName, group.Color, group.IsBold, group.IsItalic);
                        styles.Add(textStyleKey, textTypeId);
                    }

                    if (!string.IsNullOrEmpty(group.LineStyle) && !styles.ContainsKey(group.LineStyle))
                    {
                        ElementId lineStyleId = CreateLineStyle(doc, group.LineStyle, group.Color, group.Pen);
                        styles.Add(group.LineStyle, lineStyleId);
                    }
                    total += group.Paths.Count;
                    total += group.Labels.Count;
                }

                Point svgOrigin = svg.GetOrigin();

                if (svgOrigin.X != -transformPoint.X && svgOrigin.Y != -transformPoint.Y)
                {
                    svgOrigin.X -= transformPoint.X;
                    svgOrigin.Y -= transformPoint.Y;
                }

                progressForm = App.mainApp.GetProgress(Solveria.LocalizedStrings.MsgMapZoneCreating + "...", total);

                view = CreateViewLevel("BT_" + Solveria.LocalizedStrings.Layout, 0, ViewFamily.FloorPlan);

                double elevation = view.GenLevel.ProjectElevation;

                // Created inside the transaction here, but it collects the same element ids as in
                // CreateMapGrouped.
                ICollection<ElementId> allElems = new List<ElementId>();
                foreach (Group g in svg.Groups)
                {
                    GenerateImages(svgOrigin, view, g, ref aOutTextures);
                    Element textStyleEl = null;
                    string key = GetTextStyleKey(g);
                    if (key != "" && styles.ContainsKey(key))
                    {
                        textStyleEl = doc.GetElement(styles[key]);
                    }

                    ElementId lineStyleId = null;
                    if (g.LineStyle != null && styles.ContainsKey(g.LineStyle))
                    {
                        lineStyleId = styles[g.LineStyle];
                    }

                    GeneratePaths(transformation, svgOrigin, view, elevation, allElems, g, lineStyleId);
                    GenerateLabels(transformation, svgOrigin, view, elevation, allElems, g, textStyleEl);
                    GenerateSymbolUses(app, svgOrigin, view, elevation, allElems, g);
                }

                // Grouping happens in the same transaction as drawing, so a failure here also
                // rolls back every drawn element.
                if (allElems.Count > 0)
                {
                    GroupType groupType = doc.Create.NewGroup(allElems).GroupType;
                    groupType.Name = Solveria.LocalizedStrings.Map + "_" + Guid.NewGuid().ToString();
                }

                // The window is closed before Commit, so it is gone whether or not the commit
                // succeeds.
                progressForm.CloseForm();
                transaction.Commit();
            }

            app.ActiveUIDocument.ActiveView = view;

            return true;
        }

        /// <summary>
        /// Generate paths
        /// </summary>
        /// <param name="tranformation"></param>
        /// <param name="svgOrigin"></param>
        /// <param name="view"></param>
        /// <param name="elements"></param>
        /// <param name="group"></param>
        private void GeneratePaths(Transform tranformation, Point svgOrigin, View view, double elevation, ICollection<ElementId> elements, Group group, ElementId lineStyle)
        {
            // Each path is drawn as a polyline, followed by any subpath whose point list differs
            // from the path's own. The bar moves once per path, not per subpath, which matches the
            // count made in the first pass.
            foreach (Path path in group.Paths)
            {
                // The parent's points are read once and used only to skip subpaths that repeat
                // them.
                var pathPoints = path.GetPoints();
                CreatePolyline(path, svgOrigin, tranformation, lineStyle, view, elements, elevation);

                List<Path> subpaths = path.GetSubPaths().ToList();
                if (subpaths.Count > 0)
                {
                    foreach (Path subPath in subpaths)
                    {
                        var points = subPath.GetPoints();
                        // Without this check, a subpath identical to its parent would be drawn as
                        // a second, overlapping set of lines.
                        if (!AreSame(points, pathPoints))
                        {
                            CreatePolyline(subPath, svgOrigin, tranformation, lineStyle, view, elements, elevation);
                        }
                    }
                }
                progressForm.Increment(1);
            }
        }

        /// <summary>
        /// Places one raster image and reports it in aOutTextures. Group and image translations are
        /// added and their rotations summed; their scales are multiplied, defaulting to 1. A new
        /// ImageType is created from the file on every call, even for a file already used.
        /// Elevation defaults to 0 and is not passed by GenerateImages.
        /// </summary>
        private void PlaceImage(SvgImage image, string strFileName,  Group group, Point origin, Document doc, View view, ref List<TextureImageInfo> aOutTextures, double elevation = 0)
        {
            //Position
            Point groupTranslation = group.GetTranslation() ?? new Point(0, 0);
            Point imageTranslation = image.GetTranslation() ?? new Point(0, 0);

            // A missing group or image translation counts as (0, 0), so the sum falls back to
            // whichever part exists.
            Point totalTranslation = new Point(
                groupTranslation.X + imageTranslation.X,
                groupTranslation.Y + imageTranslation.Y
            );

            //Rotation
            double totalRotation = group.GetRotation() + image.GetRotation();

            //Scale
            Point groupScale = group.GetScale() ?? new Point(1, 1);
            Point imageScale = image.GetScale() ?? new Point(1, 1);

            // Example: group scale (2, 1) and image scale (0.5, -1) give scaleX 1 and scaleY -1. A
            // negative product later flips the sign of the stored height.
            double scaleX = groupScale.X * imageScale.X;
            double scaleY = groupScale.Y * imageScale.Y;

            // The reference point is the translation minus the SVG origin, converted from meters
            // to feet without the ×1000 used for paths and labels. It is then rotated by the
            // negative project angle like the other elements.
            double angle = doc.ActiveProjectLocation.GetProjectPosition(XYZ.Zero).Angle;
            Transform transformation = Transform.CreateRotation(XYZ.BasisZ, -angle);
            //Apply transformations
            XYZ referencePoint = transformation.OfPoint(new XYZ(Solveria.Common.Utils.ConvertMetersToFeet((totalTranslation.X - origin.X)), Solveria.Common.Utils.ConvertMetersToFeet((totalTranslation.Y - origin.Y)), elevation));

            // Create an image options object and set its path to the image file
            ImageTypeOptions imageOptions = new ImageTypeOptions();
            // The image file is read from strFileName, which is the resolved path, while the
            // reported TexturePath keeps image.ImageFile.
            imageOptions.SetPath(strFileName);

            // Create an image type from the image options
            ImageType imageType = ImageType.Create(doc, imageOptions);

            // Create an image placement options object and set its location
            ImagePlacementOptions placementOptions = new ImagePlacementOptions();
            // Later the corner is computed as referencePoint minus half the box, so this location
            // is treated as the image centre.
            placementOptions.Location = referencePoint;

            // Place an image in the document
            ImageInstance imageInstance = ImageInstance.Create(doc, view, imageType.Id, placementOptions);

            // The size is set only when an instance was created; Math.Abs keeps Revit's width and
            // height positive even when a scale is negative.
            if (imageInstance != null)
            {
                //Scales and dimensions
                imageInstance.get_Parameter(BuiltInParameter.RASTER_PARAM_WIDTH).Set(Math.Abs(Solveria.Common.Utils.ConvertMetersToFeet(image.Width * scaleX)));
                imageInstance.get_Parameter(BuiltInParameter.RASTER_PARAM_HEIGHT).Set(Math.Abs(Solveria.Common.Utils.ConvertMetersToFeet(image.Height * scaleY)));

                //Rotation
                if (Math.Abs(totalRotation) > 0)
                {
                    XYZ rotationPointPlus10 = new XYZ(referencePoint.X, referencePoint.Y, referencePoint.Z + 10);
                    Line axis = Line.CreateBound(referencePoint, rotationPointPlus10);
                    imageInstance.Location.Rotate(axis, -totalRotation);
                }

                // The box size stays in meters and keeps the sign of the scale, unlike the
                // Math.Abs values written to the instance.
                double boxWidth = image.Width * scaleX;
                double boxHeight = image.Height * scaleY;

                double halfWidthFt = Solveria.Common.Utils.ConvertMetersToFeet(boxWidth) / 2;
                double halfHeightFt = -Solveria.Common.Utils.ConvertMetersToFeet(boxHeight) / 2;

                // halfHeightFt is negative, so subtracting it moves the corner up. With a box of 4 x 2
                // (in feet), the corner lands at reference + (-2, +1) before rotation.
                XYZ BL = new XYZ(referencePoint.X - halfWidthFt, referencePoint.Y - halfHeightFt, referencePoint.Z);
                // The corner is turned by the same -totalRotation as the instance, so the reported
                // corner follows the rotated image.
                BL = RotatePoint(BL, referencePoint,  -totalRotation);

                // The corner is converted back from feet to meters for the caller.
                double BLx_meters = Solveria.Common.Utils.ConvertToMeters(BL.X);
                double BLy_meters = Solveria.Common.Utils.ConvertToMeters(BL.Y);

                // Prepare the object
                TextureImageInfo entry = new TextureImageInfo
                {
                    TexturePath = image.ImageFile,
                    BLXmeters = BLx_meters,
                    BLYmeters = BLy_meters,
                    Widthmeters = boxWidth,
                    Heightmeters = boxHeight,
                    RotationAngleRad = totalRotation
                };

                // Only images that produced an instance are reported.
                aOutTextures.Add(entry);
            }
        }

        /// <summary>
        /// Draws an image box outline and helper lines as model lines on the view's sketch plane,
        /// so it needs an open transaction. The lines are a 10-foot segment along X from the
        /// origin, a segment from the origin to refPoint at Z 0, a segment from 10 feet below-left
        /// to the first corner, and the four box edges. The corners use the same offsets and
        /// rotation as PlaceImage.
        /// </summary>
        private void GenerateDebugLines( SvgImage image, Document doc, View view, double rotation, double scaleX, double scaleY, XYZ refPoint)
        {
            // Vypočítej daun box

            double boxWidth = Solveria.Common.Utils.ConvertMetersToFeet(image.Width * scaleX);
            double boxHeight = Solveria.Common.Utils.ConvertMetersToFeet(image.Height * scaleY);

            double boxCenterOffsetX = boxWidth / 2 ;
            double boxCenterOffsetY = -boxHeight / 2;

            // Rohové body neotočeného boxu
            XYZ bottomLeft = new XYZ(refPoint.X - boxCenterOffsetX, refPoint.Y - boxCenterOffsetY, refPoint.Z);
            XYZ bottomRight = new XYZ(refPoint.X + boxCenterOffsetX, refPoint.Y - boxCenterOffsetY, refPoint.Z);
            XYZ topLeft = new XYZ(refPoint.X - boxCenterOffsetX, refPoint.Y + boxCenterOffsetY, refPoint.Z);
            XYZ topRight = new XYZ(refPoint.X + boxCenterOffsetX, refPoint.Y + boxCenterOffsetY, refPoint.Z);

            // Otočené body
            bottomLeft = RotatePoint(bottomLeft, refPoint, -rotation);
            bottomRight = RotatePoint(bottomRight, refPoint, -rotation);
            topLeft = RotatePoint(topLeft, refPoint, -rotation);
            topRight = RotatePoint(topRight, refPoint, -rotation);

            // Vytvoř debug čáry
            Line[] lines = new Line[] {
                        Line.CreateBound(new XYZ(0, 0,0), new XYZ(10, 0, 0)),
                        Line.CreateBound(new XYZ(refPoint.X, refPoint.Y, 0), new XYZ(0, 0, 0)),
                        Line.CreateBound(new XYZ(bottomLeft.X - 10, bottomLeft.Y - 10, 0),bottomLeft),
                        Line.CreateBound(bottomLeft, bottomRight),
                        Line.CreateBound(bottomRight, topRight),
                        Line.CreateBound(topRight, topLeft),
                        Line.CreateBound(topLeft, bottomLeft)
                    };

            // V rámci transakce vykresli debug čáry
            foreach (Line ln in lines)
            {
                doc.Create.NewModelCurve(ln, view.SketchPlane);
            }
        }

        /// <summary>
        /// Standard counter-clockwise rotation in the XY plane about origin, keeping Z. Example:
        /// point (1, 0), origin (0, 0) and angle π/2 give (0, 1).
        /// </summary>
        private XYZ RotatePoint(XYZ point, XYZ origin, double angle)
        {
            // Provede rotaci kolem origin o dané angle (v radiánech)
            double cos = Math.Cos(angle);
            double sin = Math.Sin(angle);

            double dx = point.X - origin.X;
            double dy = point.Y - origin.Y;

            double x = origin.X + (dx * cos - dy * sin);
            double y = origin.Y + (dx * sin + dy * cos);

            return new XYZ(x, y, point.Z);
        }

        /// <summary>
        /// Generate photographies
        /// </summary>
        /// <param name="svgOrigin"></param>
        /// <param name="view"></param>
        /// <param name="group"></param>
        private void GenerateImages(Point svgOrigin, View view, Group group, ref List<TextureImageInfo> aOutTextures)
        {
            // Each image is tried at ImageFilePath first; an image found in neither place is
            // skipped without any message. TextureDir and the file name are joined by plain
            // concatenation, so the result only points into that folder when TextureDir ends with
            // a separator.
            if (group.Images != null && group.Images.Count > 0)
            {
                foreach (SvgImage image in group.Images)
                {
                    if (image.ImageFilePathExists)
                    {
                        PlaceImage(image, image.ImageFilePath, group, svgOrigin, doc, view, ref aOutTextures);
                    }

                    // This path is tried only when the image is not at ImageFilePath, so an image
                    // found in both places is placed and reported once.
                    string tryTexPath = Solveria.Addon.RevitAddon.Instance.TextureDir + image.ImageFile;

                    if (!image.ImageFilePathExists && System.IO.File.Exists(tryTexPath))
                    {
                        PlaceImage(image, tryTexPath, group, svgOrigin, doc, view, ref aOutTextures);
                    }
                }
            }
        }

        /// <summary>
        /// Generate text labels
        /// </summary>
        /// <param name="tranformation"></param>
        /// <param name="svgOrigin"></param>
        /// <param name="view"></param>
        /// <param name="elements"></param>
        /// <param name="group"></param>
        private void GenerateLabels(Transform transformation, Point svgOrigin, View view, double elevation, ICollection<ElementId> elements, Group group, Element textStyleEl)
        {
            // Each label is anchored like a path point and rotated by the project angle. Its own
            // rotation comes from the transform string alone, because the project angle moves only
            // the anchor point.
            foreach (Label label in group.Labels)
            {
                XYZ point = ConvertToXyz(label.X, label.Y, svgOrigin, elevation, 1000);
                string t = label.Transform;
                // Degrees to radians with a fixed π approximation: 90 becomes 90 / 360 × 2 ×
                // 3.1415926 = 1.5707963.
                double rotation = GetRotation(t) / 360 * 2 * 3.1415926;

                point = transformation.OfPoint(point);
                // Without a group text style, the document's default text note type is used.
                ElementId textId = textStyleEl?.Id;

                if (textStyleEl == null)
                {
                    textId = doc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);
                }

                // The cast requires textId to name a TextNoteType; any other element gives null
                // here, and reading Id then throws.
                TextNoteOptions textOptions = new TextNoteOptions
                {
                    TypeId = (doc.GetElement(textId) as TextNoteType).Id,
                    HorizontalAlignment = HorizontalTextAlignment.Left,
                    Rotation = rotation
                };

                TextNote textNote = TextNote.Create(doc, view.Id, point, label.Text, textOptions);

                // Left alignment is set again on the note, and vertical middle alignment is
                // applied only after creation.
                textNote.HorizontalAlignment = HorizontalTextAlignment.Left;
                textNote.VerticalAlignment = VerticalTextAlignment.Middle;

                // Only these two layer names get a fixed note width; other layers keep the width
                // Revit gives the new note.
                switch (group.Layer)
                {
                    case "BT_copyright":
                        textNote.Width = 3;
                        break;
                    case "BT_BPEJ":
                        textNote.Width = 2;
                        break;    
                }
                // One progress step per label, matching the label count added to total.
                elements.Add(textNote.Id);
                progressForm.Increment(1);
            }
        }

        /// <summary>
        /// Returns the first number inside rotate(...), parsed with the invariant culture, so
        /// "translate(5 5) rotate(-30.5 10 20)" gives -30.5. Extra numbers must be separated by
        /// whitespace: "rotate(45,10,20)" does not match and gives 0. The result is also 0 for
        /// null, for strings without "rotate", and for numbers written like ".5".
        /// </summary>
        private double GetRotation(string transform)
        {
            if (transform != null)
            {
                if (transform.Contains("rotate"))
                {
                    Match match = Regex.Match(transform ?? "", @"rotate\((-?\d+(\.\d+)?)(\s+-?\d+(\.\d+)?)*\)");

                    if (match.Success)
                    {
                        try
                        {
                            return double.Parse(match.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Generate symbol instances 
        /// </summary>
        /// <param name="app"></param>
        /// <param name="svgOrigin"></param>
        /// <param name="view"></param>
        /// <param name="elements"></param>
        /// <param name="group"></param>
        private void GenerateSymbolUses(UIApplication app, Point svgOrigin, View view, double elevation, ICollection<ElementId> elements, Group group)
        {
            // Symbol positions use the same ×1000 conversion and project rotation as labels, with
            // the rotation rebuilt for each use. Symbol uses are not counted in total, so they
            // never advance the progress bar.
            foreach (Use use in group.Uses)
            {
                Point usePos = use.GetPosition();
                XYZ point = ConvertToXyz(usePos.X, usePos.Y, svgOrigin, elevation, 1000);
                // The project north rotation applies to symbols as to lines and labels.
                point = Transform.CreateRotation(XYZ.BasisZ, -doc.ActiveProjectLocation.GetProjectPosition(XYZ.Zero).Angle).OfPoint(point);
                FamilySymbol rvtFamilySymbol = null;

                // The SVG symbol reference has its '#' characters trimmed to form the family type
                // name.
                rvtFamilySymbol = GetRvtFamilySymbol(use.SymbolId.Trim('#'), doc);
                if (rvtFamilySymbol == null)
                {
                    // In case the symbol has not yet been loaded
                    string mapResource = System.IO.Path.GetFullPath(System.IO.Path.Combine(Assembly.GetExecutingAssembly().Location, "..\\..\\Resources\\MapSymbols"));
                    mapResource = System.IO.Path.Combine(mapResource, use.SymbolId.Trim('#')) + ".rfa";
                    if (File.Exists(mapResource))
                    {
                        // The family is loaded into the active UI document's document and its
                        // loaded type is returned through the out parameter.
                        var activeDoc = app.ActiveUIDocument.Document;
                        // A file without the named type loads nothing; the symbol is then missing.
                        if (!activeDoc.LoadFamilySymbol(mapResource, use.SymbolId.Trim('#'), out rvtFamilySymbol))
                        {
                            Console.WriteLine("\nMissingSymbol:" + use.GetSymbolId());
                            continue;
                        }
                    }
                    else
                    {
                        // A symbol with no loaded type and no .rfa file is logged to the console
                        // and skipped.
                        Console.WriteLine("\nMissingSymbol:" + use.GetSymbolId());
                        continue;
                    }
                }
                // Revit requires a family type to be activated before instances of it are placed.
                if (!rvtFamilySymbol.IsActive)
                    rvtFamilySymbol.Activate();

                // Each instance is created in its own SubTransaction and is view-specific, since
                // the plan view is passed.
                using (SubTransaction sub = new SubTransaction(doc))
                {
                    sub.Start();
                    FamilyInstance instance = doc.Create.NewFamilyInstance(point, rvtFamilySymbol, view);
                    if (instance != null)
                    {
                        elements.Add(instance.Id);
                    }
                    sub.Commit();
                }
            }
        }

        /// <summary>
        /// Returns the first detail-component family type in the generator's document whose name
        /// matches exactly, or null when none does.
        /// </summary>
        private FamilySymbol GetRvtFamilySymbol(string name, Document document)
        {
            return new FilteredElementCollector(doc).OfClass(typeof(FamilySymbol))
                    .OfCategory(BuiltInCategory.OST_DetailComponents).Where(x => x.Name == name)
                                                                .FirstOrDefault() as FamilySymbol;
        }

        /// <summary>
        /// Compare two point collection of path and subpath
        /// </summary>
        /// <param name="pointsSubpath"></param>
        /// <param name="points"></param>
        /// <returns></returns>
        private bool AreSame(IEnumerable<Point> pointsSubpath, IEnumerable<Point> points)
        {
            // Points are compared in order with exact equality: lists of different length, or the
            // same points in another order, count as different. Two empty lists count as the same.
            Point[] subpath = pointsSubpath.ToArray();
            Point[] path = points.ToArray();

            if (subpath.Length == path.Length)
            {
                for (int i = 0; i < subpath.Length; i++)
                {
                    if (subpath[i].X != path[i].X || subpath[i].Y != path[i].Y)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Create and draw svg polyline 
        /// </summary>
        /// <param name="path"></param>
        /// <param name="svgOrigin"></param>
        /// <param name="tranformation"></param>
        /// <param name="lineStyle"></param>
        /// <param name="view"></param>
        /// <param name="elements"></param>
        private void CreatePolyline(Path path, Point svgOrigin, Transform tranformation, ElementId lineStyle, View view, ICollection<ElementId> elements, double elevation = 0)
        {
            // firstPoint is used only to close the ring when path.Closed is true.
            XYZ firstPoint = XYZ.Zero;
            XYZ prevPoint = XYZ.Zero;
            bool first = true;

            // Each segment joins the previous point to the current one, both rotated by the
            // project transform. A one-point path draws nothing unless it is closed, and then the
            // closing segment has zero length and is skipped.
            foreach (Point point in path.GetPoints())
            {
                // Points are scaled ×1000 from the SVG origin before conversion to feet.
                XYZ actualPoint = ConvertToXyz(point, svgOrigin, elevation, 1000);

                if (first)
                {
                    firstPoint = actualPoint;
                    first = false;
                }
                else
                {
                    // A null result means the segment was shorter than minLineLength, so repeated
                    // consecutive points leave no element behind.
                    ModelLine cl = ModelDetailLine(doc, tranformation.OfPoint(actualPoint), tranformation.OfPoint(prevPoint), lineStyle, view);
                    if (cl != null)
                    {
                        elements.Add(cl.Id);
                    }
                }
                prevPoint = actualPoint;
            }

            // For an empty closed path, prevPoint and firstPoint are both zero, so the closing
            // line is dropped as too short.
            if (path.Closed)
            {
                ModelLine cl = ModelDetailLine(doc, tranformation.OfPoint(prevPoint), tranformation.OfPoint(firstPoint), lineStyle, view);
                if (cl != null)
                {
                    elements.Add(cl.Id);
                }
            }
        }

        /// <summary>
        /// Retrieve rgb analog from svg rgb color
        /// </summary>
        /// <param name="rgb">color string source, example value: 255,255,255</param>
        /// <returns>3 byte value of color</returns>
        private int GetRvtColor(string rgb)
        {
            // Turns "r,g,b" into a Win32 color value with red in the low byte: "255,0,0" gives 255
            // and "0,0,255" gives 16711680. A string without exactly three parts gives 0, and a
            // part above 255 or not a number makes Convert.ToByte throw.
            string[] colorRgb = rgb.Split(',');
            if (colorRgb.Count() != 3)
            {
                return 0;
            }
            return ColorTranslator.ToWin32(Color.FromArgb(Convert.ToByte(colorRgb[0]), Convert.ToByte(colorRgb[1]), Convert.ToByte(colorRgb[2])));
        }

        /// <summary>
        /// Create line style wit giving name, color and width
        /// </summary>
        /// <param name="doc">Revit document</param>
        /// <param name="name">line style name</param>
        /// <param name="color">color in string format. Example: 255,255,255</param>
        /// <param name="pen">line width</param>
        /// <returns>element id of revit line style</returns>
        private ElementId CreateLineStyle(Document doc, string name, string color = "0,0,0", int pen = 1)
        {
            // An existing Lines subcategory with exactly this name is reused as it is, with its
            // color left unchanged.
            Category linestyles = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Lines);

            foreach (Category cat in linestyles.SubCategories)
            {
                if (string.Equals(cat.Name, name))
                {
                    return cat.GetGraphicsStyle(GraphicsStyleType.Projection).Id;
                }
            }
            Category lineCategory;
            using (SubTransaction subTrans = new SubTransaction(doc))
            {
                subTrans.Start();
                // Needs an open transaction around the SubTransaction. The color is applied only
                // when the string has three parts, so the new subcategory otherwise keeps its
                // default color.
                lineCategory = doc.Settings.Categories.NewSubcategory(linestyles, name);
                string[] colorRgb = color.Split(',');
                if (colorRgb.Count() == 3)
                {
                    lineCategory.LineColor = new Autodesk.Revit.DB.Color(Convert.ToByte(colorRgb[0]), Convert.ToByte(colorRgb[1]), Convert.ToByte(colorRgb[2]));
                }
                subTrans.Commit();
            }
            // Callers store the projection graphics style id, which is what ModelDetailLine
            // assigns as the line style.
            return lineCategory.GetGraphicsStyle(GraphicsStyleType.Projection).Id;
        }

        /// <summary>
        /// Retrieve a textnote type
        /// If the text doesn't exist in the project -> create a new one
        /// </summary>
        /// <param name="doc">Revit document</param>
        /// <param name="name">textnote name</param>
        /// <param name="height">textnote height</param>
        /// <param name="fontName">font name</param>
        /// <param name="color">color</param>
        /// <param name="bold">true- if text is bold otherwise false</param>
        /// <param name="italic">rue- if text is italic otherwise false</param>
        /// <returns>textnote type id</returns>
        private ElementId CreateTextStyle(Document doc, string name, double height, string fontName = "Arial", string color = "0,0,0", bool bold = false, bool italic = false)
        {
            // The name is the key built by GetTextStyleKey, so an existing type with that name is
            // returned unchanged, whatever its settings.
            var col = new FilteredElementCollector(doc).OfClass(typeof(TextNoteType)).ToElements();
            var elms = col.Where(x => x.Name.Equals(name));

            if (elms.FirstOrDefault() != null)
            {
                return elms.FirstOrDefault().Id;
            }

            // The new type is copied from the first text note type in the document; with none, the
            // cast yields null and Duplicate throws.
            Element defTxt = new FilteredElementCollector(doc).OfClass(typeof(TextNoteType)).ToElements().FirstOrDefault();

            TextNoteType newTxt;
            using (SubTransaction subTrans = new SubTransaction(doc))
            {
                subTrans.Start();
                newTxt = (defTxt as ElementType).Duplicate(name) as TextNoteType;
                // LINE_COLOR takes the packed integer from GetRvtColor rather than the "r,g,b"
                // string.
                newTxt.get_Parameter(BuiltInParameter.LINE_COLOR).Set(GetRvtColor(color));
                newTxt.get_Parameter(BuiltInParameter.TEXT_BACKGROUND).Set(1.0);//0 = transparent
                newTxt.get_Parameter(BuiltInParameter.TEXT_FONT).Set(fontName);
                newTxt.get_Parameter(BuiltInParameter.TEXT_ITALIC).Set(Convert.ToInt16(italic));//0 or 1
                newTxt.get_Parameter(BuiltInParameter.TEXT_TAB_SIZE).Set(Utils.ConvertToFeet(2));
                newTxt.get_Parameter(BuiltInParameter.TEXT_MARGIN_VERTICAL).Set(0);
                newTxt.get_Parameter(BuiltInParameter.TEXT_MARGIN_HORIZONTAL).Set(0);
                newTxt.get_Parameter(BuiltInParameter.TEXT_SHOW_BORDER).Set(ElementId.InvalidElementId);
                newTxt.get_Parameter(BuiltInParameter.TEXT_SHOW_PROPERTIES_ON_CREATE).Set(1);//1 or zero
                newTxt.get_Parameter(BuiltInParameter.TEXT_STYLE_BOLD).Set(Convert.ToInt16(bold));//0 or 1
                // The width factor has no unit: 1 keeps the font's own width.
                newTxt.get_Parameter(BuiltInParameter.TEXT_WIDTH_SCALE).Set(1.0);
                // The size is passed through Utils.ConvertToFeet, so height is read in that
                // helper's input unit.
                newTxt.get_Parameter(BuiltInParameter.TEXT_SIZE).Set(Utils.ConvertToFeet(height));
                newTxt.get_Parameter(BuiltInParameter.TEXT_OFFSET_DIM_LINE).Set(0);
                subTrans.Commit();
            }
            return newTxt.Id;
        }

        /// <summary>
        /// Convert svg point to revit xyz coordinates
        /// </summary>
        /// <param name="point"></param>
        /// <param name="origin"></param>
        /// <param name="elevation"></param>
        /// <param name="multiply"></param>
        /// <returns></returns>
        private XYZ ConvertToXyz(Point point, Point origin, double elevation = 0, int multiply = 1000)
        {
            // Example: point X 1.5 with origin X 1.0 and multiply 1000 passes 500 to
            // Utils.ConvertToFeet. The elevation goes into Z unscaled.
            return new XYZ(Utils.ConvertToFeet((point.X - origin.X) * multiply), Utils.ConvertToFeet((point.Y - origin.Y) * multiply), elevation);
        }

        /// <summary>
        /// Convert svg point to revit xyz coordinates
        /// </summary>
        /// <param name="point"></param>
        /// <param name="origin"></param>
        /// <param name="elevation"></param>
        /// <param name="multiply"></param>
        /// <returns></returns>
        private XYZ ConvertToXyz(double x, double y, Point origin, double elevation = 0, int multiply = 1000)
        {
            // Same conversion as the Point overload, for callers holding bare coordinates.
            return new XYZ(Utils.ConvertToFeet((x - origin.X) * multiply), Utils.ConvertToFeet((y - origin.Y) * multiply), elevation);
        }

        /// <summary>
        /// Create revit model curve without create new sketch
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="p"></param>
        /// <param name="q"></param>
        /// <param name="lineStyle"></param>
        private ModelLine ModelDetailLine(Document doc, XYZ p, XYZ q, ElementId lineStyle, View view)
        {
            // Distances here are in feet, after conversion and rotation.
            if (p.DistanceTo(q) < minLineLength)
            {
                return null;
            }

            Line l = Line.CreateBound(p, q);

            // The line is a model curve on the view's sketch plane, so that plane must exist;
            // CreateView assigns one to every plan it creates.
            ModelLine ml = doc.Create.NewModelCurve(l, view.SketchPlane) as ModelLine;
            if (lineStyle != null)
            {
                ml.LineStyle = doc.GetElement(lineStyle);
            }
            return ml;
        }

        private View CreateViewLevel(string name, double elevation, ViewFamily viewFamily = ViewFamily.FloorPlan, int scale = 200)
        {
            // Any plan with this name is reused whatever its level elevation; elevation matters
            // only when a new plan has to be created.
            var col = new FilteredElementCollector(doc).OfClass(typeof(ViewPlan)).Cast<ViewPlan>();
            var elements = col.Where(x => x.Name == name);

            ViewPlan viewPlan = null;
            using (SubTransaction subTrans = new SubTransaction(doc))
            {
                subTrans.Start();
                if (elements.Count() > 0)
                {
                    viewPlan = elements.FirstOrDefault();
                }
                else
                {
                    viewPlan = CreateView(name, elevation, scale);
                }

                // The crop region is shown only when the parameter exists and is writable.
                Parameter cropRegionParameter = viewPlan.get_Parameter(BuiltInParameter.VIEWER_SHOW_CROP_REGION);
                if (cropRegionParameter != null)
                {
                    if (!cropRegionParameter.IsReadOnly)
                    {
                        cropRegionParameter.Set(1);
                    }
                }
                subTrans.Commit();
            }
            return viewPlan;
        }
        private ViewPlan CreateView(string name, double elevation, int scale)
        {
            // First throws when the document has no floor plan view family type.
            var vftype = new FilteredElementCollector(doc).OfClass(typeof(ViewFamilyType)).Cast<ViewFamilyType>()
                                      .First(t => t.ViewFamily == ViewFamily.FloorPlan);

            // A level is reused only when both its name and its exact elevation match; otherwise a
            // new one is created.
            var level = new FilteredElementCollector(doc).OfClass(typeof(Level)).Cast<Level>().Where(x => x.Elevation == elevation && x.Name == name).FirstOrDefault();

            if (level == null)
            {
                level = CreateLevel(name, elevation);
            }

            ViewPlan viewPlan = ViewPlan.Create(doc, vftype.Id, level.Id);
            // A new plan has no sketch plane; the map's model lines are drawn on the level's.
            viewPlan.SketchPlane = SketchPlane.Create(doc, level.Id);
            // The plan is named after its level. CreateViewLevel calls this only when no plan has
            // that name, so the rename does not clash with an existing plan.
            viewPlan.Name = name;
            viewPlan.Scale = scale;
            // Clearing the template lets the scale and category visibility set here take effect.
            viewPlan.ViewTemplateId = ElementId.InvalidElementId;
            viewPlan.SetCategoryHidden(doc.Settings.Categories.get_Item(BuiltInCategory.OST_Cameras).Id, false);

            return viewPlan;
        }

        private Level CreateLevel(string name, double elevation)
        {
            // The elevation is in Revit's internal feet; a null level is turned into an exception
            // with the localized message.
            Level level = Level.Create(doc, elevation);
            if (level == null)
            {
                throw new Exception(Solveria.LocalizedStrings.ErrLevelCreated);
            }
            level.Name = name;
            return level;
        }

        /// <summary>
        /// Closes and disposes the progress window when one was created; when none was created it
        /// does nothing.
        /// </summary>
        public void Dispose()
        {
            if (progressForm != null)
            {
                progressForm.Close();
            }

            if (progressForm != null && !progressForm.IsDisposed)
            {
                progressForm.Dispose();
            }
        }
    }
}
