using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MelroBex.Connectors;
using MelroBex.Handlers.Attribute;
using MelroBex.Handlers.Element;

namespace MelroBex.Addon
{
    /// <summary>
    /// The add-in on the native core: config, catalogue window, loopback server, language and the handlers the server
    /// calls. Callbacks arrive on the server's threads; every delegate handed to native code is kept in a field.
    /// </summary>
    public abstract class AddonBase : HTTPServer, IDisposable
    {
        private IntPtr iConfig;
        private readonly SolveriaCommon.AddonBaseCB_ProcessFilesOfDirectory iProcessFilesCB;
        private SolveriaCommon.StatusHandler_ReloadLocalizations iReloadCB;
        private SolveriaCommon.CustomDataHandler_HandleProjectData iProjectDataCB;
        private AttributeHandler iAttributeHandler;
        private ElementHandler iElementHandler;

        /// <summary>Command of the catalogue last opened; "" before.</summary>
        public string LastCommand { get; private set; } = "";

        public event EventHandler OnLocalizationChanged;

        protected AddonBase(string configFile, BTVersion version)
        {
            SolveriaCommon.Config_Initialize(configFile);
            iConfig = SolveriaCommon.Config_Create();
            iProcessFilesCB = ProcessFilesOfDirectory;
            iServer = SolveriaCommon.AddonBase_Create(false, false, 0, version, null, null, iProcessFilesCB, null, null, null, null, null, null, null, null);
        }

        /// <summary>Starts the add-in and its server (port from config "ServerPort", default 24000, the first free of 100).</summary>
        protected void InitAddon(string brand, string serverAddress, bool hideOnClose)
        {
            SolveriaCommon.AddonBase_InitAddon(iServer, IntPtr.Zero, "Revit", brand, serverAddress, hideOnClose);
            iReloadCB = () => OnLocalizationChanged?.Invoke(this, EventArgs.Empty);
            SolveriaCommon.AddonBase_RegisterStatusHandler(iServer, null, null, null, null, null, iReloadCB);
            SolveriaCommon.AddonBase_InitServer(iServer, int.TryParse(GetConfigProperty("ServerPort"), out int port) ? port : 24000, 100);
            InitRequestsHandler();
        }

        protected virtual RequestsHandler InitRequestsHandler() => null;

        protected void RegisterAttributeHandler(AttributeHandler handler)
        {
            iAttributeHandler = handler;
            handler.Register(iServer);
        }

        protected void RegisterElementHandler(ElementHandler handler)
        {
            iElementHandler = handler;
            handler.Register(iServer);
        }

        /// <summary>Lets the catalogue read and store project data (ReadProjectData, WriteProjectData).</summary>
        protected void UseElementSynchroniser()
        {
            iProjectDataCB = HandleProjectData;
            SolveriaCommon.AddonBase_RegisterCustomDataHandler(iServer, iProjectDataCB, null);
        }

        protected virtual string ReadProjectData(string type, string module) => "";

        protected virtual void WriteProjectData(string type, string module, string data) { }

        /// <summary>Takes the files the catalogue downloaded, with the command of the catalogue last opened.</summary>
        protected virtual void ProcessDownloadedFiles(IEnumerable<string> files, string command) { }

        private void ProcessFilesOfDirectory(string aPath, int aCallable)
        {
            int code = 0;
            try
            {
                ProcessDownloadedFiles(Directory.GetFiles(aPath), LastCommand);
            }
            catch (Exception e)
            {
                Console.WriteLine("MelroBex: processing " + aPath + " failed: " + e);
                code = 1;
            }
            SolveriaCommon.CompleteCallback_Int(aCallable, code);
        }

        private bool HandleProjectData(int aRequestCB, string aType, string aModule, byte[] aData, int aLength)
        {
            bool read = aData == null || aLength == 0;
            try
            {
                if (read)
                    SolveriaCommon.CompleteCallback_String(aRequestCB, 0, ReadProjectData(aType, aModule));
                else
                {
                    WriteProjectData(aType, aModule, Encoding.UTF8.GetString(aData, 0, aLength));
                    SolveriaCommon.CompleteCallback_Int(aRequestCB, 0);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("MelroBex: project data " + aType + "/" + aModule + " failed: " + e);
                SolveriaCommon.CompleteCallback_Int(aRequestCB, 1);
            }
            return true;
        }

        /// <summary>Opens the catalogue window on the page of command.</summary>
        public void OpenCatalogue(AddonCommand command)
        {
            LastCommand = command;
            ExecuteAddonCustomCommand(command);
            ShowCefWindow();
        }

        public void ShowCefWindow() => SolveriaCommon.AddonBase_ShowCefWindow(iServer);

        public void CloseCefWindow() => SolveriaCommon.AddonBase_CloseCefWindow(iServer);

        public void ExecuteAddonCustomCommand(string command) => SolveriaCommon.AddonBase_ExecuteAddonCustomCommand(iServer, command);

        /// <summary>Decorates an exported IFC file; returns the path of the decorated file.</summary>
        public string DecorateIfcExport(string path, string progressTitle, bool deleteInputFile) => SolveriaCommon.AddonBase_DecorateIfcExport(iServer, path, progressTitle, deleteInputFile);

        /// <summary>Short code of the current language, e.g. "en".</summary>
        public string Lang => Localization.Language;

        public string GetConfigProperty(string name) => SolveriaCommon.Config_GetProperty(iConfig, name);

        public bool GetConfigBoolProperty(string name, bool defaultValue) => SolveriaCommon.Config_GetBoolProperty(iConfig, name, defaultValue);

        public void SetConfigProperty(string name, string value) => SolveriaCommon.Config_SetProperty(iConfig, name, value);

        /// <summary>Stops the server and deletes the native add-in.</summary>
        public virtual void Dispose()
        {
            if (iServer != IntPtr.Zero)
                SolveriaCommon.AddonBase_Delete(iServer);
            if (iConfig != IntPtr.Zero)
                SolveriaCommon.Config_Delete(iConfig);
            iServer = iConfig = IntPtr.Zero;
        }
    }
}
