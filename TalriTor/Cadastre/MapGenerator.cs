/*
 * Turns an SVG map into Revit drafting content. The SVG is deserialized, and one Lines subcategory
 * and one text note type are created or reused per distinct group style. The content is then drawn
 * into a floor plan on a level named "BT_" plus the localized Layout string. Paths become model
 * lines, labels become text notes, symbol uses become detail family instances, and images become
 * imported rasters whose placement is returned as TextureImageInfo. Every map coordinate is
 * shifted by the SVG origin, scaled, and rotated about Z by the negative project position angle. A
 * Create method must run first: it assigns progressForm, which GeneratePaths and GenerateLabels
 * increment, and it collects element ids that are then grouped under a GUID-suffixed group type
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using TalriTor.Cadastre.Objects;
using Solveria.Common;
using MelroBex;
using Solveria;
using Solveria.Addon;
using TalriTor.Catalogues.Commands.Cadastre;
using System.IO;
using System.Text.RegularExpressions;
using Autodesk.Revit.UI;
using System.Reflection;
using Point = TalriTor.Cadastre.Objects.Point;
using Path = TalriTor.Cadastre.Objects.Path;
using Group = TalriTor.Cadastre.Objects.Group;
using SvgImage = TalriTor.Catalogues.Commands.Cadastre.Objects.SvgImage;

namespace TalriTor.Cadastre
{
    /// <summary>
    /// Disposing the generator closes and disposes any progress form the last map run left open.
    /// </summary>
    public class MapGenerator : IDisposable
    {
        //temp.window where progress bar is displayed
        Document doc;
        /// <summary>
        /// Assigned by a Create method with the count of paths plus labels; GeneratePaths and
        /// GenerateLabels call Increment on it, so they must not run before it is set.
        /// </summary>
        ProgressForm progressForm;
        /// <summary>
        /// Threshold in Revit internal units below which ModelDetailLine draws nothing and returns
        /// null, so no id is collected for that segment.
        /// </summary>
        const double minLineLength = 0.000000001;

        /// <summary>
        /// Every lookup, transaction and created element in this class targets this document.
        /// </summary>
        public MapGenerator(Document doc)
        {
            this.doc = doc;
        }

        /// <summary>
        /// Does nothing when no map run has created a form; Dispose repeats the same steps, and
        /// Dispose is only called when Close has not already disposed the form.
        /// </summary>
        public void DestroyProgressForm()
        {
            if (progressForm != null)
            {
                progressForm.Close();
                if (!progressForm.IsDisposed) // if no session
                    progressForm.Dispose();
            }
        }

        /// <summary>
        /// The key is both the dictionary key for the text type and the name given to the Revit
        /// TextNoteType. For example, TextStyle "T", size 2.5, "Arial", color "0,0,0", bold true
        /// and italic false give "T2.5Arial0,0,0TrueFalse". The size and booleans use
        /// current-culture ToString. A null TextStyle yields "", meaning the group's labels use the
        /// default text type.
        /// </summary>
        private string GetTextStyleKey(Group group)
        {
            return group.TextStyle == null
                ? ""
                : group.TextStyle + group.FontSize.ToString() + group.FontName + group.Color.ToString() +
                  group.IsBold.ToString() + group.IsItalic.ToString();
        }

        /// <summary>
        /// Returns false only when the SVG cannot be deserialized; otherwise it draws the map,
        /// appends image placements to aOutTextures, activates the map view and returns true. The
        /// progress form is left open here; Dispose or DestroyProgressForm closes it.
        /// </summary>
        public bool CreateMapGrouped(string downloadedFile, UIApplication app, Point2D transformPoint, ref List<TextureImageInfo> aOutTextures)
        {
            Svg svg = XmlParser.DeserializeElement<Svg>(downloadedFile);
            if (svg == null)
                return false;

            // Only paths and labels are counted because only GeneratePaths and GenerateLabels
            // advance the progress bar; images and symbol uses are not counted.
            int numItems = 0;
            
            ProjectPosition position = doc.ActiveProjectLocation.GetProjectPosition(XYZ.Zero);
            double angle = position.Angle;
            // This rotation is applied to every path and label point, so the drawn map turns
            // opposite to the project position angle taken at the internal origin.
            Transform transformation = Transform.CreateRotation(XYZ.BasisZ, -angle);
            // Replaced by the map view below; whatever view this holds at the end becomes the
            // active view.
            View view = doc.ActiveView;

            // The drawing transaction and the grouping transaction are assimilated into a single
            // undo entry.
            using (TransactionGroup tGroup = new TransactionGroup(doc, "Create and Edit Group"))
            {
                // Start the transaction group
                tGroup.Start();
            
                // Ids of lines, text notes and family instances collect here; imported images are
                // not added, so they stay outside the Revit group.
                ICollection<ElementId> elements = new List<ElementId>();
                using (Transaction t = new Transaction(doc, "SolveRia - cadastre generator"))
                {
                    t.Start();

                    // suppress errors
                    FailureHandlingOptions options = t.GetFailureHandlingOptions();
                    options.SetFailuresPreprocessor(new InaccurateLine());
                    t.SetFailureHandlingOptions(options);

                    // Text type keys and line style names share this one dictionary, so each
                    // distinct string creates its style only once. Creating all styles up front
                    // lets the drawing loop only look them up.
                    var styles = new Dictionary<string, ElementId>();

                    foreach (var group in svg.Groups)
                    {
                        var tsKey = GetTextStyleKey(group);
                        if (!string.IsNullOrEmpty(tsKey) && !styles.ContainsKey(tsKey))
                        {
                            ElementId id = CreateTextStyle(doc, tsKey, group.FontSize, group.FontName, group.Color,
                                group.IsBold, group.IsItalic);
                            styles.Add(tsKey, id);
                        }

                        if (!string.IsNullOrEmpty(group.LineStyle) && !styles.ContainsKey(group.LineStyle))
                        {
                            ElementId id = CreateLineStyle(doc, group.LineStyle, group.Color, group.Pen);
                            styles.Add(group.LineStyle, id);
                        }

                        numItems += group.Paths.Count + group.Labels.Count;
                    }

                    // The origin is shifted by transformPoint unless either coordinate already
                    // equals the negated offset. For example, origin (100, 200) with
                    // transformPoint (10, 20) becomes (90, 180), but an origin X of -10 leaves
                    // both coordinates unchanged.
                    Point svgOrigin = svg.GetOrigin();
                    if (!(svgOrigin.X == -transformPoint.X || svgOrigin.Y == -transformPoint.Y))
                    {
                        svgOrigin.X -= transformPoint.X;
                        svgOrigin.Y -= transformPoint.Y;
                    }

                    progressForm = App.mainApp.GetProgress(Solveria.LocalizedStrings.MsgMapZoneCreating + "...", numItems);
                    // The view is found or created at elevation 0, and the Z of every path, label
                    // and symbol point is its level's project elevation.
                    view = CreateViewLevel("BT_" + Solveria.LocalizedStrings.Layout, (0), ViewFamily.FloorPlan);
                    double elevation = view.GenLevel.ProjectElevation;

                    // Within each group, images are placed first, then paths, labels and symbol
                    // uses.
                    foreach (Group group in svg.Groups) // pre set group styles and commit new elements
                    {
                        GenerateImages(svgOrigin, view, group, ref aOutTextures);

                        Element textStyleEl = null;
                        var tsKey = GetTextStyleKey(group);
                        if (tsKey != "" && styles.ContainsKey(tsKey))
                            textStyleEl = doc.GetElement(styles[tsKey]);

                        ElementId lineStyle = null;
                        // An empty LineStyle passes the null check but is never in the dictionary,
                        // because empty names were skipped above, so those paths keep the default
                        // style.
                        if (group.LineStyle != null && styles.ContainsKey(group.LineStyle))
                            lineStyle = styles[group.LineStyle];

                        GeneratePaths(transformation, svgOrigin, view, elevation, elements, group, lineStyle);
                        GenerateLabels(transformation, svgOrigin, view, elevation, elements, group, textStyleEl);
                        GenerateSymbolUses(app, svgOrigin, view, elevation, elements, group);
                    }

                    t.Commit();
                }

                using (Transaction t = new Transaction(doc, "Create and Name Group"))
                {
                    t.Start();

                    if (elements.Count > 0)
                    {
                        Autodesk.Revit.DB.Group newGroup = doc.Create.NewGroup(elements);
                        // The GUID suffix gives each generated map its own group type name, so
                        // repeated runs do not reuse the same name.
                        newGroup.GroupType.Name = Solveria.LocalizedStrings.Map + "_" + Guid.NewGuid().ToString();
                    }

                    t.Commit();
                }
                // Assimilate the transaction group
                tGroup.Assimilate();
            }

            // The active view is switched only after the transaction group has been assimilated
            // and closed.
            app.ActiveUIDocument.ActiveView = view;
            return true;
        }
        
        /// <summary>
        /// Performs the same steps as CreateMapGrouped inside one transaction. Grouping happens
        /// before commit, and the progress form is closed before commit.
        /// </summary>
        public bool CreateMapOld(string downloadedFile, UIApplication app, Point2D transformPoint, ref List<TextureImageInfo> aOutTextures)
        {
            Svg svg = XmlParser.DeserializeElement<Svg>(downloadedFile);
            if (svg == null)
                return false;

            int numItems = 0;
            ProjectPosition position = doc.ActiveProjectLocation.GetProjectPosition(XYZ.Zero);
            double angle = position.Angle;
            Transform transformation = Transform.CreateRotation(XYZ.BasisZ, -angle);
            View view = doc.ActiveView;

            using (Transaction tran = new Transaction(doc))
            {
                tran.Start("SolveRia - cadastre generator");

                // suppress errors
                FailureHandlingOptions options = tran.GetFailureHandlingOptions();
                // Failures raised while this transaction commits are passed to the InaccurateLine
                // preprocessor.
                options.SetFailuresPreprocessor(new InaccurateLine());
                tran.SetFailureHandlingOptions(options);

                var styles = new Dictionary<string, ElementId>();

                foreach (var group in svg.Groups)
                {
                    var tsKey = GetTextStyleKey(group);
                    if (!string.IsNullOrEmpty(tsKey) && !styles.ContainsKey(tsKey))
                    {
                        ElementId id = CreateTextStyle(doc, tsKey, group.FontSize, group.FontName, group.Color,
                            group.IsBold, group.IsItalic);
                        styles.Add(tsKey, id);
                    }

                    if (!string.IsNullOrEmpty(group.LineStyle) && !styles.ContainsKey(group.LineStyle))
                    {
                        ElementId id = CreateLineStyle(doc, group.LineStyle, group.Color, group.Pen);
                        styles.Add(group.LineStyle, id);
                    }

                    numItems += group.Paths.Count + group.Labels.Count;
                }

                Point svgOrigin = svg.GetOrigin();
                if (!(svgOrigin.X == -transformPoint.X || svgOrigin.Y == -transformPoint.Y))
                {
                    svgOrigin.X -= transformPoint.X;
                    svgOrigin.Y -= transformPoint.Y;
                }

                progressForm = App.mainApp.GetProgress(Solveria.LocalizedStrings.MsgMapZoneCreating + "...", numItems);
                view = CreateViewLevel("BT_" + Solveria.LocalizedStrings.Layout, (0), ViewFamily.FloorPlan);
                double elevation = view.GenLevel.ProjectElevation;

                ICollection<ElementId> elements = new List<ElementId>();

                foreach (Group group in svg.Groups)
                {
                    GenerateImages(svgOrigin, view, group, ref aOutTextures);

                    Element textStyleEl = null;
                    var tsKey = GetTextStyleKey(group);
                    if (tsKey != "" && styles.ContainsKey(tsKey))
                        textStyleEl = doc.GetElement(styles[tsKey]);

                    ElementId lineStyle = null;
                    if (group.LineStyle != null && styles.ContainsKey(group.LineStyle))
                        lineStyle = styles[group.LineStyle];
                
                    GeneratePaths(transformation, svgOrigin, view, elevation, elements, group, lineStyle);
                    GenerateLabels(transformation, svgOrigin, view, elevation, elements, group, textStyleEl);
                    GenerateSymbolUses(app, svgOrigin, view, elevation, elements, group);
                }

                // The group is created only when at least one element id was collected, since a
                // Revit group needs members.
                if (elements.Count > 0)
                {
                    
                    Autodesk.Revit.DB.Group group = doc.Create.NewGroup(elements);
                    group.GroupType.Name = Solveria.LocalizedStrings.Map + "_" + Guid.NewGuid().ToString();
                    
                }

                progressForm.CloseForm();

                tran.Commit();
            }
            
            app.ActiveUIDocument.ActiveView = view;
            return true;
        }

        /// <summary>
        /// Generate paths and uses detail lines
        /// </summary>
        /// <param name="svgOrigin">SVG origin</param>
        /// <param name="view">Revit view</param>
        /// <param name="elevation">elevation above origin for 2D representation</param>
        /// <param name="elements">created elements</param>
        /// <param name="group">group from svg</param>
        /// <param name="lineStyle">line style for paths and subpaths</param>
        private void GeneratePaths(Transform tranformation, Point svgOrigin, View view, double elevation, ICollection<ElementId> elements, Group group,
            ElementId lineStyle)
        {
            // Each path is drawn once, then each of its subpaths is drawn unless its points equal
            // the path's own points exactly, which avoids drawing the same outline twice. The
            // progress bar advances once per path, whatever the number of subpaths.
            foreach (Path path in group.Paths)
            {
                IEnumerable<Point> points = path.GetPoints();
                CreatePolyline(path, svgOrigin, tranformation, lineStyle, view, elements, elevation);
                List<Path> subPaths = path.GetSubPaths().ToList();
                if (subPaths.Count > 0)
                {
                    foreach (Path subPath in subPaths)
                    {
                        IEnumerable<Point> pointsSubpath = subPath.GetPoints();
                        if (!AreSame(pointsSubpath, points))
                        {
                            CreatePolyline(subPath, svgOrigin, tranformation, lineStyle, view, elements, elevation);
                        }
                    }
                }

                progressForm.Increment(1);
            }
        }
        
        /// <summary>
        /// Places an SVG image into the view.
        /// </summary>
        /// <param name="image">details with SVG image</param>
        /// <param name="strFileName">full filename of image to be imported.</param>
        /// <param name="group">SVG group holding the image</param>
        /// <param name="origin">SVG origin</param>
        /// <param name="doc">Active document</param>
        /// <param name="view">View the image is placed in</param>
        /// <param name="aOutTextures">Texture information</param>
        /// <param name="elevation">Elevation of the insertion point</param>
        private void PlaceImage(SvgImage image, string strFileName, Group group, Point origin, Document doc, View view, ref List<TextureImageInfo> aOutTextures, double elevation = 0)
        {
            // Group and image transforms are combined: translations are added, rotations are
            // added, and scales are multiplied, with missing values treated as zero offset or unit
            // scale. For example, group translate (10, 5) plus image (2, 3) gives (12, 8), and
            // group scale (2, 2) times image scale (0.5, 1) gives (1, 2).
            Point groupTranslation = group.GetTranslation() ?? new Point(0, 0);
            Point imageTranslation = image.GetTranslation() ?? new Point(0, 0);
            Point translation = new Point(
                groupTranslation.X + imageTranslation.X,
                groupTranslation.Y + imageTranslation.Y
            );
            double rotation = group.GetRotation() + image.GetRotation();
            Point groupScale = group.GetScale() ?? new Point(1.0, 1.0);
            Point imageScale = image.GetScale() ?? new Point(1.0, 1.0);
            double scaleX = groupScale.X * imageScale.X;
            double scaleY = groupScale.Y * imageScale.Y;

            // The same negative project angle rotation as the map drawing is used, so images line
            // up with paths and labels.
            ProjectPosition position = doc.ActiveProjectLocation.GetProjectPosition(XYZ.Zero);
            double angle = position.Angle;
            Transform transformation = Transform.CreateRotation(XYZ.BasisZ, -angle);

            
            // Unlike ConvertToXyz, image offsets are treated as meters and have no factor of 1000
            // applied.
            XYZ insert = transformation.OfPoint(new XYZ(
                Utils.ConvertMetersToFeet(translation.X - origin.X),
                Utils.ConvertMetersToFeet(translation.Y - origin.Y),
                elevation));

            // Holds the same point as insert; it serves as the pivot when the texture corner is
            // computed below.
            XYZ translatedXYZ = transformation.OfPoint(new XYZ(
                Utils.ConvertMetersToFeet((translation.X - origin.X)),
                Utils.ConvertMetersToFeet((translation.Y - origin.Y)),
                elevation));

            // Create the ImageTypeOptions.
            ImageTypeSource source = ImageTypeSource.Import;
            ImageTypeOptions options = new ImageTypeOptions(strFileName, false, source);
            ImageType type = ImageType.Create(doc, options);

            ImagePlacementOptions placementOps = new ImagePlacementOptions();
            placementOps.Location = insert;

            // Import the image into the view.
            ImageInstance instance = ImageInstance.Create(doc, view, type.Id, placementOps);
            if (instance != null)
            {
                
                // Abs keeps the raster size positive when a scale is negative; the texture info
                // below keeps the signed size.
                instance.get_Parameter(BuiltInParameter.RASTER_SHEETWIDTH)
                    .Set(Math.Abs(Utils.ConvertMetersToFeet((image.Width * scaleX))));
                instance.get_Parameter(BuiltInParameter.RASTER_SHEETHEIGHT)
                    .Set(Math.Abs(Utils.ConvertMetersToFeet((image.Height * scaleY))));
                

                // Set the rotation
                if (Math.Abs(rotation) > 0)
                {
                    
                    // Only the direction of this axis matters; the 10 foot height just gives
                    // CreateBound two distinct points.
                    var zPointOnLineNew = new XYZ(insert.X, insert.Y, insert.Z + 10);
                    Line axis = Line.CreateBound(insert, zPointOnLineNew);
                    
                    instance.Location.Rotate(axis, -rotation);
                }

                double widthMeters = image.Width * scaleX;
                double heightMeters = image.Height * scaleY;

                // Half widths/heights in Revit feet.
                double halfWidthFt = Utils.ConvertMetersToFeet(widthMeters) / 2.0;
                // Because the half height is negated, subtracting it below moves the corner up.
                // For example, a 4 m by 2 m image at unit scale has its corner at about (X - 6.56
                // ft, Y + 3.28 ft) before rotation.
                double halfHeightFt = -Utils.ConvertMetersToFeet(heightMeters) / 2.0; // flip Y

                // Translate relative to the insertion point.
                XYZ bottomLeftRotated = new XYZ(
                    translatedXYZ.X - halfWidthFt,
                    translatedXYZ.Y - halfHeightFt,
                    translatedXYZ.Z
                );

                // The corner turns about the insertion point by the same negated angle as the
                // raster, so it stays attached to the placed image.
                bottomLeftRotated = RotatePoint(bottomLeftRotated, translatedXYZ, -rotation);

                // Convert texture BL to meters
                double textureBottomLeftX = Utils.ConvertToMeters(bottomLeftRotated.X);
                double textureBottomLeftY = Utils.ConvertToMeters(bottomLeftRotated.Y);

                // Width and height are stored unsigned by Abs, so a negative scale gives negative
                // sizes. The rotation is stored un-negated, as the sum of the group and image
                // angles.
                var textureImage = new TextureImageInfo
                {
                    TexturePath = image.ImageFile,
                    BLXmeters = textureBottomLeftX,
                    BLYmeters = textureBottomLeftY,
                    Widthmeters = widthMeters,
                    Heightmeters = heightMeters,
                    RotationAngleRad = rotation
                };
                aOutTextures.Add(textureImage);
                
            }
        }


        /// <summary>
        /// Uses the same corner math as PlaceImage to draw the rotated image rectangle as model
        /// lines on the view's sketch plane. It also draws a 10 foot X marker at the internal
        /// origin, a line from the reference point to the origin, and a diagonal lead-in to the
        /// bottom-left corner. The helper lines lie at Z 0, while the corners keep the reference
        /// point's Z.
        /// </summary>
        private void GenerateDebugLines(SvgImage image, Document doc, View view, double rotation, double scaleX, double scaleY, XYZ refPoint)
        {
            double halfWidth = Utils.ConvertMetersToFeet(image.Width * scaleX) / 2;
            double halfHeight = -Utils.ConvertMetersToFeet(image.Height * scaleY) / 2;

            XYZ bottomLeft = new XYZ(refPoint.X - halfWidth, refPoint.Y - halfHeight, refPoint.Z);
            XYZ bottomRight = new XYZ(refPoint.X + halfWidth, refPoint.Y - halfHeight, refPoint.Z);
            XYZ topLeft = new XYZ(refPoint.X - halfWidth, refPoint.Y + halfHeight, refPoint.Z);
            XYZ topRight = new XYZ(refPoint.X + halfWidth, refPoint.Y + halfHeight, refPoint.Z);

            bottomLeft = RotatePoint(bottomLeft, refPoint, -rotation);
            bottomRight = RotatePoint(bottomRight, refPoint, -rotation);
            topLeft = RotatePoint(topLeft, refPoint, -rotation);
            topRight = RotatePoint(topRight, refPoint, -rotation);

            Line[] lines = new Line[]
            {
                Line.CreateBound(new XYZ(0, 0, 0), new XYZ(10, 0, 0)), // small x axis line
                Line.CreateBound(new XYZ(refPoint.X, refPoint.Y, 0), new XYZ(0, 0, 0)),
                Line.CreateBound(new XYZ(bottomLeft.X - 10, bottomLeft.Y - 10, 0), bottomLeft),
                Line.CreateBound(bottomLeft, bottomRight),
                Line.CreateBound(bottomRight, topRight),
                Line.CreateBound(topRight, topLeft),
                Line.CreateBound(topLeft, bottomLeft)
            };

            foreach (Line line in lines)
            {
                doc.Create.NewModelCurve(line, view.SketchPlane);
            }
        }

        /// <summary>
        /// Rotates counterclockwise in plan about origin and keeps Z. For example, (1, 0) about (0,
        /// 0) by π/2 gives (0, 1).
        /// </summary>
        private XYZ RotatePoint(XYZ point, XYZ origin, double angle)
        {
            double cosTheta = Math.Cos(angle);
            double sinTheta = Math.Sin(angle);

            double x = point.X - origin.X;
            double y = point.Y - origin.Y;

            double rotatedX = origin.X + (x * cosTheta - y * sinTheta);
            double rotatedY = origin.Y + (x * sinTheta + y * cosTheta);

            return new XYZ(rotatedX, rotatedY, point.Z);
        }

        /// <summary>
        /// Images whose files exist neither at their own path nor in the texture folder are skipped
        /// silently. All images are placed at elevation 0, not the view level's elevation.
        /// </summary>
        private void GenerateImages(Point svgOrigin, View view, Group group, ref List<TextureImageInfo> aOutTextures)
        {
            if (group.Images != null && group.Images.Count > 0)
            {
                foreach (SvgImage item in group.Images)
                {
                    if (item.ImageFilePathExists)
                    {
                        PlaceImage(item, item.ImageFilePath, group, svgOrigin, doc, view, ref aOutTextures, 0);
                    }

                    // The texture folder is tried only when the image is not at its own path.
                    string strFile = RevitAddon.Instance.TextureDir + item.ImageFile;
                    if (!item.ImageFilePathExists && System.IO.File.Exists(strFile))
                    {
                        PlaceImage(item, strFile, group, svgOrigin, doc, view, ref aOutTextures, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Each label position is converted, shifted and rotated like path points. The text angle
        /// comes from the label's transform string and is converted from degrees with an
        /// approximate π, so rotate(90) gives about 1.5707963 radians. The project angle is not
        /// added to the text rotation.
        /// </summary>
        private void GenerateLabels(Transform transformation, Point svgOrigin, View view, double elevation, ICollection<ElementId> elements,
            Group group, Element textStyleEl)
        {
            foreach (Label label in group.Labels)
            {
                XYZ point = ConvertToXyz(label.X, label.Y, svgOrigin, elevation);
                string strAngle = label.Transform;
                double angle = ((GetRotation(strAngle) / 360.0) * 2 * 3.1415926);

                point = transformation.OfPoint(point);

                // Groups without a custom text style fall back to the document's default
                // TextNoteType.
                ElementId id = textStyleEl?.Id;
                if (textStyleEl == null)
                    id = doc.GetDefaultElementTypeId(ElementTypeGroup.TextNoteType);

                TextNoteOptions options = new TextNoteOptions
                {
                    HorizontalAlignment = HorizontalTextAlignment.Left,
                    Rotation = angle,
                    TypeId = (doc.GetElement(id) as TextNoteType).Id
                };
                TextNote note = TextNote.Create(doc, view.Id, point, label.Text, options);
                note.HorizontalAlignment = HorizontalTextAlignment.Left;
                note.VerticalAlignment = VerticalTextAlignment.Middle;

                // Labels on these two layers get a fixed note width; labels on every other layer
                // keep the width TextNote.Create assigns.
                switch (group.Layer)
                {
                    case "BT_copyright":
                        note.Width = 3;
                        break;
                    case "BT_BPEJ":
                        note.Width = 2;
                        break;
                }

                elements.Add(note.Id);
                progressForm.Increment(1);
            }
        }
        
        /// <summary>
        /// Returns the first number inside rotate(...), in degrees as written. For example,
        /// "translate(5 5) rotate(-30 12 4)" gives -30. A null string, no rotate, or
        /// comma-separated arguments such as "rotate(30,10,10)" fail the match and give 0. Parsing
        /// uses the invariant culture, so "." is the decimal separator.
        /// </summary>
        private double GetRotation(string transform)
        {
            if (transform != null && transform.Contains("rotate"))
            {
                Match match = Regex.Match(
                    transform ?? "",
                    @"rotate\((-?\d+(\.\d+)?)(\s+-?\d+(\.\d+)?)*\)");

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

            return 0;
        }


        /// <summary>
        /// Generate use in symbols
        /// </summary>
        /// <param name="app">Application</param>
        /// <param name="svgOrigin">SVG origin</param>
        /// <param name="view">Drafting view</param>
        /// <param name="elevation">Elevation</param>
        /// <param name="elements">Elements collection</param>
        /// <param name="group">Svg group</param>
        private void GenerateSymbolUses(UIApplication app, Point svgOrigin, View view, double elevation, ICollection<ElementId> elements, Group group)
        {
            // Each use is placed at its converted and rotated position as a detail family instance
            // in the view. The SVG reference has its '#' trimmed to get the family type name. A
            // type missing from the document is loaded from a same-named .rfa file in the add-in's
            // Resources\MapSymbols folder, and uses whose type cannot be found or loaded are
            // written to the console and skipped.
            foreach (Use use in group.Uses)
            {
                Point position = use.GetPosition();
                XYZ point = ConvertToXyz(position.X, position.Y, svgOrigin, elevation);
                // The project north rotation applies to symbols as to paths and labels.
                point = Transform.CreateRotation(XYZ.BasisZ, -doc.ActiveProjectLocation.GetProjectPosition(XYZ.Zero).Angle).OfPoint(point);
                FamilySymbol fs = null;
                fs = GetRvtFamilySymbol(use.SymbolId.Trim('#'), doc);

                if (fs is null)
                {
                    // The path is resolved from the assembly file itself: for an assembly at
                    // C:\a\bin\x.dll, "..\.." lands in C:\a, so the folder becomes
                    // C:\a\Resources\MapSymbols.
                    string currentDirectory =
                        System.IO.Path.GetFullPath(System.IO.Path.Combine(Assembly.GetExecutingAssembly().Location, @"..\..\Resources\MapSymbols"));
                    string filename = System.IO.Path.Combine(currentDirectory, use.SymbolId.Trim('#')) + ".rfa";
                    
                    if (File.Exists(filename))
                    {
                        Document fDoc = app.ActiveUIDocument.Document;

                        // A file without the named type loads nothing; the symbol is then missing.
                        if (!fDoc.LoadFamilySymbol(filename, use.SymbolId.Trim('#'), out fs))
                        {
                            Console.WriteLine($"\nMissingSymbol:" + use.GetSymbolId());
                            continue;
                        }
                    }
                    else
                    {
                        Console.WriteLine($"\nMissingSymbol:" + use.GetSymbolId());
                        continue;
                    }
                }

                // A family type must be active before an instance of it can be created.
                if (!fs.IsActive) fs.Activate();
                // Each placement is committed in its own subtransaction inside the caller's open
                // transaction.
                using (SubTransaction st = new SubTransaction(doc))
                {
                    st.Start();
                    FamilyInstance instance = doc.Create.NewFamilyInstance(point, fs, view);

                    if (instance != null)
                        elements.Add(instance.Id);
                    st.Commit();
                }
            }
        }

        /// <summary>
        /// Searches the class's doc for detail component family types and returns the first whose
        /// name matches exactly and case-sensitively, or null.
        /// </summary>
        private FamilySymbol GetRvtFamilySymbol(string name, Autodesk.Revit.DB.Document document)
        {
            return new FilteredElementCollector(doc)
                       .OfClass(typeof(FamilySymbol))
                       .OfCategory(BuiltInCategory.OST_DetailComponents)
                       .Where(x => x.Name == name)
                       .FirstOrDefault(x => x.Name == name) as FamilySymbol;
        }

        /// <summary>
        /// Equal only when both sequences have the same length and identical X and Y at every
        /// index, in the same order. For example, [(0,0),(1,0)] against [(1,0),(0,0)] is false.
        /// </summary>
        private bool AreSame(IEnumerable<Point> pointsSubpath, IEnumerable<Point> points)
        {
            Point[] arrayA = pointsSubpath.ToArray();
            Point[] arrayB = points.ToArray();

            if (arrayA.Length == arrayB.Length)
            {
                for (int i = 0; i < arrayA.Length; i++)
                {
                    if (arrayA[i].X != arrayB[i].X || arrayA[i].Y != arrayB[i].Y)
                    {
                        return false;
                    }
                }

                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Converts each point and links consecutive points with one model line each, drawn from
        /// the current point back to the previous one with the rotation applied to both ends. A
        /// closed path adds a segment from the last point back to the first. A single-point path
        /// yields no line, because its closing segment has zero length.
        /// </summary>
        private void CreatePolyline(Path path, Point svgOrigin, Transform tranformation, ElementId lineStyle, View view, ICollection<ElementId> elements,
            double elevation = 0)
        {
            XYZ first = XYZ.Zero;
            XYZ previous = XYZ.Zero;
            bool isFirst = true;
            IEnumerable<Point> points = path.GetPoints();
            {
                foreach (Point point in points)
                {
                    XYZ revitPoint = ConvertToXyz(point, svgOrigin, elevation);
                    if (isFirst)
                    {
                        first = revitPoint;
                        isFirst = false;
                    }
                    else
                    {
                        ModelLine line = ModelDetailLine(doc, tranformation.OfPoint(revitPoint), tranformation.OfPoint(previous), lineStyle, view);
                        if (line != null)
                            elements.Add(line.Id);
                    }

                    previous = revitPoint;
                }

                if (path.Closed)
                {
                    ModelLine line = ModelDetailLine(doc, tranformation.OfPoint(previous), tranformation.OfPoint(first), lineStyle, view);
                    if (line != null)
                        elements.Add(line.Id);
                }
            }
        }

        /// <summary>
        /// Converts "r,g,b" into the Win32 integer colour (red in the low byte) that Revit colour
        /// parameters take. For example, "255,0,0" gives 255 and "0,0,255" gives 16711680. A string
        /// without exactly three parts gives 0, and non-numeric or out-of-range parts make
        /// Convert.ToByte throw.
        /// </summary>
        private int GetRvtColor(string rgb)
        {
            string[] rgbParts = rgb.Split(',');
            if (rgbParts.Count() != 3)
                return 0;

            return System.Drawing.ColorTranslator.ToWin32(System.Drawing.Color.FromArgb(Convert.ToByte(rgbParts[0]), Convert.ToByte(rgbParts[1]), Convert.ToByte(rgbParts[2])));
        }

        /// <summary>
        /// Returns the projection graphics style of an existing Lines subcategory with exactly this
        /// name. Otherwise it creates the subcategory in a subtransaction and sets its colour when
        /// the string has three parts. ModelDetailLine assigns the returned graphics style element
        /// as a line's style.
        /// </summary>
        private ElementId CreateLineStyle(Document doc, string name, string color = "0,0,0", int pen = 1)
        {
            Category lineCat = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Lines);
            foreach (Category subCategory in lineCat.SubCategories)
            {
                if (string.Equals(subCategory.Name, name))
                    return subCategory.GetGraphicsStyle(GraphicsStyleType.Projection).Id;
            }

            Category newCategory;
            using (SubTransaction transaction = new SubTransaction(doc))
            {
                transaction.Start();

                newCategory = doc.Settings.Categories.NewSubcategory(lineCat, name);

                string[] rgbParts = color.Split(',');
                if (rgbParts.Length == 3)
                    newCategory.LineColor = new Autodesk.Revit.DB.Color(Convert.ToByte(rgbParts[0]), Convert.ToByte(rgbParts[1]), Convert.ToByte(rgbParts[2]));

                transaction.Commit();
            }

            return newCategory.GetGraphicsStyle(GraphicsStyleType.Projection).Id;
        }

        /// <summary>
        /// Finds the text note type with the given name or creates it.
        /// </summary>
        /// <param name="doc">Active document</param>
        /// <param name="name">Name of the text note type</param>
        /// <param name="height">Text size</param>
        /// <returns>Id of the text note type</returns>
        private ElementId CreateTextStyle(Document doc, string name, double height, string fontName = "Arial",
            string color = "0,0,0", bool bold = false, bool italic = false)
        {
            // Reusing a type found by name means a later run with the same style key does not
            // create a duplicate type.
            Element e = new FilteredElementCollector(doc)
                .OfClass(typeof(TextNoteType))
                .ToElements()
                .Where(x => x.Name.Equals(name))
                .FirstOrDefault(x => x.Name.Equals(name));


            ElementId textStyleTypeId;
            if (e != null)
            {
                textStyleTypeId = (e.Id);
                return textStyleTypeId;
            }
            else
            {
                // A new type is duplicated from the first TextNoteType in the document, so at
                // least one must exist. Every parameter below overrides what it inherited, so the
                // result does not depend on which type was copied.
                Element eTextType = new FilteredElementCollector(doc)
                    .OfClass(typeof(TextNoteType))
                    .ToElements()
                    .FirstOrDefault();
                using (SubTransaction st = new SubTransaction(doc))
                {
                    st.Start();
                    TextNoteType newTextType = (TextNoteType)((ElementType)eTextType).Duplicate(name);
                    // Revit stores text colour as the Win32 integer built by GetRvtColor, not as a
                    // Color object.
                    newTextType.get_Parameter(BuiltInParameter.LINE_COLOR).Set(GetRvtColor(color));
                    newTextType.get_Parameter(BuiltInParameter.TEXT_WIDTH_SCALE).Set(1.0);
                    newTextType.get_Parameter(BuiltInParameter.TEXT_FONT).Set(fontName);
                    newTextType.get_Parameter(BuiltInParameter.TEXT_STYLE_ITALIC).Set(Convert.ToInt16(italic));
                    newTextType.get_Parameter(BuiltInParameter.TEXT_TAB_SIZE).Set(Utils.ConvertToFeet(2.0));
                    newTextType.get_Parameter(BuiltInParameter.TEXT_STYLE_UNDERLINE).Set(0);
                    newTextType.get_Parameter(BuiltInParameter.TEXT_BOX_VISIBILITY).Set(0);
                    newTextType.get_Parameter(BuiltInParameter.LEADER_ARROWHEAD).Set(ElementId.InvalidElementId);
                    newTextType.get_Parameter(BuiltInParameter.TEXT_BACKGROUND).Set(1);
                    newTextType.get_Parameter(BuiltInParameter.TEXT_STYLE_BOLD).Set(Convert.ToInt16(bold));
                    newTextType.get_Parameter(BuiltInParameter.LEADER_OFFSET_SHEET).Set(Utils.ConvertToFeet(12.0) / 100.0);
                    newTextType.get_Parameter(BuiltInParameter.TEXT_SIZE).Set(Utils.ConvertToFeet(height));
                    newTextType.get_Parameter(BuiltInParameter.LINE_PEN).Set(0);
                    st.Commit();
                    textStyleTypeId = (newTextType.Id);
                }
            }


            return textStyleTypeId;
        }

        /// <summary>
        /// Subtracts the origin, multiplies by the factor, and passes the result to
        /// Utils.ConvertToFeet; elevation becomes Z. For example, X 100.5 with origin X 100 passes
        /// 500 to the conversion.
        /// </summary>
        private XYZ ConvertToXyz(Point point, Point origin, double elevation = 0, int multiply = 1000)
        {
            return new XYZ(Utils.ConvertToFeet((point.X - origin.X) * multiply), Utils.ConvertToFeet((point.Y - origin.Y) * multiply), elevation);
        }

        /// <summary>
        /// Takes the same steps as the Point overload, for callers that hold loose coordinates.
        /// </summary>
        private XYZ ConvertToXyz(double x, double y, Point origin, double elevation = 0, int multiply = 1000)
        {
            return new XYZ(Utils.ConvertToFeet((x - origin.X) * multiply), Utils.ConvertToFeet((y - origin.Y) * multiply), elevation);
        }

        /// <summary>
        /// The line is drawn on the view's sketch plane, so the view must have one. CreateView sets
        /// it on new views, and an existing view found by name keeps its own plane.
        /// </summary>
        private ModelLine ModelDetailLine(Document doc, XYZ p, XYZ q, ElementId lineStyle, View view)
        {
            // the two points are too close to form a line
            if (p.DistanceTo(q) < minLineLength)
                return null;

          
            Line line = Line.CreateBound(p, q);

           
            ModelLine lineModel = doc.Create.NewModelCurve(line, view.SketchPlane) as ModelLine;


            if (lineStyle != null)
                lineModel.LineStyle = doc.GetElement(lineStyle);

            return lineModel;
        }

        /// <summary>
        /// Reuses the first floor plan whose name matches, or creates it with a matching level. In
        /// both cases the crop region is made visible when the parameter is writable.
        /// </summary>
        private View CreateViewLevel(string name, double elevation, ViewFamily viewFamily = ViewFamily.FloorPlan, int scale = 200)
        {
            // find the view with the same name

            IEnumerable<ViewPlan> views = new FilteredElementCollector(doc)
                .OfClass(typeof(ViewPlan))
                .Cast<ViewPlan>()
                .Where(x => x.Name == name);

            ViewPlan viewPlan = null;

            using (SubTransaction st = new SubTransaction(doc))
            {
                st.Start();

                if (views.Count() > 0)
                    viewPlan = views.FirstOrDefault();
                else
                    viewPlan = CreateView(name, elevation, scale);
           
                // CropBoxActive, CBOXACTIVE
                Autodesk.Revit.DB.Parameter paramCBOXACTIVE = viewPlan.get_Parameter(BuiltInParameter.VIEWER_CROP_REGION);
                if(paramCBOXACTIVE!=null && paramCBOXACTIVE.IsReadOnly==false)
                paramCBOXACTIVE.Set(1);
                st.Commit();
            }

            return viewPlan;
        }

        /// <summary>
        /// First throws when the document has no floor plan view family type. A level is reused
        /// only when both its elevation and its name match exactly; otherwise a new one is created.
        /// </summary>
        private ViewPlan CreateView(string name, double elevation, int scale)
        {
            ViewFamilyType viewType = new FilteredElementCollector(doc)
                .OfClass(typeof(ViewFamilyType))
                .Cast<ViewFamilyType>()
                .First(t => t.ViewFamily == ViewFamily.FloorPlan);

            Level level = new FilteredElementCollector(doc)
                .OfClass(typeof(Level))
                .Cast<Level>()
                .Where(x => x.Elevation == elevation && x.Name == name)
                .FirstOrDefault();

            if (level == null)
                level = CreateLevel(name, elevation);

            ViewPlan view = ViewPlan.Create(doc, viewType.Id, level.Id);
            // A new plan has no sketch plane; the map's model lines are drawn on the level's.
            view.SketchPlane = SketchPlane.Create(doc, level.Id);
            view.Name = name;
            view.Scale = scale;
            // Clearing the template lets the scale and category visibility set here take effect on
            // the view.
            view.ViewTemplateId = ElementId.InvalidElementId;
            view.SetCategoryHidden(doc.Settings.Categories.get_Item(BuiltInCategory.OST_Viewers).Id, false);
            return view;
        }

        /// <summary>
        /// Throws the localized level error when Revit returns no level; the new level takes the
        /// same name as its view.
        /// </summary>
        private Level CreateLevel(string name, double elevation)
        {
            Level level = Level.Create(doc, elevation);
            if (level == null)
                throw new Exception(LocalizedStrings.ErrLevelCreated);
            level.Name = name;
            return level;
        }

        /// <summary>
        /// Safe to call when no form was created; Close may itself dispose the form, hence the
        /// IsDisposed check.
        /// </summary>
        public void Dispose()
        {
            if (progressForm != null)
            {
                progressForm.Close();

                if (!progressForm.IsDisposed) // if no session
                    progressForm.Dispose();
            }
        }

        /// <summary>
        /// Placement of an imported texture image
        /// </summary>
        public class TextureImageInfo
        {
            /// <summary>
            /// X of the rotated image corner in meters, computed in PlaceImage from the shifted and
            /// rotated insertion point.
            /// </summary>
            public double BLXmeters { get; set; }
            public double BLYmeters { get; set; }
            /// <summary>
            /// Image width times the combined X scale, signed, so a negative scale gives a negative
            /// width.
            /// </summary>
            public double Widthmeters { get; set; }
            public double Heightmeters { get; set; }
            /// <summary>
            /// Sum of the group and image rotations as parsed, not negated as it is for the placed
            /// Revit raster.
            /// </summary>
            public double RotationAngleRad { get; set; }
            /// <summary>
            /// The file name recorded in the SVG, even when the image was loaded from its own full
            /// path or from the texture folder.
            /// </summary>
            public string TexturePath { get; set; }
        }
    }
}
