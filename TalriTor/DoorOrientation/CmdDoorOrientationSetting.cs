/*
 * Edits and saves door orientation settings for one Revit document. DoorForm reads the stored
 * exception ids and the modelling variant from the document through doorHandler.InfoGenerator, and
 * it reads both door tag texts from the application settings. The Add button opens ElementForm
 * with the door families not yet listed. ElementForm hands the chosen rows back through Selected
 * as id and name string pairs, which become new rows in lvElements. On a confirmed Save, the
 * listed ids and the variant go back to the document and the tag texts go to the settings, and
 * then doorHandler.UpdateAll runs.
 */
#region Namespaces
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using TalriTor.Common;
using TalriTor.Properties;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Solveria;

#endregion

namespace TalriTor.DoorOrientation
{
    /// <summary>
    /// Settings window for door-tag values, the modelling variant and the door families excluded
    /// from orientation. It works on the document passed to the constructor.
    /// </summary>
    public class DoorForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The constructor sets this once. Every read and write of the stored exceptions and
        /// variant, and the final UpdateAll, use this same document.
        /// </summary>
        private Document doc;
        /// <summary>
        /// Each form builds its own handler, and its InfoGenerator is the only path used here to
        /// reach the data stored in the document.
        /// </summary>
        private DoorHandler doorHandler;

        private System.Windows.Forms.TextBox txtRightSwing;
        private System.Windows.Forms.TextBox txtLeftSwing;
        private Label lblRigth;
        private Label lblLeft;
        private Button btnSave;
        private Button btnCancel;
        private GroupBox gbDoorCreated;
        private PictureBox pbVar1;
        private RadioButton rdVar1;
        private PictureBox pbVar0;
        private RadioButton rdVar0;
        private GroupBox gbDoorTag;
        private GroupBox gbExceptions;
        private Button btnRevomeExc;
        private Button btnAddExc;
        /// <summary>
        /// This list is the working copy of the exception list. Adding and removing rows change
        /// only the list, and the document sees the rows only when Save passes them to SetDoorData.
        /// </summary>
        private ListView lvElements;
        private IContainer components = null;

        /// <summary>
        /// InitializeComponent must run before anything else here, because it creates lvElements
        /// before columns and rows are added to it.
        /// </summary>
        public DoorForm(Document doc)
        {
            InitializeComponent();
            this.doc = doc;
            doorHandler = new DoorHandler();

            // The columns are added in code, so column 0 is the id text and column 1 is the name,
            // an order that the rest of the class relies on.
            lvElements.Columns.Add("ID", 50);
            lvElements.Columns.Add(LocalizedStrings.Name, 350);

            // Loads the stored exception list. Ids whose element no longer exists in the document
            // are skipped, so a stale entry leaves no row.
            var elementsIds = doorHandler.InfoGenerator.GetDoorReversedData(doc);
            // A null result means nothing is stored, and the list then starts empty.
            if (elementsIds != null)
            {
                foreach (var eId in elementsIds)
                {
                    var element = doc.GetElement(eId);
                    if (element != null)
                    {
                        // Column 0 holds the integer id as text. GetElementIdList parses it back,
                        // so this column must stay numeric.
                        lvElements.Items.Add(new ListViewItem(new[] { element.Id.IntegerValue.ToString(), element.Name }));
                    }
                }
            }
        }

        private void SetLocalizations()
        {
            // Appends to the designer title rather than replacing it.
            Text = Text + string.Format(" | {0}", LocalizedStrings.TitleDoorSettings);
            gbExceptions.Text = LocalizedStrings.DoorOrientationExceptions;
            btnAddExc.Text = LocalizedStrings.BtnAdd;
            btnRevomeExc.Text = LocalizedStrings.BtnRemove;
            gbDoorTag.Text = LocalizedStrings.DoorOrientationParamVal;
            lblLeft.Text = LocalizedStrings.LeftDoor;
            lblRigth.Text = LocalizedStrings.RightDoor;
            gbDoorCreated.Text = LocalizedStrings.DoorCreated;
            rdVar0.Text = LocalizedStrings.Var1;
            rdVar1.Text = LocalizedStrings.Var2;
            btnSave.Text = LocalizedStrings.BtnSaveSettings;
            btnCancel.Text = LocalizedStrings.BtnCancel;
            Icon = Resources._doorTag;
        }

