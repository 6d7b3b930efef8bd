/*
 * Builds a fixed dialog in code, shows it modally from Execute and, on OK, turns the text boxes
 * into a new TraderAdditionalParams. Picking an account only fills the three text boxes, and OK
 * reads those boxes, so the user may also type an account that is not in the list. The account
 * list is reloaded on each opening of the drop-down and after Connect, keeping the chosen key if
 * it is still listed. Strategies are read once per Execute.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Fenvivia
{
    /// <summary>
    /// The host's property window for one trader: account (branch, account, sub-account) and strategy name.
    /// Accounts are those of this process's logon (AccRec.AccKeys); when the plug-in is not connected the
    /// Connect button connects it through IConnectForAccs, and the list fills when the accounts arrive.
    /// Strategies are the names under HKCU\{commonRegKey}\Strategies.
    /// </summary>
    public class TraderAdditionalParamsForm : Form
    {
        private ComboBox cboAccount;
        private TextBox txtBranchID;
        private TextBox txtAcNo;
        private TextBox txtSubAcNo;
        private ComboBox cboStrategy;
        private Button btnConnect;
        private Button btnOK;
        private Button btnCancel;
        private IConnectForAccs plugin_;

        public TraderAdditionalParamsForm()
        {
            this.Text = "交易參數";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            // The buttons sit at y 175, below the last row's box (y 130, 20 high), inside this
            // 215-pixel-high client area.
            this.ClientSize = new Size(300, 215);

            this.cboAccount = AddRow<ComboBox>("cboAccount", "帳號", 0);
            this.txtBranchID = AddRow<TextBox>("txtBranchID", "分公司", 1);
            this.txtAcNo = AddRow<TextBox>("txtAcNo", "帳號", 2);
            this.txtSubAcNo = AddRow<TextBox>("txtSubAcNo", "子帳號", 3);
            this.cboStrategy = AddRow<ComboBox>("cboStrategy", "策略", 4);
            // DropDownList lets only listed keys be picked. The strategy box keeps the default
            // style, so a name that is not in the registry can be typed, and par.StrategyName can
            // be shown as text.
            this.cboAccount.DropDownStyle = ComboBoxStyle.DropDownList;
            // Reloading on every opening shows accounts that arrived while the window was open.
            this.cboAccount.DropDown += delegate { LoadAccounts(); };
            this.cboAccount.SelectedIndexChanged += new EventHandler(this.cboAccount_SelectedIndexChanged);

            // DialogResult.None makes a click run btnConnect_Click and leave the dialog open.
            this.btnConnect = AddButton("btnConnect", "連線", 10, DialogResult.None);
            this.btnConnect.Click += new EventHandler(this.btnConnect_Click);
            this.btnOK = AddButton("btnOK", "確定", 130, DialogResult.OK);
            this.btnCancel = AddButton("btnCancel", "取消", 215, DialogResult.Cancel);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
        }

        /// <summary>
        /// Lays out row n with its label at x 10 and the control at x 90, 30 pixels per row. The
        /// label sits 4 pixels lower than the box: row 2 gives label y 74 and box y 70.
        /// </summary>
        private T AddRow<T>(string name, string caption, int row) where T : Control, new()
        {
            Label label = new Label();
            label.Text = caption;
            label.Location = new Point(10, 14 + row * 30);
            label.Size = new Size(70, 20);
            T box = new T();
            box.Name = name;
            box.Location = new Point(90, 10 + row * 30);
            box.Size = new Size(195, 20);
            this.Controls.Add(label);
            this.Controls.Add(box);
            return box;
        }

        private Button AddButton(string name, string caption, int left, DialogResult result)
        {
            Button button = new Button();
            button.Name = name;
            button.Text = caption;
            button.Location = new Point(left, 175);
            button.Size = new Size(75, 25);
            button.DialogResult = result;
            this.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// What the last OK returned; Cancel leaves it as it was.
        /// </summary>
        public TraderAdditionalParams TraderAdditionalParams { get; private set; }

        /// <summary>
        /// The form looks the same in every layout.
        /// </summary>
        public void SetLayout(LayoutType layout, bool isOEM)
        {
        }

        /// <summary>
        /// Shows par (null: empty fields) modally; true with TraderAdditionalParams set to what was entered on
        /// OK, false on Cancel.
        /// </summary>
        public bool Execute(ulong parentHWND, IConnectForAccs plugin, TraderAdditionalParams par, string commonRegKey, bool flag)
        {
            plugin_ = plugin;
            // Only the text boxes and the strategy text are filled from par; cboAccount is left
            // unselected even when par names a listed account.
            if (par != null)
            {
                txtBranchID.Text = par.BranchID;
                txtAcNo.Text = par.AcNo;
                txtSubAcNo.Text = par.SubAcNo;
                cboStrategy.Text = par.StrategyName;
            }
            LoadAccounts();
            LoadStrategies(commonRegKey);
            // The button is enabled only when a plug-in was given and it is not connected. With a
            // null plugin the button stays disabled and the list shows whatever AccRec.AccKeys
            // already holds.
            btnConnect.Enabled = plugin_ != null && !plugin_.IsConnected;

            // FromHandle gives null when the handle is not a Windows Forms control of this process
            // (a native window, or 0), and the dialog is then shown without an owner.
            Control owner = Control.FromHandle(new IntPtr((long)parentHWND));
            DialogResult result = (owner == null) ? ShowDialog() : ShowDialog(owner);
            if (result != DialogResult.OK)
            {
                return false;
            }
            TraderAdditionalParams newPar = new TraderAdditionalParams();
            // Every field is trimmed; an empty box gives an empty string, not null.
            newPar.BranchID = txtBranchID.Text.Trim();
            newPar.AcNo = txtAcNo.Text.Trim();
            newPar.SubAcNo = txtSubAcNo.Text.Trim();
            newPar.StrategyName = cboStrategy.Text.Trim();
            TraderAdditionalParams = newPar;
            return true;
        }

        private void LoadAccounts()
        {
            // The selection is kept by key, so after a reload the same account stays chosen if it
            // is still listed; otherwise nothing is selected.
            string selected = cboAccount.SelectedItem as string;
            cboAccount.Items.Clear();
            cboAccount.Items.AddRange(AccRec.AccKeys);
            if (selected != null && cboAccount.Items.Contains(selected))
            {
                cboAccount.SelectedItem = selected;
            }
        }

        private void LoadStrategies(string commonRegKey)
        {
            cboStrategy.Items.Clear();
            // commonRegKey is a path under HKEY_CURRENT_USER. When the Strategies key is missing,
            // OpenSubKey gives null and the list stays empty.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(commonRegKey + "\\" + TraderStrategy.SubKey))
            {
                if (key != null)
                {
                    // Only subkey names are listed; the values that TraderStrategy.Load reads
                    // under each one are not looked at here.
                    cboStrategy.Items.AddRange(key.GetSubKeyNames());
                }
            }
        }

        /// <summary>
        /// An account key is branch-account[-subaccount].
        /// </summary>
        private void cboAccount_SelectedIndexChanged(object sender, EventArgs e)
        {
            string key = cboAccount.SelectedItem as string;
            if (key == null)
            {
                return;
            }
            // Example: "A-B-C" fills A, B and C, while "A" fills the branch and clears the other
            // two. Parts past the third are ignored.
            string[] parts = key.Split('-');
            txtBranchID.Text = parts[0];
            txtAcNo.Text = (parts.Length > 1) ? parts[1] : string.Empty;
            txtSubAcNo.Text = (parts.Length > 2) ? parts[2] : string.Empty;
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            if (plugin_ != null && !plugin_.IsConnected)
            {
                plugin_.Connect();
            }
            // The state is checked again after Connect, so the button stays enabled if the plug-in
            // still reports that it is not connected.
            btnConnect.Enabled = plugin_ != null && !plugin_.IsConnected;
            LoadAccounts();
        }
    }
}
