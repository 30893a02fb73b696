/*
 * Hooks a structure updater into Revit for the layers-tag tool and adds the tool's ribbon button.
 * RegisterApp creates the updater and subscribes one handler to both document-opened and
 * document-created events. The first project document seen by that handler registers the updater
 * with triggers for walls, floors, roofs and ceilings. UnregisterApp removes the updater from the
 * registry, detaches both handlers and disposes the updater. AddCmdButton creates the button that
 * runs CmdLayersTag, and UpdateLocalization reapplies its text and tooltip whenever it is called
 * after the button exists.
 */
using System;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI;
using TalriTor.Common;
using TalriTor.Properties;
using Solveria;
using IApp = TalriTor.Common.IApp;

namespace TalriTor.LayersTag
{
    public class AppLayersTag : IApp, IDisposable
    {
        /// <summary>
        /// Serves as both the button's internal name and its first caption; UpdateLocalization then
        /// replaces the caption with localized text.
        /// </summary>
        private readonly string btnName = "btnLayers";
        private readonly string btnHelpFile = "";

        /// <summary>
        /// Shared by RegisterApp, the event handler, UnregisterApp and Dispose. It is created
        /// before the events are subscribed, so the handler never sees it null.
        /// </summary>
        private StructureUpdater structUpdater;
        private PushButton mainButton;

        public void RegisterApp(UIControlledApplication application)
        {
            // Create structure updater instance
            structUpdater = new StructureUpdater(application.ActiveAddInId);

            // Both events go to the same handler, so a document runs the registration check
            // whether it was opened or newly created.
            application.ControlledApplication.DocumentOpened += RegisterStructureUpdater;
            application.ControlledApplication.DocumentCreated += RegisterStructureUpdater;
        }

        public void UnregisterApp(UIControlledApplication application)
        {
            // Without this check, unregistering would be attempted even when no project document
            // was ever opened and the updater was never registered.
            if (UpdaterRegistry.IsUpdaterRegistered(structUpdater.GetUpdaterId()))
                UpdaterRegistry.UnregisterUpdater(structUpdater.GetUpdaterId());

            application.ControlledApplication.DocumentOpened -= RegisterStructureUpdater;
            application.ControlledApplication.DocumentCreated -= RegisterStructureUpdater;
            // Dispose runs last, so the updater is already out of the registry and unreachable
            // from the events when it is disposed.
            Dispose();
        }

        private void RegisterStructureUpdater(object sender, Autodesk.Revit.DB.Events.RevitAPIPostDocEventArgs e)
        {
            Document doc = e.Document;
            // Family documents are skipped. Registration is application-wide, so only the first
            // project document registers the updater; every later one takes the else branch.
            if (doc != null && !doc.IsFamilyDocument)
            {
                if (!UpdaterRegistry.IsUpdaterRegistered(structUpdater.GetUpdaterId()))
                {
                    // The second argument registers the updater as optional, so documents it has
                    // changed can open without a warning when the updater is not loaded.
                    UpdaterRegistry.RegisterUpdater(structUpdater, true);
                    // Trigger by modeled walls
                    ElementCategoryFilter wallsCategoryFilter = new ElementCategoryFilter(BuiltInCategory.OST_Walls);
                    // These triggers are added without a document, so they apply to every
                    // document. Each category fires both when an element is added and when its
                    // geometry changes.
                    UpdaterRegistry.AddTrigger(structUpdater.GetUpdaterId(), wallsCategoryFilter, Element.GetChangeTypeElementAddition());
                    UpdaterRegistry.AddTrigger(structUpdater.GetUpdaterId(), wallsCategoryFilter, Element.GetChangeTypeGeometry());
                    // Trigger by modeled floors
                    ElementCategoryFilter floorsCategoryFilter = new ElementCategoryFilter(BuiltInCategory.OST_Floors);
                    UpdaterRegistry.AddTrigger(structUpdater.GetUpdaterId(), floorsCategoryFilter, Element.GetChangeTypeElementAddition());
                    UpdaterRegistry.AddTrigger(structUpdater.GetUpdaterId(), floorsCategoryFilter, Element.GetChangeTypeGeometry());
                    // Trigger by modeled roofs
                    ElementCategoryFilter roofsCategoryFilter = new ElementCategoryFilter(BuiltInCategory.OST_Roofs);
                    UpdaterRegistry.AddTrigger(structUpdater.GetUpdaterId(), roofsCategoryFilter, Element.GetChangeTypeElementAddition());
                    UpdaterRegistry.AddTrigger(structUpdater.GetUpdaterId(), roofsCategoryFilter, Element.GetChangeTypeGeometry());
                    // Trigger by modeled ceilings
                    ElementCategoryFilter ceilingsCategoryFilter = new ElementCategoryFilter(BuiltInCategory.OST_Ceilings);
                    UpdaterRegistry.AddTrigger(structUpdater.GetUpdaterId(), ceilingsCategoryFilter, Element.GetChangeTypeElementAddition());
                    UpdaterRegistry.AddTrigger(structUpdater.GetUpdaterId(), ceilingsCategoryFilter, Element.GetChangeTypeGeometry());
                }
                else
                {
                    // Already registered: the updater is only marked optional again, and no
                    // triggers are added a second time.
                    UpdaterRegistry.SetIsUpdaterOptional(structUpdater.GetUpdaterId(), true);
                }
            }
        }

        public void AddCmdButton(RibbonPanel panel)
        {
            // The button is bound to CmdLayersTag by its full type name inside this assembly. The
            // 'as' cast yields null if the added item is not a PushButton.
            mainButton = panel.AddItem(new PushButtonData(btnName, btnName,
                                            Assembly.GetExecutingAssembly().Location,
                                            typeof(CmdLayersTag).FullName)) as PushButton;
            mainButton.LargeImage = Solveria.Common.Utils.ConvertFromImage(Resources.layersTag);
            // Revit asks this availability class, looked up by name, whether to enable the button.
            mainButton.AvailabilityClassName = typeof(CmdAvailableProject).FullName;

            if (System.IO.File.Exists(btnHelpFile))
            {
                ContextualHelp contextHelp = new ContextualHelp(ContextualHelpType.ChmFile, btnHelpFile);
                mainButton.SetContextualHelp(contextHelp);
            }

            // This must run after mainButton is assigned, because UpdateLocalization does nothing
            // while the button is null.
            UpdateLocalization();
        }

        public void Dispose()
        {
            // The null check covers Dispose being called before RegisterApp has created the
            // updater.
            if (structUpdater != null) structUpdater.Dispose();
        }

        public void UpdateLocalization()
        {
            if (mainButton != null)
            {
                mainButton.ItemText = LocalizedStrings.BtnLayerTag;
                mainButton.ToolTip = LocalizedStrings.BtnLayerTagTooltip;
            }
        }
    }
}
