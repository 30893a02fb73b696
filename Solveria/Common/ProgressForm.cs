/*
 * Shows a fixed-size window with a label above a progress bar. The label is the Format string with
 * the bar's value and maximum filled in. Setting Format, SetValue and Increment all rewrite the
 * label, and the window repaints only while it is visible.
 */
using System.Windows.Forms;

namespace Solveria.Common
{
    /// <summary>
    /// A small non-modal window with a text and a progress bar. Format is the text, a format string that may show
    /// the value ({0}) and the maximum ({1}).
    /// </summary>
    public class ProgressForm : Form
    {
        private readonly Label label = new Label { Dock = DockStyle.Top, Height = 30 };
        private readonly ProgressBar bar = new ProgressBar { Dock = DockStyle.Bottom, Height = 24 };
        private string format;

        public ProgressForm(string text, int max, string title, bool show)
        {
            Text = title;
            ClientSize = new System.Drawing.Size(360, 64);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(label);
            Controls.Add(bar);
            // Format is set before SetValue, so the label is first drawn with the bar's defaults
            // and then redrawn with the real maximum.
            Format = text;
            SetValue(0, max);
            if (show) Show();
        }

        public string Format
        {
            get => format;
            set { format = value; ShowProgress(); }
        }

        public void SetValue(int value, int max)
        {
            bar.Maximum = max;
            // Clamps the value to 0..max: SetValue(150, 100) shows 100 and SetValue(-5, 100) shows
            // 0.
            bar.Value = System.Math.Min(System.Math.Max(value, 0), max);
            ShowProgress();
        }

        /// <summary>
        /// Keeps the current maximum and clamps the same way.
        /// </summary>
        public void Increment(int step) => SetValue(bar.Value + step, bar.Maximum);

        public void CloseForm() => Close();

        private void ShowProgress()
        {
            // A null format leaves the label empty.
            label.Text = string.Format(format ?? "", bar.Value, bar.Maximum);
            if (Visible) Refresh();
        }
    }
}
