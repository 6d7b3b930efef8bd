using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fenvivia
{
    /// <summary>
    /// A message with an OK button. One instance is kept and shown again for each message, so closing only
    /// hides it.
    /// </summary>
    public class APMessageForm : Form
    {
        private Label labelMessage;
        private Button btnOK;

        public APMessageForm()
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ClientSize = new Size(360, 150);

            this.labelMessage = new Label();
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Location = new Point(12, 12);
            this.labelMessage.Size = new Size(336, 90);

            this.btnOK = new Button();
            this.btnOK.Name = "btnOK";
            this.btnOK.Text = "確定";
            this.btnOK.Location = new Point(142, 112);
            this.btnOK.Size = new Size(75, 25);
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Click += delegate { this.Hide(); };

            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.btnOK);
            this.AcceptButton = this.btnOK;
        }

        /// <summary>
        /// Shows message under caption: modal when modal is true, otherwise left open while the caller goes on.
        /// </summary>
        public void Execute(string message, string caption, bool modal)
        {
            this.labelMessage.Text = message;
            this.Text = caption;
            if (modal)
            {
                this.Hide();
                this.ShowDialog();
            }
            else
            {
                this.Show();
                this.BringToFront();
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (!this.Modal && e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                this.Hide();
            }
            base.OnFormClosing(e);
        }
    }
}
