/*
 * Keeps the add-in's tools in two lists: project tools (door orientation, window sill, layers tag,
 * printer set) and family tools (unit converter). A settings tool is added only when SetSetting
 * runs. App calls RegisterAll and then the three button methods, each with its own panel. It calls
 * UpdateLocalizations when the language changes and UnRegisterAll at shutdown. Only the project
 * tools are registered and unregistered; the family and settings tools just get buttons and
 * localization.
 */
using Autodesk.Revit.UI;
using Solveria.Addon;
using TalriTor.Common;
using TalriTor.DoorOrientation;
using TalriTor.LayersTag;
using TalriTor.SetPrinter;
using TalriTor.Tools;
using TalriTor.Tools.Project.WindowSill;
using TalriTor.UnitConverter;
using System.Collections.Generic;

namespace TalriTor
{
    public class AppManager
    {
        private List<IApp> projectApps;
        private List<IApp> familyApps;
        /// <summary>
        /// Stays null until SetSetting runs, which UpdateLocalizations checks.
        /// </summary>
        private IApp settingApp;

        public AppManager()
        {
            projectApps = new List<IApp>();
            familyApps = new List<IApp>();

            projectApps.Add(new AppDoorOrientation());
            
            // The language is read once, in the constructor. The window sill tool is included only
            // for "cs" or "sk", and a later language change does not add or remove it.
            // RevitAddon.Instance must already exist at this point; App creates the addon before
            // this class.
            if (RevitAddon.Instance.Lang == "cs" || RevitAddon.Instance.Lang == "sk")
            {
                projectApps.Add(new AppWindowSill());
            }
            projectApps.Add(new AppLayersTag());
            projectApps.Add(new AppSetPrinter());

            familyApps.Add(new AppUnitConverter());
        }

        public void UpdateLocalizations()
        {
            foreach (IApp app in projectApps)
            {
                app.UpdateLocalization();
            }
            foreach (IApp app in familyApps)
            {
                app.UpdateLocalization();
            }
            if (settingApp != null)
            {
                settingApp.UpdateLocalization();
            }
        }

        public void RegisterAll(UIControlledApplication a)
        {
            foreach (IApp app in projectApps)
            {
                app.RegisterApp(a);
            }
        }

        public void UnRegisterAll(UIControlledApplication a)
        {
            foreach (IApp app in projectApps)
            {
                app.UnregisterApp(a);
            }
        }

        public void SetProjectButtons(RibbonPanel panel)
        {
            foreach (IApp app in projectApps)
            {
                app.AddCmdButton(panel);
            }
        }

        public void SetFamilyButtons(RibbonPanel panel)
        {
            foreach (IApp app in familyApps)
            {
                app.AddCmdButton(panel);
            }
        }

        /// <summary>
        /// Each call creates a new SettingTool and adds one more button to the panel.
        /// </summary>
        public void SetSetting(RibbonPanel panel)
        {
            settingApp = new SettingTool();
            settingApp.AddCmdButton(panel);
        }

    }
}
