using System;
using System.Collections.Generic;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Solveria.Common;
using Settings = Solveria.Common.Settings;

namespace Solveria.Addon
{
    /// <summary>
    /// The Revit add-in on the MelroBex add-in base: handlers for the catalogue's requests, downloads run on Revit's
    /// thread, project data in extensible storage on the project information.
    /// </summary>
    public class RevitAddon : MelroBex.Addon.AddonBase
    {
        private const string DataField = "Data";

        public static RevitAddon Instance { get; private set; }
        public AttributeHandler AttributeHandler { get; private set; }
        public ElementHandler ElementHandler { get; private set; }

        /// <summary>Must run in Revit's start (a valid API context): it creates the external event.</summary>
        public RevitAddon(UIControlledApplication app, string configFile, MelroBex.BTVersion version) : base(configFile, version)
        {
            Instance = this;
            RevitEvent.Init();
        }

        /// <summary>Folder of the add-in's Revit files and images (ends with a separator).</summary>
        public string RvtDir => Settings.CurrentAssemblyPath + "rvt" + Path.DirectorySeparatorChar;

        /// <summary>Folder of generated textures (ends with a separator); created when missing.</summary>
        public string TextureDir
        {
            get
            {
                string dir = Settings.CurrentAssemblyPath + "textures" + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>The handlers exist before InitAddon, whose InitRequestsHandler may use them.</summary>
        public void Init(string brand, string serverAddress, bool hideOnClose)
        {
            AttributeHandler = new AttributeHandler();
            ElementHandler = new ElementHandler(AttributeHandler);
            InitAddon(brand, serverAddress, hideOnClose);
            RegisterAttributeHandler(AttributeHandler);
            RegisterElementHandler(ElementHandler);
        }

        /// <summary>The add-in keeps no progress window of its own; callers make one when this is null.</summary>
        public ProgressForm GetProgressForm() => null;

        protected virtual Guid GetSettingsGuid() => Settings.SettingsGuid;

        /// <summary>Downloaded files are processed on Revit's thread; the caller waits until that is done.</summary>
        protected override void ProcessDownloadedFiles(IEnumerable<string> files, string command)
        {
            RevitEvent.RaiseSync(app => DoProcessFiles(app, files, command));
        }

        protected virtual void DoProcessFiles(UIApplication app, IEnumerable<string> files, string command)
        {
        }

        protected override string ReadProjectData(string type, string module)
        {
            RevitEvent.Raise(app =>
            {
                IDictionary<string, string> map = UserDataStorage.ReadEntity(app.ActiveUIDocument.Document.ProjectInformation, GetSettingsGuid())?.Get<IDictionary<string, string>>(DataField);
                return map != null && map.TryGetValue(type + "/" + module, out string d) ? d : "";
            }, out string data);
            return data;
        }

        protected override void WriteProjectData(string type, string module, string data)
        {
            RevitEvent.RaiseSync(app =>
            {
                Document doc = app.ActiveUIDocument.Document;
                Schema schema = UserDataStorage.GetSchema(GetSettingsGuid(), "SolveriaProjectData", b => b.AddMapField(DataField, typeof(string), typeof(string)));
                Entity entity = doc.ProjectInformation.GetEntity(schema);
                var map = entity.IsValid() ? new Dictionary<string, string>(entity.Get<IDictionary<string, string>>(DataField)) : new Dictionary<string, string>();
                map[type + "/" + module] = data ?? "";
                entity = new Entity(schema);
                entity.Set<IDictionary<string, string>>(DataField, map);
                UserDataStorage.Modify(doc, "SolveRia - project data", () => doc.ProjectInformation.SetEntity(entity));
            });
        }
    }
}
