/*
 * Sets up the add-in when Revit starts and takes it down at shutdown. Startup builds a config path
 * for the current user, creates and initializes the addon, and creates the ribbon tab with its
 * catalogue panels and the tool panels that AppManager fills. It then loads a library for the
 * running Revit version and adds the addon's texture folder to Revit.ini. Other code reaches the
 * running instance through the static mainApp; the catalogue, progress and IFC methods hand their
 * work to the addon. Language changes raised by the addon come back through ReloadLocalization,
 * which renames the panels and buttons.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;
using System.IO;
using Solveria;
using Solveria.Addon;
using TalriTor.Catalogues;
using TalriTor.Common;
using TalriTor.DoorOrientation;
using TalriTor.LayersTag;
using TalriTor.SetPrinter;
using Settings = Solveria.Common.Settings;
using System.Windows.Forms;
using TalriTor.Tools;
using TalriTor.UnitConverter;
using Solveria.Common;

namespace TalriTor
{
    /// <summary>
    /// Revit entry point for the add-in. OnStartup builds the "Calralia" tab, its panels and tools.
    /// OnShutdown closes the catalogue window, unregisters the tools and disposes the addon.
    /// </summary>
    class App : IExternalApplication
    {
        /// <summary>
        /// Assigned at the start of OnStartup, so it is null until Revit has called it.
        /// </summary>
        public static App mainApp = null;
        /// <summary>
        /// Revit's version number string, such as "2024"; it is used to build the file name of the
        /// version-specific library.
        /// </summary>
        public static string revitVersion = null;

        private Addon.RevitAddon addon = null;
        private AppManager appManager = null;
        private CatalogueManager catalogueManager = null;

        private RibbonPanel cataloguePanel = null;
        private RibbonPanel projectToolPanel = null;
        private RibbonPanel familyToolPanel = null;
        private RibbonPanel settingPanel = null;

        /// <summary>
        /// Builds an ASCII-only string. Spaces, digits and characters from 'A' to 'z' are kept;
        /// that range also includes '[', '\', ']', '^', '_' and '`'. Every other character becomes
        /// "Ux" plus its decimal code. For example, "Zoë" becomes "ZoUx235", and "a.b" becomes
        /// "aUx46b". Since &amp;&amp; binds tighter than ||, the test reads as space OR digit OR
        /// letter range.
        /// </summary>
        private string RemoveStringDiacritics(string str)
        {
            string res = "";
            foreach (char c in str)
            {
                if (c == ' ' || (c >= '0' && c <= '9') || c >= 'A' && c <= 'z')
                    res += c;
                else
                {
                    res += "U";
                    res += "x";
                    res += ((int)c).ToString();
                }
            }
            return res;
        }



        /// <summary>
        /// The encoded name is used as a folder name in the config path.
        /// </summary>
        private string GetAsciiUserName()
        {
            return RemoveStringDiacritics(System.Environment.UserName);
        }

        public Result OnStartup(UIControlledApplication a)
        {
            mainApp = this;

            // Gives one config.ini per Windows user, under the machine-wide CommonApplicationData
            // folder.
            string configPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/SolveRia/Revit/" + GetAsciiUserName() + "/config.ini";
            addon = new Addon.RevitAddon(a, configPath);

            revitVersion = a.ControlledApplication.VersionNumber;

            addon.Init(CompileConfig.BRAND_GUID);

            // ReloadLocalization uses appManager and catalogueManager, which are created further
            // down.
            addon.OnLocalizationChanged += ReloadLocalization;

            // An existing tab with this name is reused, because CreateTab ignores the exception.
            CreateTab(a, CompileConfig.BT_TAB);

            catalogueManager = new CatalogueManager();

            // When there are no panel catalogues, cataloguePanel stays null. ReloadLocalization
            // checks for that.
            if (catalogueManager.HasPanelCatalogues)
            {
                cataloguePanel = a.CreateRibbonPanel(CompileConfig.BT_TAB, LocalizedStrings.PanelCatalogues);
                catalogueManager.CreateCommands(cataloguePanel);
            }

            catalogueManager.CreateAdditionalPanels(a);

            appManager = new AppManager();
            // Only the project tools are registered; see AppManager.RegisterAll.
            appManager.RegisterAll(a);

            // The panels are added to the tab in the order they are created: catalogues,
            // additional panels, project tools, family tools, settings.
            projectToolPanel = a.CreateRibbonPanel(CompileConfig.BT_TAB, LocalizedStrings.PanelProjectTools);
            appManager.SetProjectButtons(projectToolPanel);
            familyToolPanel = a.CreateRibbonPanel(CompileConfig.BT_TAB, LocalizedStrings.PanelFamilyTools);
            appManager.SetFamilyButtons(familyToolPanel);
            settingPanel = a.CreateRibbonPanel(CompileConfig.BT_TAB, LocalizedStrings.PanelSettings);
            appManager.SetSetting(settingPanel);

            LoadWindLoadLibrary();
            // VersionName is the Revit version's display name and serves as the folder name under
            // AppData\Autodesk\Revit.
            SetTexturesPath(RevitAddon.Instance.TextureDir, a.ControlledApplication.VersionName);

            return Result.Succeeded;
        }

        /// <summary>
        /// Loads solveria-revit-anchor-&lt;version&gt;.dll from the add-in's folder. If the file is
        /// missing, the user is told and nothing is loaded, without an exception.
        /// </summary>
        private void LoadWindLoadLibrary()
        {
            try
            {
                // For version "2024" this gives "solveria-revit-anchor-2024.dll". No separator is
                // inserted, so CurrentAssemblyPath must end with one.
                string libraryPath = String.Format("{0}solveria-revit-anchor-{1}.dll", Settings.CurrentAssemblyPath, revitVersion);
            
                if (!File.Exists(libraryPath))
                {
                    System.Windows.Forms.MessageBox.Show($"Cannot load wind load library!");
                    return;
                }
            
                // Only loading it into the process matters.
                System.Reflection.Assembly.LoadFrom(libraryPath);
            }
            catch (Exception ex)
            {
                // A load failure is shown to the user, and startup still succeeds.
                System.Windows.Forms.MessageBox.Show($"Cannot load wind load library!\n{ex.Message}");
            }
        }

        /// <summary>
        /// The catalogue window is closed first, while the addon still exists; the addon is
        /// disposed last. Unlike the other members, appManager and addon are used here without a
        /// null check.
        /// </summary>
        public Result OnShutdown(UIControlledApplication a)
        {
            DisposeCatalogue();
            appManager.UnRegisterAll(a);
            addon.Dispose();
            return Result.Succeeded;
        }

        /// <summary>
        /// Public, so other code can close the catalogue window as well; it does nothing when there
        /// is no addon.
        /// </summary>
        public void DisposeCatalogue()
        {
            if (addon != null)
            {
                addon.CloseCefWindow();
            }
        }

        public void OpenCatalogue(MelroBex.Addon.AddonCommand catalogue)
        {
            if (addon != null)
            {
                addon.OpenCatalogue(catalogue);
            }
        }

        /// <summary>
        /// The window is shown inside a callback passed to RevitEvent.Raise, not called directly;
        /// the UIApplication argument is not used.
        /// </summary>
        public void ShowCatalogue()
        {
            if (addon != null)
            {
                RevitEvent.Raise((UIApplication application) =>
                {
                    addon.ShowCefWindow();
                }); 
            }
        }

        /// <summary>
        /// The command string is passed unchanged to the addon from within a RevitEvent callback.
        /// </summary>
        public void ExecuteCustomAddon(String command)
        {
            if(addon != null)
            {
                RevitEvent.Raise((UIApplication application) =>
                {
                    addon.ExecuteAddonCustomCommand(command);
                });
            }
        }

        /// <summary>
        /// Reuses the addon's progress form when there is one, setting its text and resetting it to
        /// 0 of max. Otherwise it creates a new ProgressForm with the title "TalriTor".
        /// </summary>
        public ProgressForm GetProgress(String text, int max)
        {
            if(addon != null)
            {
                ProgressForm form = addon.GetProgressForm();
                if(form != null)
                {
                    form.Format = text;
                    form.SetValue(0, max);
                    return form;
                }
            }
            return new ProgressForm(text, max, "TalriTor", true);
        }

        /// <summary>
        /// Inside an event context for app, it gives app to the attribute and element handlers and
        /// then lets the addon process the exported IFC file; the using block ends that context
        /// once the call returns. Without an addon it throws instead of returning a path.
        /// </summary>
        public String DecorateIfcExport(UIApplication app, String exportedIfcFilePath, String progressTitle, bool deleteInputFile)
        {
            String returnFile;
            if (addon != null)
            {
                using (RevitEvent.StartEventContext(app))
                {
                    addon.AttributeHandler.App = app;
                    addon.ElementHandler.App = app;
                    returnFile = addon.DecorateIfcExport(exportedIfcFilePath, progressTitle, deleteInputFile);
                }
            }
            else
                throw new Exception("Addon not initialized");
            return returnFile;
        }

        /// <summary>
        /// Swallows any exception from CreateRibbonTab, not only the one for an existing tab.
        /// </summary>
        private void CreateTab(UIControlledApplication a, string name)
        {
            try
            {
                a.CreateRibbonTab(name);
            }
            catch
            {
                //Tab with given name already exists
            }
        }

        /// <summary>
        /// Reads this version's Revit.ini, adds texturePath to the AdditionalRenderAppearancePaths
        /// key if it is not already there, and writes the file back as UTF-16 (Encoding.Unicode).
        /// ReadAllText throws when Revit.ini does not exist, and that exception propagates out of
        /// OnStartup.
        /// </summary>
        private void SetTexturesPath(String texturePath, String revitVersionName)
        {
            string mask = @"AdditionalRenderAppearancePaths=";
            String path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\Autodesk\Revit\" + revitVersionName + @"\Revit.ini";
            String file = File.ReadAllText(path);

            // A plain substring test: if the path text appears anywhere in the file, it counts as
            // already present and nothing is written.
            if (file.Contains(texturePath)) return;

            if (file.Contains(mask))
            {
                // Group 1 is the existing value after the key, up to the next '=' or newline. The
                // new path is put in front with '|', e.g. "=C:\Tex" becomes "=D:\New|C:\Tex";
                // the same text elsewhere in the file is left as it is.
                Match m = Regex.Match(file, @"\[Directories\]*[^\[\]]+" + mask + @"(.[^=\n]+)");
                if (m.Success)
                {
                    file = file.Insert(m.Groups[1].Index, texturePath + "|");
                }
                else
                {
                    // The regex did not match, so every occurrence of the key gets texturePath
                    // inserted directly after its '='.
                    file = file.Replace(mask, mask + texturePath);
                }
            }
            else
            {
                // There is no key yet. The greedy class [^\[\]]+ runs up to the last newline
                // before the next '[', so the match is the header plus its whole section. If
                // nothing matches, the method returns without writing.
                Match match = Regex.Match(file, @"\[Directories\]*[^\[\]]+\n");
                if (!match.Success) return;
                var found = match.Groups[0].Value;
                // Appends the new key line at the end of the matched section. Replace changes
                // every occurrence of that text.
                file = file.Replace(found, found + mask + texturePath + "\n");
            }
            File.WriteAllText(path, file, Encoding.Unicode);
        }

        /// <summary>
        /// Handler for addon.OnLocalizationChanged. Tools and catalogues refresh their own text
        /// first; then the title of each panel that was created is renamed.
        /// </summary>
        internal void ReloadLocalization(object source, EventArgs args)
        {
            appManager.UpdateLocalizations();
            catalogueManager.UpdateLocalizations();

            if (cataloguePanel != null)
            {
                cataloguePanel.Title = LocalizedStrings.PanelCatalogues;
            }
            if (projectToolPanel != null)
            {
                projectToolPanel.Title = LocalizedStrings.PanelProjectTools;
            }
            if (familyToolPanel != null)
            {
                familyToolPanel.Title = LocalizedStrings.PanelFamilyTools;
            }
            if (settingPanel != null)
            {
                settingPanel.Title = LocalizedStrings.PanelSettings;
            }
        }
    }
}
