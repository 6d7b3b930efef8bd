using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fenvivia
{
    /// <summary>
    /// Order checks shown to the user: a refused order's message (left open), and the yes/no question asked
    /// before a close or reverse order is sent.
    /// </summary>
    public class CheckOrdersDlg : Form
    {
        private Label labelMessage;
        private Button btnYes;
        private Button btnNo;
        private APMessageForm messageForm_ = new APMessageForm();

        public CheckOrdersDlg()
        {
            this.Text = "委託確認";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ClientSize = new Size(320, 140);

            this.labelMessage = new Label();
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Location = new Point(12, 12);
            this.labelMessage.Size = new Size(296, 80);

            this.btnYes = new Button();
            this.btnYes.Name = "btnYes";
            this.btnYes.Text = "是";
            this.btnYes.Location = new Point(75, 102);
            this.btnYes.Size = new Size(75, 25);
            this.btnYes.DialogResult = DialogResult.Yes;

            this.btnNo = new Button();
            this.btnNo.Name = "btnNo";
            this.btnNo.Text = "否";
            this.btnNo.Location = new Point(170, 102);
            this.btnNo.Size = new Size(75, 25);
            this.btnNo.DialogResult = DialogResult.No;

            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.btnYes);
            this.Controls.Add(this.btnNo);
            this.CancelButton = this.btnNo;
        }

        public void ExcuteShowMessage(string msg)
        {
            messageForm_.Execute(msg, this.Text, false);
        }

        /// <summary>
        /// Asks whether the order (action 買進/賣出, kind 平倉單/反轉單) is to be sent; true only on Yes.
        /// </summary>
        public bool ExcuteCloseOrder(string account, string action, string kind, int qty)
        {
            this.labelMessage.Text = string.Format("帳號: {0}\n{1} {2} {3} 口\n\n確定要送出委託嗎?", account, action, kind, qty);
            return this.ShowDialog() == DialogResult.Yes;
        }
    }
}
