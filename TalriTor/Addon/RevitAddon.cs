/*
 * Imports incoming files into the active Revit document and sets up the add-on's settings and
 * request handling. DoProcessFiles first handles the XML files. It picks an import for each file
 * from the given command or, when that is empty, from the file's root element name, then
 * deserializes the file and passes it to the shared ElementImportHandler. It then imports the SVG
 * map files, smallest first, each with the first text file, the image files and, when a matching
 * .transform file exists, the offset read by ParseTransformation. Init must run before any files
 * are processed, because it creates the import handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelroBex;
using Autodesk.Revit.UI;
using MelroBex.Handlers;
using MelroBex.Connectors;

using Autodesk.Revit.DB;

using System.IO;

using TalriTor.Common;
using Solveria.Addon;
using Solveria.Common;
using System.Xml;
using Solveria.Common.Objects;
using Solveria.Catalogues.Objects;
using MelroBex.Addon;
using TalriTor.Cadastre;

namespace TalriTor.Addon
{


    /// <summary>
    /// Class for building commands and execute import of families
    /// </summary>
    class RevitAddon : Solveria.Addon.RevitAddon
    {
        /// <summary>
        /// Created in Init, not in the constructor; every import in DoProcessFiles relies on it
        /// being set.
        /// </summary>
        protected ElementImportHandler elementImportHandler;


        public RevitAddon(UIControlledApplication app, String configFile)
                     : base(app, configFile, new MelroBex.BTVersion() { major = CompileConfig.VersionMajor, minor = CompileConfig.VersionMinor, build = CompileConfig.VersionBuild, assemblyDate = "21.12.2020" })
        {
            // Enable synchronisation of SolveRia Elements (defaultPaths, defaultlocation and other elements)
            UseElementSynchroniser();
        }

        public void Init(string brand)
        {
            base.Init(brand, null, true);
            this.elementImportHandler = new ElementImportHandler();
        }

        protected override void DoProcessFiles(UIApplication app, IEnumerable<string> aFiles, string aCommand)
        {
            // The caller's command is kept: without one, each file's type comes from its own root element.
            var command = aCommand;
            // Only names ending exactly in ".xml" are handled here; the check is case-sensitive,
            // so "MAP.XML" is not matched.
            foreach (var filePath in aFiles.Where(x => x.EndsWith(".xml")))
            {
                // find out type of incoming object
                if (String.IsNullOrEmpty(command))
                {
                    // Reads only up to the first element, which is the root; declarations and
                    // comments before it are not of type Element and are passed over.
                    using (XmlReader reader = XmlReader.Create(filePath))
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                // Root names map to commands: Family to Objects, Material to
                                // Materials, Sandwich to Sandwiches and Detail to CADDetails.
                                switch (reader.Name)
                                {
                                    case ("Family"):
                                        {
                                            aCommand = AddonCommand.Objects;
                                            break;
                                        }
                                    case ("Material"):
                                        {

                                            aCommand = AddonCommand.Materials;
                                            break;
                                        }
                                    case ("Sandwich"):
                                        {

                                            aCommand = AddonCommand.Sandwiches;
                                            break;
                                        }
                                    case ("Detail"):
                                        {
                                            aCommand = AddonCommand.CADDetails;
                                            break;
                                        }
                                    default:
                                        // Any other root name restores the empty command, so no
                                        // import branch below matches and the file is skipped.
                                        aCommand = command;
                                        break;

                                }
                                // Leaves the read loop after the first element, whatever its name.
                                break;
                            }
                        }
                    }
                }


                // Materials and RALs both deserialize to the same Material type and differ only in
                // the import call made.
                if (aCommand == AddonCommand.Materials || aCommand == AddonCommand.RALs)
                {
                    var material = XmlParser.DeserializeElement<Solveria.Common.Objects.Material>(filePath);

                    if (aCommand == AddonCommand.Materials)
                    {
                        // import to document
                        this.elementImportHandler.ImportMaterial(app, material);
                    }
                    else
                        this.elementImportHandler.ImportRALs(app, material);

                }
                else if (aCommand == AddonCommand.Sandwiches)
                {
                    var sandwich = XmlParser.DeserializeElement<Solveria.Common.Objects.Sandwich>(filePath);

                    // import to document
                    this.elementImportHandler.ImportSandwich(app, sandwich);
                }
                else if (aCommand == AddonCommand.Objects)
                {
                    var family = XmlParser.DeserializeElement<Solveria.Common.Objects.Family>(filePath);

                    // import to document
                    this.elementImportHandler.ImportObjects(app, family);
                }
                else if (aCommand == AddonCommand.CADDetails)
                {
                    var detail = XmlParser.DeserializeElement<Solveria.Catalogues.Objects.Detail>(filePath);

                    // import to document
                    this.elementImportHandler.ImportDetail(app, detail);
                }

            }

            var svgFiles = aFiles.Where(x => x.EndsWith(".svg"));
            // Map files are listed with their size; two maps may have the same byte length.
            var svgFilesInOrder = new List<KeyValuePair<long, string>>();
            foreach (var file in svgFiles)
            {
                FileInfo f = new FileInfo(file);
                long size = f.Length;

                svgFilesInOrder.Add(new KeyValuePair<long, string>(size, file));
            }

            // Maps are imported only when at least one SVG was passed; otherwise text and image
            // files are ignored.
            if(svgFilesInOrder.Count > 0)
            {
                // Only the first text file is used, and the same one is given to every map.
                var txtFile = aFiles.Where(x => x.EndsWith(".txt")).FirstOrDefault();
                // All .png and .jpg files are passed on together for each map.
                var image = aFiles.Where(x => x.EndsWith(".png") || x.EndsWith(".jpg"));

                // Shared across all maps and passed by reference, so the import handler can record
                // the terrain files it has already generated and build each one only once.
                var texturesGenerated = new List<string>();
                // OrderBy on the byte length imports the smallest map first, and being stable it
                // keeps maps of equal size in the order they were given. For example, sizes 900,
                // 300, 300 import the two 300-byte maps in their given order, then the 900-byte
                // one.
                foreach (var iKeyPair in svgFilesInOrder.OrderBy(key => key.Key))
                {
                    if(iKeyPair.Value != null)
                    {
                        // Drops the last four characters, the ".svg" extension, then every
                        // "_cropped" anywhere in the path, so "C:\maps\site_cropped.svg" gives
                        // "C:\maps\site".
                        string startName = iKeyPair.Value.Substring(0, iKeyPair.Value.Length - 4);
                        startName = startName.Replace("_cropped", "");

                        var svgFileName = "";

                        // The transform file is the one named after the map's base name.
                        var transformFile = aFiles.Where(x => x == startName + ".transform").FirstOrDefault();
                        // A zero offset is used when no transform file is found.
                        MelroBex.Point2D transformPoint = new MelroBex.Point2D();
                        if(transformFile != null)
                        {
                            transformPoint = ParseTransformation(transformFile);
                            // Stripping the extension from a found transform file gives startName
                            // again, since that file was matched by name.
                            svgFileName = transformFile.Substring(0, transformFile.Length - ".transform".Length);
                        }

                        // When no transform file was found, svgFileName is still empty, so the map
                        // takes the zero-offset branch.
                        if (startName == svgFileName)
                        {
                            // the same file - should have transformation applied
                            elementImportHandler.ImportCadastre(app, iKeyPair.Value, txtFile, image, transformPoint, ref texturesGenerated);
                        }
                        else
                        {
                            // different file - use original location - no transformation
                            elementImportHandler.ImportCadastre(app, iKeyPair.Value, txtFile, image, new MelroBex.Point2D(), ref texturesGenerated);
                        }                        
                    }
                }
            }

        }

        /// <summary>
        /// Reads comma-separated numbers from a transform file and returns an X, Y offset. Two
        /// values are read as X and Y, so "12.5,3.25" gives X 12.5 and Y 3.25. Any other count
        /// needs at least six values and takes X and Y from the fifth and sixth, so
        /// "1,0,0,1,40.5,20" gives X 40.5 and Y 20.
        /// </summary>
        private MelroBex.Point2D ParseTransformation(string transformFile)
        {
            var parts = System.IO.File.ReadAllText(transformFile).Split(',');
            if (parts.Length == 2)
            {
                MelroBex.Point2D returnPoint = new MelroBex.Point2D();
                try
                {
                    returnPoint.X = Double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture);
                    returnPoint.Y = Double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    // If the invariant parse fails, both values are parsed again in the current
                    // culture with dots turned into commas, so "12.5" is read as "12,5".
                    returnPoint.X = Double.Parse(parts[0].Replace('.', ','));
                    returnPoint.Y = Double.Parse(parts[1].Replace('.', ','));
                }
                return returnPoint;
            }
            else
            {
                Console.WriteLine("ParseTransformation - 6 parts");

                return new MelroBex.Point2D() { X = Double.Parse(parts[4], System.Globalization.CultureInfo.InvariantCulture), Y = Double.Parse(parts[5], System.Globalization.CultureInfo.InvariantCulture) };
            }
        }

        /// <summary>
        /// Supplies the base add-on with the settings GUID defined in the common settings class.
        /// </summary>
        protected override Guid GetSettingsGuid()
        {
            return Solveria.Common.Settings.SettingsGuid;
        }

        protected override RequestsHandler InitRequestsHandler()
        {
            // The add-on itself is passed as the server, together with the attribute handler that
            // the base class holds.
            return new RequestHandler(this, base.AttributeHandler);
        }
    }
}