        /// <summary>
        /// Load fires after the constructor has filled the list, so this handler only sets
        /// captions, the two tag texts and the variant radio button.
        /// </summary>
        private void SettingForm_Load(object sender, EventArgs e)
        {
            SetLocalizations();

            txtLeftSwing.Text = Properties.Settings.Default.LeftOrientation;
            txtRightSwing.Text = Properties.Settings.Default.RightOrientation;
            // Any stored value other than SwingTop selects the second variant, so Face is the
            // fallback.
            if (doorHandler.InfoGenerator.GetDoorCreatedData(doc) == DoorCreated.SwingTop)
                rdVar0.Checked = true;
            else
                rdVar1.Checked = true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Lazy: the rows are read only when the caller enumerates the result. The list must not
        /// change before SetDoorData consumes it.
        /// </summary>
        private IEnumerable<ElementId> GetElementIdList()
        {
            foreach (ListViewItem item in lvElements.Items)
            {
                // ListViewItem.Text is the first column, the id written by the constructor or by
                // btnAddExc_Click.
                yield return new ElementId(Convert.ToInt32(item.Text));
            }
        }

        /// <summary>
        /// Closes the window whether or not the user confirms. Nothing is written on No.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            // Only Yes writes anything; either answer falls through to Close.
            var answer = MessageBox.Show(LocalizedStrings.MsgSaveDoorSettings, LocalizedStrings.Question, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (answer == DialogResult.Yes)
            {
                // Exceptions, the variant and both tag texts are stored before UpdateAll runs, so
                // the update runs after the new values are written.
                var elementsIds = GetElementIdList();
                // The id sequence is enumerated inside SetDoorData. A checked rdVar0 maps to
                // SwingTop and anything else to Face, which mirrors the read in SettingForm_Load.
                doorHandler.InfoGenerator.SetDoorData(doc, elementsIds, rdVar0.Checked ? DoorCreated.SwingTop : DoorCreated.Face);
                Properties.Settings.Default.LeftOrientation = txtLeftSwing.Text;
                Properties.Settings.Default.RightOrientation = txtRightSwing.Text;
                // Save persists the user settings, so the next DoorForm opens with these texts.
                Properties.Settings.Default.Save();
                doorHandler.UpdateAll(doc);
            }
            Close();
        }

        /// <summary>
        /// Clicking the picture checks its radio button, and since both radio buttons sit in
        /// gbDoorCreated, the other one is unchecked.
        /// </summary>
        private void pbVar0_Click(object sender, EventArgs e)
        {
            rdVar0.Checked = true;
        }

        private void pbVar1_Click(object sender, EventArgs e)
        {
            rdVar1.Checked = true;
        }

        private void btnAddExc_Click(object sender, EventArgs e)
        {
            // Offers only door families that are not already listed.
            // The query runs when ElementForm enumerates it.
            var families = new FilteredElementCollector(doc).OfClass(typeof(Family)).Cast<Family>().Where(x => x.FamilyCategory?.Id.IntegerValue == (int)BuiltInCategory.OST_Doors && !lvElements.Items.Cast<ListViewItem>().Any(i => i.Text == x.Id.ToString()));
            // An IEnumerable<Family> can be passed where IEnumerable<Element> is expected because
            // of interface covariance.
            ElementForm form = new ElementForm(families);
            var result = form.ShowDialog();
            // Selected stays null unless the user confirmed with at least one row chosen.
            if (result == DialogResult.OK && form.Selected != null)
            {
                foreach (var item in form.Selected)
                {
                    // Each entry is an id and name pair, giving the same two columns the
                    // constructor fills.
                    lvElements.Items.Add(new ListViewItem(item));
                }
            }
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // explicitly.
            form.Dispose();
        }

        /// <summary>
        /// Wired to btnRevomeExc. It removes the rows only from the list, so the stored data
        /// changes only if Save is confirmed later.
        /// </summary>
        private void btmRevomeExc_Click(object sender, EventArgs e)
        {
            // With nothing selected, the click does nothing.
            if (lvElements.SelectedItems.Count > 0)
            {
                foreach (ListViewItem item in lvElements.SelectedItems)
                {
                    item.Remove();
                }
            }
        }

        /// <summary>
        /// The standard WinForms dispose override releases the designer container before the base
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while the controls are built and resumed at the end. This method
        /// also wires each button click and the Load handler, so renaming a handler must be matched
        /// here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DoorForm));
            gbExceptions = new GroupBox();
            lvElements = new ListView();
            btnRevomeExc = new Button();
            btnAddExc = new Button();
            gbDoorTag = new GroupBox();
            txtLeftSwing = new System.Windows.Forms.TextBox();
            lblLeft = new Label();
            txtRightSwing = new System.Windows.Forms.TextBox();
            lblRigth = new Label();
            gbDoorCreated = new GroupBox();
            pbVar0 = new PictureBox();
            rdVar0 = new RadioButton();
            pbVar1 = new PictureBox();
            rdVar1 = new RadioButton();
            btnSave = new Button();
            btnCancel = new Button();
            gbExceptions.SuspendLayout();
            gbDoorTag.SuspendLayout();
            gbDoorCreated.SuspendLayout();
            ((ISupportInitialize)pbVar0).BeginInit();
            ((ISupportInitialize)pbVar1).BeginInit();
            SuspendLayout();
            // 
            // gbExceptions
            // 
            gbExceptions.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbExceptions.Controls.Add(lvElements);
            gbExceptions.Controls.Add(btnRevomeExc);
            gbExceptions.Controls.Add(btnAddExc);
            gbExceptions.Location = new System.Drawing.Point(12, 12);
            gbExceptions.Name = "gbExceptions";
            gbExceptions.Size = new Size(396, 417);
            gbExceptions.TabIndex = 8;
            gbExceptions.TabStop = false;
            gbExceptions.Text = "Exceptions";
            // 
            // lvElements
            // 
            lvElements.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lvElements.FullRowSelect = true;
            lvElements.GridLines = true;
            lvElements.HideSelection = false;
            lvElements.Location = new System.Drawing.Point(19, 31);
            lvElements.Name = "lvElements";
            lvElements.Size = new Size(356, 334);
            lvElements.TabIndex = 7;
            lvElements.UseCompatibleStateImageBehavior = false;
            lvElements.View = System.Windows.Forms.View.Details;
            // 
            // btnRevomeExc
            // 
            btnRevomeExc.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnRevomeExc.Location = new System.Drawing.Point(300, 379);
            btnRevomeExc.Name = "btnRevomeExc";
            btnRevomeExc.Size = new Size(75, 23);
            btnRevomeExc.TabIndex = 6;
            btnRevomeExc.Text = "Remove";
            btnRevomeExc.UseVisualStyleBackColor = true;
            btnRevomeExc.Click += new EventHandler(btmRevomeExc_Click);
            // 
            // btnAddExc
            // 
            btnAddExc.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnAddExc.Location = new System.Drawing.Point(19, 379);
            btnAddExc.Name = "btnAddExc";
            btnAddExc.Size = new Size(75, 23);
            btnAddExc.TabIndex = 5;
            btnAddExc.Text = "Add";
            btnAddExc.UseVisualStyleBackColor = true;
            btnAddExc.Click += new EventHandler(btnAddExc_Click);
            // 
            // gbDoorTag
            // 
            gbDoorTag.Controls.Add(txtLeftSwing);
            gbDoorTag.Controls.Add(lblLeft);
            gbDoorTag.Controls.Add(txtRightSwing);
            gbDoorTag.Controls.Add(lblRigth);
            gbDoorTag.Location = new System.Drawing.Point(429, 12);
            gbDoorTag.Name = "gbDoorTag";
            gbDoorTag.Size = new Size(263, 112);
            gbDoorTag.TabIndex = 7;
            gbDoorTag.TabStop = false;
            gbDoorTag.Text = "Door Tag";
            // 
            // txtLeftSwing
            // 
            txtLeftSwing.Location = new System.Drawing.Point(94, 27);
            txtLeftSwing.Name = "txtLeftSwing";
            txtLeftSwing.Size = new Size(144, 20);
            txtLeftSwing.TabIndex = 1;
            // 
            // lblLeft
            // 
            lblLeft.AutoSize = true;
            lblLeft.Location = new System.Drawing.Point(23, 30);
            lblLeft.Name = "lblLeft";
            lblLeft.Size = new Size(25, 13);
            lblLeft.TabIndex = 0;
            lblLeft.Text = "Left";
            // 
            // txtRightSwing
            // 
            txtRightSwing.Location = new System.Drawing.Point(94, 64);
            txtRightSwing.Name = "txtRightSwing";
            txtRightSwing.Size = new Size(144, 20);
            txtRightSwing.TabIndex = 2;
            // 
            // lblRigth
            // 
            lblRigth.AutoSize = true;
            lblRigth.Location = new System.Drawing.Point(23, 67);
            lblRigth.Name = "lblRigth";
            lblRigth.Size = new Size(32, 13);
            lblRigth.TabIndex = 1;
            lblRigth.Text = "Right";
            // 
            // gbDoorCreated
            // 
            gbDoorCreated.Controls.Add(pbVar0);
            gbDoorCreated.Controls.Add(rdVar0);
            gbDoorCreated.Controls.Add(pbVar1);
            gbDoorCreated.Controls.Add(rdVar1);
            gbDoorCreated.Location = new System.Drawing.Point(429, 139);
            gbDoorCreated.Name = "gbDoorCreated";
            gbDoorCreated.Size = new Size(263, 162);
            gbDoorCreated.TabIndex = 6;
            gbDoorCreated.TabStop = false;
            gbDoorCreated.Text = "Door created";
            // 
            // pbVar0
            // 
            pbVar0.BorderStyle = BorderStyle.FixedSingle;
            pbVar0.Image = (Image)resources.GetObject("pbVar0.Image");
            pbVar0.InitialImage = null;
            pbVar0.Location = new System.Drawing.Point(26, 31);
            pbVar0.Name = "pbVar0";
            pbVar0.Size = new Size(92, 92);
            pbVar0.TabIndex = 0;
            pbVar0.TabStop = false;
            pbVar0.Click += new EventHandler(pbVar0_Click);
            // 
            // rdVar0
            // 
            rdVar0.AutoSize = true;
            rdVar0.Location = new System.Drawing.Point(36, 129);
            rdVar0.Name = "rdVar0";
            rdVar0.Size = new Size(73, 17);
            rdVar0.TabIndex = 3;
            rdVar0.TabStop = true;
            rdVar0.Text = "Varianta 1";
            rdVar0.TextAlign = ContentAlignment.MiddleCenter;
            rdVar0.UseVisualStyleBackColor = true;
            // 
            // pbVar1
            // 
            pbVar1.BorderStyle = BorderStyle.FixedSingle;
            pbVar1.Image = (Image)resources.GetObject("pbVar1.Image");
            pbVar1.InitialImage = null;
            pbVar1.Location = new System.Drawing.Point(146, 31);
            pbVar1.Name = "pbVar1";
            pbVar1.Size = new Size(92, 92);
            pbVar1.TabIndex = 0;
            pbVar1.TabStop = false;
            pbVar1.Click += new EventHandler(pbVar1_Click);
            // 
            // rdVar1
            // 
            rdVar1.AutoSize = true;
            rdVar1.Location = new System.Drawing.Point(156, 129);
            rdVar1.Name = "rdVar1";
            rdVar1.Size = new Size(73, 17);
            rdVar1.TabIndex = 4;
            rdVar1.TabStop = true;
            rdVar1.Text = "Varianta 2";
            rdVar1.TextAlign = ContentAlignment.MiddleCenter;
            rdVar1.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSave.Location = new System.Drawing.Point(455, 393);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(114, 36);
            btnSave.TabIndex = 8;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += new EventHandler(btnSave_Click);
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.Location = new System.Drawing.Point(578, 393);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(114, 36);
            btnCancel.TabIndex = 9;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // DoorForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(704, 441);
            Controls.Add(gbExceptions);
            Controls.Add(btnCancel);
            Controls.Add(gbDoorTag);
            Controls.Add(gbDoorCreated);
            Controls.Add(btnSave);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DoorForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "TalriTor";
            Load += new EventHandler(SettingForm_Load);
            gbExceptions.ResumeLayout(false);
            gbDoorTag.ResumeLayout(false);
            gbDoorTag.PerformLayout();
            gbDoorCreated.ResumeLayout(false);
            gbDoorCreated.PerformLayout();
            ((ISupportInitialize)pbVar0).EndInit();
            ((ISupportInitialize)pbVar1).EndInit();
            ResumeLayout(false);
        }
    }

    /// <summary>
    /// Pick list of elements. The chosen rows are handed back through Selected.
    /// </summary>
    public class ElementForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The sequence is enumerated once, in the constructor, so a deferred query passed in runs
        /// at that point.
        /// </summary>
        private IEnumerable<Element> elements;
        /// <summary>
        /// Selected is null until btnSelect_Click runs with at least one row selected. Each entry
        /// is a two-element array of id text and name.
        /// </summary>
        public List<string[]> Selected { get; set; }

        private ListView lvElements;
        private Button btnSelect;
        private Button btnCancel;
        private IContainer components = null;

        /// <summary>
        /// Rows use the same id and name columns as DoorForm, so the returned pairs fit straight
        /// into its list.
        /// </summary>
        public ElementForm(IEnumerable<Element> elements)
        {
            InitializeComponent();
            this.elements = elements;

            lvElements.Columns.Add("ID", 50);
            lvElements.Columns.Add(LocalizedStrings.Name, 350);

            foreach (var element in elements)
            {
                lvElements.Items.Add(new ListViewItem(new[] { element.Id.IntegerValue.ToString(), element.Name }));
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// OK is returned only with a non-empty selection. Otherwise Selected keeps its previous
        /// value.
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            if (lvElements.SelectedItems.Count > 0)
            {
                Selected = new List<string[]>();
                foreach (ListViewItem item in lvElements.SelectedItems)
                {
                    // Copies both columns so the caller can rebuild identical rows.
                    Selected.Add(new[] { item.SubItems[0].Text, item.SubItems[1].Text });
                }
                DialogResult = DialogResult.OK;
            }
            else
            {
                // Cancel tells the caller to ignore Selected, even if an earlier click left a
                // value in it.
                DialogResult = DialogResult.Cancel;
            }
            // On a modal form, setting DialogResult already closes the window, so this Close also
            // covers the case where the form is not shown modally.
            Close();
        }

        private void SetLocalizations()
        {
            Text = Text + string.Format(" | {0}", LocalizedStrings.TitleDoorFamilySelect);
            btnSelect.Text = LocalizedStrings.BtnSelect;
            btnCancel.Text = LocalizedStrings.BtnCancel;
            Icon = Resources._doorTag;
        }

        /// <summary>
        /// The title is appended to on Load, so the suffix is added once per form instance.
        /// </summary>
        private void ElementForm_Load(object sender, EventArgs e)
        {
            SetLocalizations();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This builds the single list and the two buttons, anchors them so they follow the form
        /// size, and hooks up the click and Load handlers.
        /// </summary>
        private void InitializeComponent()
        {
            lvElements = new ListView();
            btnSelect = new Button();
            btnCancel = new Button();
            SuspendLayout();
            // 
            // lvElements
            // 
            lvElements.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lvElements.FullRowSelect = true;
            lvElements.GridLines = true;
            lvElements.HideSelection = false;
            lvElements.Location = new System.Drawing.Point(12, 12);
            lvElements.Name = "lvElements";
            lvElements.Size = new Size(440, 373);
            lvElements.TabIndex = 0;
            lvElements.UseCompatibleStateImageBehavior = false;
            lvElements.View = System.Windows.Forms.View.Details;
            // 
            // btnSelect
            // 
            btnSelect.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnSelect.Location = new System.Drawing.Point(12, 406);
            btnSelect.Name = "btnSelect";
            btnSelect.Size = new Size(75, 23);
            btnSelect.TabIndex = 1;
            btnSelect.Text = "Vybrat";
            btnSelect.UseVisualStyleBackColor = true;
            btnSelect.Click += new EventHandler(btnSelect_Click);
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.Location = new System.Drawing.Point(377, 406);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "Zrušit";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // ElementForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(464, 441);
            Controls.Add(btnCancel);
            Controls.Add(btnSelect);
            Controls.Add(lvElements);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ElementForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "TalriTor";
            Load += new EventHandler(ElementForm_Load);
            ResumeLayout(false);
        }
    }
}
