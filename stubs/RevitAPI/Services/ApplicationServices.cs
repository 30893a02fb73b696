// Stand-in for Revit 2024's API (Autodesk.Revit.ApplicationServices, Autodesk.Revit.DB.Events): only the members this project calls. See README.
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    /// <summary>The session: one per host (RevitStandIn.Host.Application).</summary>
    public partial class Application
    {
        internal Application() { }
        /// <summary>
        /// This and VersionName are fixed here; Revit reports those of the running session.
        /// </summary>
        public string VersionNumber => "2024";
        public string VersionName => "Autodesk Revit 2024";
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
        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened;
        public event EventHandler<DocumentCreatedEventArgs> DocumentCreated;
        internal void RaiseDocumentOpened(Document doc) => DocumentOpened?.Invoke(app, new DocumentOpenedEventArgs(doc));
        internal void RaiseDocumentCreated(Document doc) => DocumentCreated?.Invoke(app, new DocumentCreatedEventArgs(doc));
    }
}

namespace Autodesk.Revit.DB.Events
{
    public abstract partial class RevitAPIPostDocEventArgs : EventArgs
    {
        internal RevitAPIPostDocEventArgs(Document document) { Document = document; }
        public Document Document { get; }
    }
    public partial class DocumentOpenedEventArgs : RevitAPIPostDocEventArgs { internal DocumentOpenedEventArgs(Document d) : base(d) { } }
    public partial class DocumentCreatedEventArgs : RevitAPIPostDocEventArgs { internal DocumentCreatedEventArgs(Document d) : base(d) { } }
}
