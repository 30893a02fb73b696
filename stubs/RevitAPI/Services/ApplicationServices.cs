// Stand-in for Revit 2024's API (Autodesk.Revit.ApplicationServices, Autodesk.Revit.DB.Events): only the members this project calls. See README.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public enum LanguageType
    {
        Unknown = -1, English_USA = 0, German = 1, Spanish = 2, French = 3, Italian = 4, Dutch = 5, Chinese_Simplified = 6, Chinese_Traditional = 7,
        Japanese = 8, Korean = 9, Russian = 10, Czech = 11, Polish = 12, Hungarian = 13, Brazilian_Portuguese = 14, English_GB = 15,
    }

    /// <summary>The session: one per host (RevitStandIn.Host.Application).</summary>
    public partial class Application
    {
        internal Application() { }
        public string VersionNumber => "2024";
        public string VersionName => "Autodesk Revit 2024";
        public LanguageType Language => LanguageType.English_USA;
        public string SharedParametersFilename { get; set; } = "";
        public DefinitionFile OpenSharedParameterFile() => DefinitionFile.Open(SharedParametersFilename);
        public Autodesk.Revit.Creation.Application Create { get; } = new Autodesk.Revit.Creation.Application();

        /// <summary>Reads a .rvt/.rfa file of the stand-in's own XML format (RevitStandIn.ModelFile).</summary>
        public Document OpenDocumentFile(string fileName)
        {
            if (!System.IO.File.Exists(fileName)) throw new Autodesk.Revit.Exceptions.FileNotFoundException("The file \"" + fileName + "\" doesn't exist.");
            return RevitStandIn.ModelFile.Read(this, fileName);
        }

        public Document NewProjectDocument(UnitSystem unitSystem)
        {
            var doc = new Document(this);
            doc.loading = true;
            doc.SetUnits(new Units(unitSystem));
            doc.loading = false;
            return doc;
        }
    }

    public partial class ControlledApplication
    {
        readonly Application app;
        internal ControlledApplication(Application app) { this.app = app; }
        public string VersionNumber => app.VersionNumber;
        public string VersionName => app.VersionName;
        public LanguageType Language => app.Language;
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated;
        internal void RaiseDocumentOpened(Document doc) => DocumentOpened?.Invoke(app, new DocumentOpenedEventArgs(doc));
        internal void RaiseDocumentCreated(Document doc) => DocumentCreated?.Invoke(app, new DocumentCreatedEventArgs(doc));
    }
}

namespace Autodesk.Revit.DB.Events
{
    public abstract partial class RevitAPIEventArgs : EventArgs { }
    public abstract partial class RevitAPIPostEventArgs : RevitAPIEventArgs { }
    public abstract partial class RevitAPIPostDocEventArgs : RevitAPIPostEventArgs
    {
        protected RevitAPIPostDocEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }
    public partial class DocumentOpenedEventArgs : RevitAPIPostDocEventArgs { internal DocumentOpenedEventArgs(Document d) : base(d) { } }
    public partial class DocumentCreatedEventArgs : RevitAPIPostDocEventArgs { internal DocumentCreatedEventArgs(Document d) : base(d) { } }
}
