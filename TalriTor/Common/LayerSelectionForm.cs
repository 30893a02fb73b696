/*
 * Shows the layers of a host type's compound structure in a list and lets the user put a given
 * material on one of them. On load, LoadListView fills in the type name, the total width and one
 * row per layer, with gray boundary rows around the core. Clicking apply writes the material to
 * the selected layer inside a transaction and then rebuilds the list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Solveria.Common;

namespace TalriTor.Common
{
    /// <summary>
    /// Form for selecting of arbitrary layer
    /// </summary>
    public partial class LayerSelectionForm : Form
    {

        /// <summary>
        /// The type, document and material are set once in the constructor and used both when
        /// loading the list and when applying the material.
        /// </summary>
        HostObjAttributes type;
        ElementId materialId;
        Document doc;

        /// <summary>
        /// Constructor of this class
        /// </summary>
        /// <param name="type"></param>
        /// <param name="doc"></param>
        /// <param name="materialId"></param>
        public LayerSelectionForm(HostObjAttributes type, Document doc, ElementId materialId)
        {
            InitializeComponent();
            this.type = type;
            this.doc = doc;
            this.materialId = materialId;
        }

        private void SelectionForm_Load(object sender, EventArgs e)
        {
            LoadListView();
        }

        private void LoadListView()
        {
            CompoundStructure cs = type.GetCompoundStructure();
            lblNameValue.Text = type.Name;
            // The total width is shown rounded to whole millimetres; the layer widths below are
            // shown to one decimal.
            lblWidthValue.Text = String.Format("{0:0} mm", Utils.ConvertToMillimeters( cs.GetWidth()));
            lvLayers.Items.Clear();
            lvLayers.Columns.Clear();
            lvLayers.Columns.Add("Materiál", 250);
            // A zero width hides this column; it carries each row's layer index for the apply
            // button, and -1 on the boundary rows.
            lvLayers.Columns.Add("Layer_index", 0);
            lvLayers.Columns.Add("Výrobce", 150);
            lvLayers.Columns.Add("Tloušťka", 75);
            lvLayers.Columns.Add("Funkce", 150);

            var layers = cs.GetLayers();
            var coreStartIndex = cs.GetFirstCoreLayerIndex();
            var coreEndIndex = cs.GetLastCoreLayerIndex();

            var layerIndex = layers.Count;
            // Walks the layers from last to first, so the list shows them in reverse order. With
            // three layers and a core of layer 1 only, the rows are layer 2, inner boundary, layer
            // 1, outer boundary, layer 0.
            while (layerIndex-- > 0)
            {
                Material material = doc.GetElement(layers[layerIndex].MaterialId) as Material;

                if (layerIndex == coreEndIndex)
                {
                    ListViewItem innerBoundaryItem = new ListViewItem("Vnitřní hranice nosné části");
                    innerBoundaryItem.BackColor = System.Drawing.Color.Gray;
                    innerBoundaryItem.ForeColor = System.Drawing.Color.White;
                    innerBoundaryItem.SubItems.Add("-1");
                    lvLayers.Items.Add(innerBoundaryItem);
                }

                // A layer without a material (an invalid id) gets empty name and manufacturer cells.
                ListViewItem listViewItem = new ListViewItem(material?.Name);
                listViewItem.SubItems.Add(layerIndex.ToString());
                // The manufacturer parameter is read straight from the material.
                listViewItem.SubItems.Add(material?.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER).AsString());
                listViewItem.SubItems.Add(String.Format("{0:0.0}", Utils.ConvertToMillimeters(layers[layerIndex].Width)));
                listViewItem.SubItems.Add(layers[layerIndex].Function.ToString());
                lvLayers.Items.Add(listViewItem);

                if (layerIndex == coreStartIndex)
                {
                    ListViewItem outerBoundaryItem = new ListViewItem("Vnější hranice nosné části");
                    outerBoundaryItem.BackColor = System.Drawing.Color.Gray;
                    outerBoundaryItem.ForeColor = System.Drawing.Color.White;
                    outerBoundaryItem.SubItems.Add("-1");
                    lvLayers.Items.Add(outerBoundaryItem);
                }
            }
        }

        private void btnApplyMaterial_Click(object sender, EventArgs e)
        {
            // Nothing happens when no row is selected.
            if (lvLayers.SelectedItems.Count > 0)
            {
                // Reads the hidden index column; boundary rows hold -1 and change nothing.
                var layerIndex = Convert.ToInt32(lvLayers.SelectedItems[0].SubItems[1].Text);
                if (layerIndex != -1)
                {
                    // A fresh structure is read, changed and written back with
                    // SetCompoundStructure, since changing cs alone does not update the type.
                    CompoundStructure cs = type.GetCompoundStructure();

                    using (Transaction t = new Transaction(doc))
                    {
                        t.Start("Changing material");

                        cs.SetMaterialId(layerIndex, materialId);
                        type.SetCompoundStructure(cs);

                        t.Commit();
                    }
                }

                // Rebuilds the list whether or not a layer was changed, which also clears the
                // selection.
                LoadListView();

            }
        }
    }
}
