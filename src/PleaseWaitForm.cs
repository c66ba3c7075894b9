using System.Drawing;
using System.Windows.Forms;

namespace vericut.csproj
{
    /// <summary>
    /// The small modeless form that the setup dialog shows over itself while the export runs.
    /// </summary>
    public class PleaseWaitForm : Form
    {
        public PleaseWaitForm()
        {
            Label lblWait = new Label();
            lblWait.Dock = DockStyle.Fill;
            lblWait.TextAlign = ContentAlignment.MiddleCenter;
            lblWait.Text = "Generating the Vericut files. Please wait...";
            Controls.Add(lblWait);
            Size = new Size(230, 90);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ControlBox = false;
            ShowInTaskbar = false;
            Text = "Please wait";
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            // The export runs on this thread right after Show, so paint now.
            Refresh();
        }
    }
}
