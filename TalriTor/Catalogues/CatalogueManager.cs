/*
 * Builds a fixed set of catalogue buttons once, at construction, and adds them to Revit ribbon
 * panels. CreateCommands adds the main catalogues to a given panel in load order, with a separator
 * before any catalogue that asks for one. CreateAdditionalPanels does the same for a second list
 * on a panel of its own, and UpdateLocalizations refreshes the text of every main catalogue.
 */
using Solveria.Addon;
using System.Linq;
using System.Collections.Generic;
using TalriTor.Catalogues.Commands;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace TalriTor.Catalogues
{
    /// <summary>
    /// Manager for creatig and handling Catalogues
    /// </summary>
    public class CatalogueManager
    {
        /// <summary>
        /// Stored as arrays by LoadCatalogues, so the order in which catalogues are added there is
        /// the order in which their buttons appear.
        /// </summary>
        private IEnumerable<BaseCatalogue> Catalogues { get; set; }
        private IEnumerable<BaseCatalogue> LandanoCatalogues { get; set; }

        /// <summary>
        /// True whenever at least one main catalogue is loaded; LoadCatalogues adds five, so after
        /// construction it is true.
        /// </summary>
        public bool HasPanelCatalogues { get { return Catalogues.Count() > 0; } }

        private List<string> signingSupportedLanguages = new List<string>() { "cs" };

        /// <summary>
        /// Constructor for creatig instance
        /// </summary>
        public CatalogueManager()
        {
            LoadCatalogues();
        }

        /// <summary>
        /// Load catalogues
        /// </summary>
        private void LoadCatalogues()
        {
            IList<BaseCatalogue> catalogues = new List<BaseCatalogue>();
            // Nothing is added to this list here, so it is stored empty.
            IList<BaseCatalogue> landanoCatalogues = new List<BaseCatalogue>();

            catalogues.Add(new MaterialCatalogue());
            catalogues.Add(new SandwichCatalogue());
            catalogues.Add(new PaletteCatalogue());
            catalogues.Add(new WindLoadCatalogue());
            catalogues.Add(new SettingCatalogue());

            this.Catalogues = catalogues.ToArray();
            this.LandanoCatalogues = landanoCatalogues.ToArray();
        }

        /// <summary>
        /// Create menu items
        /// </summary>
        /// <param name="ribbonPanel">Ribbon panel</param>
        public void CreateCommands(RibbonPanel ribbonPanel)
        {
            foreach (var catalogue in Catalogues)
            {
                if (catalogue.HasSeparatorBefore)
                {
                    ribbonPanel.AddSeparator();
                }

                catalogue.CreateButton(ribbonPanel);
            }
        }

        /// <summary>
        /// Update localization for catalogues
        /// </summary>
        public void UpdateLocalizations()
        {
            foreach (var catalogue in Catalogues)
            {
                catalogue.UpdateLocalizations();
            }
        }


        internal void CreateAdditionalPanels(UIControlledApplication a)
        {
            // With an empty list no panel is created at all, so an empty ribbon panel never
            // appears.
            if(LandanoCatalogues.Count() > 0)
            {
                
                // The panel goes on the tab named by CompileConfig.BT_TAB.
                RibbonPanel ribbonPanel = a.CreateRibbonPanel(CompileConfig.BT_TAB, "LANDANO IFC");

                foreach (var catalogue in LandanoCatalogues)
                {
                    if (catalogue.HasSeparatorBefore)
                    {
                        ribbonPanel.AddSeparator();
                    }

                    catalogue.CreateButton(ribbonPanel);
                }
            }
        }
    }
}
