/*
 * Shows a dialog in which each grid row pairs a view/sheet set with a printer and a print setting
 * picked from drop-down columns, and prints every row that has both filled in. On load it takes
 * the set, printer and setting names from PrintMgr. It closes at once if the project has no sets
 * or no print settings. itemsList starts with every set name, and Remove appends each removed
 * row's set name back to it. The grid and the list are exposed through DataView and ItemList, and
 * Add opens EditForm with this form and the manager.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using TalriTor.Properties;
using Solveria;

namespace TalriTor.SetPrinter
{
    public class PrintForm : System.Windows.Forms.Form
    {
        private PrintMgr manager;
        private List<string> itemsList;

        public DataGridView DataView => dgvPrinters;
        public List<string> ItemList => itemsList;

        private System.ComponentModel.IContainer components = null;

        public PrintForm(Document doc)
        {
            InitializeComponent();

            // The manager's constructor already switches the document's print range to Select.
            manager = new PrintMgr(doc);
            itemsList = new List<string>();
        }

        private void AddItems()
        {
            // Load calls AddItems only after checking that this list is not null, so the loop
            // never sees null here.
            foreach (string name in manager.ViewSheetSetNames)
            {
                itemsList.Add(name);
            }

            // Setting a combo column's DataSource gives every row's cell in that column the same
            // choices.
            cmbPrinter.DataSource = manager.InstalledPrinterNames;
            cmbPrintSet.DataSource = manager.PrintSettingNames;
        }

        private void printButton_Click(object sender, EventArgs e)
        {
            // Starting with a newline puts the list of skipped sets on its own line below the
            // count in the report.
            string notPrinted = "\n";
            int number = 0;

            try
            {
                foreach (DataGridViewRow row in dgvPrinters.Rows)
                {
                    // A row prints only when both its printer and setting cells hold a value. For
                    // example, three rows with one printer missing give number 2 and one line in
                    // notPrinted.
                    if (row.Cells[1].Value != null && row.Cells[2].Value != null)
                    {
                        string sheetSetName = row.Cells[0].Value.ToString();
                        string printerName = row.Cells[1].Value.ToString();
                        string printSetting = row.Cells[2].Value.ToString();

                        // The arguments go in the order printer, set, setting, which differs from
                        // the column order.
                        manager.Print(printerName, sheetSetName, printSetting);
                        number++;
                    }
                    else
                    {
                        notPrinted += "\n" + string.Format(LocalizedStrings.NotPrinted, row.Cells[0].Value);
                    }
                }
                // An exception ends the loop early. Sets already submitted stay submitted, and the
                // error is shown instead of this report.
                ReportMessage(number, notPrinted);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, LocalizedStrings.Error);
            }
        }

        private void PrintForm_Load(object sender, EventArgs e)
        {
            // There is no View/Sheet Set in the project
            if (manager.ViewSheetSetNames == null)
            {
                MessageBox.Show(LocalizedStrings.NoSetInProject, LocalizedStrings.Caution,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                FormClose();
            }

            // There is no print setting in the project
            else if (manager.PrintSettingNames == null)
            {
                MessageBox.Show(LocalizedStrings.NoPrintSetting, LocalizedStrings.Caution,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                FormClose();
            }
            else
            {
                AddItems();
                SetLocalizations();
            }
        }

        private void SetLocalizations()
        {
            // Appends the tool name to the caption set in the designer, e.g. "TalriTor | "
            // followed by that name.
            Text = Text + string.Format(" | {0}", LocalizedStrings.BtnSetPrinter);

            btnAdd.Text = LocalizedStrings.BtnAdd;
            btnRemove.Text = LocalizedStrings.BtnRemove;
            btnPrint.Text = LocalizedStrings.BtnPrint;

            // Indices 0, 1 and 2 are the set-name, printer and print-setting columns, in the order
            // they are added to the grid.
            dgvPrinters.Columns[0].HeaderText = LocalizedStrings.SetPrinterName;
            dgvPrinters.Columns[1].HeaderText = LocalizedStrings.Printer;
            dgvPrinters.Columns[2].HeaderText = LocalizedStrings.PrintSettings;

            Icon = Resources._setPrinter;
        }

        /// <summary>
        /// Closes the form; called from its Load handler, ShowDialog then returns.
        /// </summary>
        private void FormClose()
        {
            Close();
        }

        private void addButton_Click(object sender, EventArgs e)
        {
            var frm = new EditForm(this, manager);
            frm.ShowDialog();
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (DataGridViewCell cell in dgvPrinters.SelectedCells)
                {
                    if (cell.Selected)
                    {
                        // The name is copied back before RemoveAt, while RowIndex still refers to
                        // the row being removed.
                        itemsList.Add(dgvPrinters.Rows[cell.RowIndex].Cells[0].Value.ToString());
                        dgvPrinters.Rows.RemoveAt(cell.RowIndex);
                    }
                }
                this.dgvPrinters.Refresh();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, LocalizedStrings.Error);
            }
        }

        private void ReportMessage(int number, string notPrinted)
        {
            // When nothing was printed, only the warning appears, even if rows were skipped.
            if (number == 0)
                MessageBox.Show(LocalizedStrings.NothingToPrint, LocalizedStrings.Caution,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            else
            {
                // The count is formatted into the localized string looked up by key.
                string msg = LocalizedStrings.Get("NumberOfSetsPrinted", new object[] { number });
                MessageBox.Show(msg + notPrinted, LocalizedStrings.Info,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        DataGridView dgvPrinters;
        DataGridViewTextBoxColumn SheetSetName;
        DataGridViewComboBoxColumn cmbPrinter;
        DataGridViewComboBoxColumn cmbPrintSet;

        Button btnPrint, btnAdd, btnRemove;

        private void InitializeComponent()
        {
            dgvPrinters = new DataGridView();
            SheetSetName = new DataGridViewTextBoxColumn();
            cmbPrinter = new DataGridViewComboBoxColumn();
            cmbPrintSet = new DataGridViewComboBoxColumn();
            btnPrint = new Button();
            btnAdd = new Button();
            btnRemove = new Button();
            ((System.ComponentModel.ISupportInitialize)dgvPrinters).BeginInit();
            SuspendLayout();
            // 
            // dgvPrinters
            // 
            dgvPrinters.AllowUserToAddRows = false;
            dgvPrinters.AllowUserToDeleteRows = false;
            dgvPrinters.AllowUserToResizeRows = false;
            dgvPrinters.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dgvPrinters.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvPrinters.BackgroundColor = System.Drawing.SystemColors.GradientInactiveCaption;
            dgvPrinters.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dgvPrinters.Columns.AddRange(new DataGridViewColumn[] { SheetSetName, cmbPrinter, cmbPrintSet });
            dgvPrinters.Location = new System.Drawing.Point(12, 12);
            dgvPrinters.MultiSelect = false;
            dgvPrinters.Name = "dgvPrinters";
            dgvPrinters.RowHeadersVisible = false;
            dgvPrinters.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dgvPrinters.Size = new System.Drawing.Size(858, 419);
            dgvPrinters.TabIndex = 0;
            // 
            // SheetSetName
            // 
            SheetSetName.HeaderText = "Sada výkresu/pohledu";
            SheetSetName.Name = "SheetSetName";
            SheetSetName.ReadOnly = true;
            // 
            // cmbPrinter
            // 
            cmbPrinter.FlatStyle = FlatStyle.System;
            cmbPrinter.HeaderText = "Tiskárna";
            cmbPrinter.Name = "cmbPrinter";
            // 
            // cmbPrintSet
            // 
            cmbPrintSet.FlatStyle = FlatStyle.System;
            cmbPrintSet.HeaderText = "Nastavení tisku";
            cmbPrintSet.Name = "cmbPrintSet";
            cmbPrintSet.Resizable = DataGridViewTriState.True;
            cmbPrintSet.SortMode = DataGridViewColumnSortMode.Automatic;
            // 
            // btnPrint
            // 
            btnPrint.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            btnPrint.BackColor = System.Drawing.SystemColors.ControlLight;
            btnPrint.FlatStyle = FlatStyle.System;
            btnPrint.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold,
                System.Drawing.GraphicsUnit.Point, 238);
            btnPrint.Location = new System.Drawing.Point(12, 437);
            btnPrint.Name = "btnPrint";
            btnPrint.Size = new System.Drawing.Size(945, 47);
            btnPrint.TabIndex = 1;
            btnPrint.Text = "Tisknout";
            btnPrint.UseVisualStyleBackColor = false;
            btnPrint.Click += printButton_Click;
            // 
            // btnAdd
            // 
            btnAdd.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            btnAdd.BackColor = System.Drawing.SystemColors.ControlLight;
            btnAdd.FlatStyle = FlatStyle.System;
            btnAdd.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, 238);
            btnAdd.Location = new System.Drawing.Point(876, 12);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new System.Drawing.Size(81, 330);
            btnAdd.TabIndex = 2;
            btnAdd.Text = "Přidat";
            btnAdd.UseVisualStyleBackColor = false;
            btnAdd.Click += addButton_Click;
            // 
            // btnRemove
            // 
            btnRemove.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnRemove.BackColor = System.Drawing.SystemColors.ControlLight;
            btnRemove.FlatStyle = FlatStyle.System;
            btnRemove.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, 238);
            btnRemove.Location = new System.Drawing.Point(876, 348);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new System.Drawing.Size(81, 83);
            btnRemove.TabIndex = 3;
            btnRemove.Text = "Odebrat";
            btnRemove.UseVisualStyleBackColor = false;
            btnRemove.Click += removeButton_Click;
            // 
            // PrintForm
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(969, 492);
            Controls.Add(btnRemove);
            Controls.Add(btnAdd);
            Controls.Add(btnPrint);
            Controls.Add(dgvPrinters);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PrintForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "TalriTor";
            Load += PrintForm_Load;
            ((System.ComponentModel.ISupportInitialize)dgvPrinters).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
