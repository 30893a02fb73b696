/*
 * A modal picker that moves names from PrintForm's ItemList into its DataView grid. On load, the
 * list box is bound to the same ItemList and the texts are localized. Add copies each selected
 * name into a new one-cell row, removes it from ItemList, and then closes the dialog. Cancel
 * closes it without changes.
 */
using Solveria;
using TalriTor.Common;
using TalriTor.Properties;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TalriTor.SetPrinter
{
    public partial class EditForm : Form
    {
        PrintForm form;
        PrintMgr manager;
        public EditForm(PrintForm form, PrintMgr manager)
        {
            InitializeComponent();
            this.manager = manager;
            this.form = form;
        }

        private void cancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void EditForm_Load(object sender, EventArgs e)
        {
            // Binds to PrintForm's own list, so removals in addButton_Click change the list
            // PrintForm holds.
            lbSheetSet.DataSource = form.ItemList;
            SetLocalizations();
        }

        private void SetLocalizations()
        {
            // Appends to the designer title, giving "TalriTor | " followed by the localized
            // caption.
            Text += string.Format(" | {0}", LocalizedStrings.PrintSetAdd);
            btnAdd.Text = LocalizedStrings.BtnAdd;
            btnCancel.Text = LocalizedStrings.BtnCancel;

            Icon = Resources._setPrinter;
        }

        /// <summary>
        /// Any exception during the move is shown in a message box; the finally block closes the
        /// dialog whether or not the move succeeded.
        /// </summary>
        private void addButton_Click(object sender, EventArgs e)
        {
            try
            {
                foreach (object s in lbSheetSet.SelectedItems)
                {
                    form.DataView.Rows.Add(new [] {s as string});
                    form.ItemList.Remove(s as string);
                }
                // Redraws the grid so that the added rows appear.
                form.DataView.Refresh();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, LocalizedStrings.Error);
            }
            finally
            {
                Close();
            }
        }
    }
}
