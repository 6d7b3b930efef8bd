/*
 * Shows a modal login dialog for three name and password pairs tagged MC, QM and BK, optionally
 * prefilled from a saved string, and returns the user's choice as one '|'-separated StringBuilder.
 * Each ShowRegDialog call creates a fresh builder and blocks in ShowDialog. The OK or Cancel
 * handler fills that builder before closing, so the returned text exists only after one of them
 * has run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace Fenvivia
{
    public class MCUserName : Form
    {
        /// <summary>
        /// Shared between ShowRegDialog and the button handlers, and replaced on every call.
        /// </summary>
        private StringBuilder sb;

        public MCUserName()
        {
            InitializeComponent();
        }
         
        public StringBuilder ShowRegDialog()
        {
            sb = new StringBuilder();
            sb.Remove(0, sb.Length);
            ActiveControl = txtMCName;
            this.ShowDialog();
            return sb;
        }

        /// <summary>
        /// Expects a string such as "True@MC,a@QM,b@BK,c", the tail written by btnOK_Click.
        /// bool.TryParse ignores case, so the "True" that bool formatting writes reads back as
        /// checked, and an unparsable flag leaves the box unchecked with nothing prefilled.
        /// </summary>
        public StringBuilder ShowRegDialog(string MCNames)
        {
            sb = new StringBuilder();
            sb.Remove(0, sb.Length);
            string[] sAccounts = MCNames.Split('@');
            bool tmp = false;
            bool.TryParse(sAccounts[0], out tmp);
            chbMCsave.Checked = tmp;
            if (chbMCsave.Checked)
            {
                // Reads parts 1 to 3, so a checked flag needs at least four '@'-separated parts.
                // The tag in each part, not its position, picks the text box, and an empty name
                // leaves its box as it is.
                for (int i = 1; i <= 3; i++)
                {
                    string[] sIDs = sAccounts[i].Split(',');
                    if (sIDs.Length >= 2 && (!string.IsNullOrEmpty(sIDs[1])))
                    {
                        switch (sIDs[0])
                        {
                            case "MC":
                                this.txtMCName.Text = sIDs[1];
                                break;
                            case "QM":
                                this.txtQMName.Text = sIDs[1];
                                break;
                            case "BK":
                                this.txtBrokerName.Text = sIDs[1];
                                break;
                        }
                    }
                }
            }
            // Focus goes to the MC name box if no name was restored, otherwise to its password
            // box.
            if (string.IsNullOrEmpty(this.txtMCName.Text))
                ActiveControl = txtMCName;
            else
                ActiveControl = txtMCPW;
            // Closing the window without either button runs no handler, so the caller gets an
            // empty builder.
            ShowDialog();
            return sb;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // With names a, b, c and saving on, the result is
            // "a|p1|b|p2|c|p3|true|True@MC,a@QM,b@BK,c". Its tail is what ShowRegDialog(string)
            // parses on the next call, and passwords never enter that tail.
            sb.Append(this.txtMCName.Text + "|");
            sb.Append(this.txtMCPW.Text + "|");
            sb.Append(this.txtQMName.Text + "|");
            sb.Append(this.txtQMPW.Text + "|");
            sb.Append(this.txtBrokerName.Text + "|");
            sb.Append(this.txtBrokerPW.Text + "|");
            sb.Append("true|");
            if(this.chbMCsave.Checked)
                sb.Append(string.Format("{0}@MC,{1}@QM,{2}@BK,{3}",
                    this.chbMCsave.Checked, this.txtMCName.Text, this.txtQMName.Text, this.txtBrokerName.Text));
            else
                sb.Append(string.Format("{0}@MC,@QM,@BK,", this.chbMCsave.Checked));

            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Has the same field count as OK, but with blank entries and a false seventh field.
            sb.Append(" | | | | | |false|");
            Close();
        }
        private void MCUserName_Load(object sender, EventArgs e)
        {
            this.TopMost = true;
            this.BringToFront();
        }

        #region Component Designer generated code
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清除任何使用中的資源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器
        /// 修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.labName = new System.Windows.Forms.Label();
            this.labMCPW = new System.Windows.Forms.Label();
            this.txtMCName = new System.Windows.Forms.TextBox();
            this.txtMCPW = new System.Windows.Forms.TextBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.labQMName = new System.Windows.Forms.Label();
            this.txtQMName = new System.Windows.Forms.TextBox();
            this.txtQMPW = new System.Windows.Forms.TextBox();
            this.labBroker = new System.Windows.Forms.Label();
            this.txtBrokerName = new System.Windows.Forms.TextBox();
            this.txtBrokerPW = new System.Windows.Forms.TextBox();
            this.labQMPW = new System.Windows.Forms.Label();
            this.labBrokerPW = new System.Windows.Forms.Label();
            this.chbMCsave = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // labName
            // 
            this.labName.AutoSize = true;
            this.labName.Location = new System.Drawing.Point(8, 35);
            this.labName.Name = "labName";
            this.labName.Size = new System.Drawing.Size(74, 12);
            this.labName.TabIndex = 0;
            this.labName.Text = "MC註冊名稱:";
            // 
            // labMCPW
            // 
            this.labMCPW.AutoSize = true;
            this.labMCPW.Location = new System.Drawing.Point(193, 35);
            this.labMCPW.Name = "labMCPW";
            this.labMCPW.Size = new System.Drawing.Size(32, 12);
            this.labMCPW.TabIndex = 1;
            this.labMCPW.Text = "密碼:";
            // 
            // txtMCName
            // 
            this.txtMCName.Location = new System.Drawing.Point(88, 31);
            this.txtMCName.Name = "txtMCName";
            this.txtMCName.Size = new System.Drawing.Size(99, 22);
            this.txtMCName.TabIndex = 1;
            // 
            // txtMCPW
            // 
            this.txtMCPW.Location = new System.Drawing.Point(231, 32);
            this.txtMCPW.Name = "txtMCPW";
            this.txtMCPW.PasswordChar = '*';
            this.txtMCPW.Size = new System.Drawing.Size(122, 22);
            this.txtMCPW.TabIndex = 2;
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(88, 169);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "確定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(195, 169);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 8;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // labQMName
            // 
            this.labQMName.AutoSize = true;
            this.labQMName.Location = new System.Drawing.Point(7, 78);
            this.labQMName.Name = "labQMName";
            this.labQMName.Size = new System.Drawing.Size(74, 12);
            this.labQMName.TabIndex = 6;
            this.labQMName.Text = "QM登入名稱:";
            // 
            // txtQMName
            // 
            this.txtQMName.Location = new System.Drawing.Point(87, 75);
            this.txtQMName.Name = "txtQMName";
            this.txtQMName.Size = new System.Drawing.Size(99, 22);
            this.txtQMName.TabIndex = 3;
            // 
            // txtQMPW
            // 
            this.txtQMPW.Location = new System.Drawing.Point(231, 75);
            this.txtQMPW.Name = "txtQMPW";
            this.txtQMPW.PasswordChar = '*';
            this.txtQMPW.Size = new System.Drawing.Size(122, 22);
            this.txtQMPW.TabIndex = 4;
            // 
            // labBroker
            // 
            this.labBroker.AutoSize = true;
            this.labBroker.Location = new System.Drawing.Point(4, 121);
            this.labBroker.Name = "labBroker";
            this.labBroker.Size = new System.Drawing.Size(77, 12);
            this.labBroker.TabIndex = 9;
            this.labBroker.Text = "Broker下單ID:";
            // 
            // txtBrokerName
            // 
            this.txtBrokerName.Location = new System.Drawing.Point(87, 118);
            this.txtBrokerName.Name = "txtBrokerName";
            this.txtBrokerName.Size = new System.Drawing.Size(99, 22);
            this.txtBrokerName.TabIndex = 5;
            // 
            // txtBrokerPW
            // 
            this.txtBrokerPW.Location = new System.Drawing.Point(231, 118);
            this.txtBrokerPW.Name = "txtBrokerPW";
            this.txtBrokerPW.PasswordChar = '*';
            this.txtBrokerPW.Size = new System.Drawing.Size(122, 22);
            this.txtBrokerPW.TabIndex = 6;
            // 
            // labQMPW
            // 
            this.labQMPW.AutoSize = true;
            this.labQMPW.Location = new System.Drawing.Point(193, 78);
            this.labQMPW.Name = "labQMPW";
            this.labQMPW.Size = new System.Drawing.Size(32, 12);
            this.labQMPW.TabIndex = 12;
            this.labQMPW.Text = "密碼:";
            // 
            // labBrokerPW
            // 
            this.labBrokerPW.AutoSize = true;
            this.labBrokerPW.Location = new System.Drawing.Point(193, 121);
            this.labBrokerPW.Name = "labBrokerPW";
            this.labBrokerPW.Size = new System.Drawing.Size(32, 12);
            this.labBrokerPW.TabIndex = 13;
            this.labBrokerPW.Text = "密碼:";
            // 
            // chbMCsave
            // 
            this.chbMCsave.AutoSize = true;
            this.chbMCsave.Location = new System.Drawing.Point(87, 147);
            this.chbMCsave.Name = "chbMCsave";
            this.chbMCsave.Size = new System.Drawing.Size(72, 16);
            this.chbMCsave.TabIndex = 14;
            this.chbMCsave.Text = "儲存帳號";
            this.chbMCsave.UseVisualStyleBackColor = true;
            // 
            // MCUserName
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(374, 198);
            this.Controls.Add(this.chbMCsave);
            this.Controls.Add(this.labBrokerPW);
            this.Controls.Add(this.labQMPW);
            this.Controls.Add(this.txtBrokerPW);
            this.Controls.Add(this.txtBrokerName);
            this.Controls.Add(this.labBroker);
            this.Controls.Add(this.txtQMPW);
            this.Controls.Add(this.txtQMName);
            this.Controls.Add(this.labQMName);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.txtMCPW);
            this.Controls.Add(this.txtMCName);
            this.Controls.Add(this.labMCPW);
            this.Controls.Add(this.labName);
            this.Name = "MCUserName";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "MultiCharts";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.MCUserName_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private Label labName;
        private Label labMCPW;
        private TextBox txtMCName;
        private TextBox txtMCPW;
        private Button btnOK;
        private Button btnCancel;
        private Label labQMName;
        private TextBox txtQMName;
        private TextBox txtQMPW;
        private Label labBroker;
        private TextBox txtBrokerName;
        private TextBox txtBrokerPW;
        private Label labQMPW;
        private Label labBrokerPW;
        private CheckBox chbMCsave;
    }
}
