/*
 * Shows a borderless, topmost login form that collects an account and password and passes them,
 * with the selected server index, to the broker login object. ShowLoginDialog hands back the names
 * that object returns. The constructor loads connection parameters from the common registry key
 * and adds a default entry when there are none, which also sets the server radio buttons. On load
 * the form reads the component versions into labels, writes them to the log and zips the user's
 * Logs folder. A login can start from Enter in either text box, Enter on the form or the login
 * label. The Result, Username and Password fields carry the outcome back after ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using Microsoft.Win32;
using System.IO;
using FENBEREL.YF;
using FENBEREL.YF.Properties;
using Ionic.Zip;
using System.Reflection;
using System.Text;

namespace Fenvivia
{
    public class BrokerLoginDlg : Form
    {
        private System.ComponentModel.IContainer components;
        private Panel pnlTest;
        private TextBox txtUsername;
        private Panel pnlContainer;
        private Label label3;
        private MaskedTextBox txtPassword;
        private Label labelExit;
        private Label labelLogin;
        private Label labelSetup;
        private Label labelSetup2;
        private Label labelExit2;
        private Label labelForget2;
        private Label labelLogin2;
        private Label labelBackground2;
        private CheckBox chkSaveName;
        private Label labOrderVer;
        private Label labMainVer;
        private RadioButton rbtnSim;
        private RadioButton rbtnMain;
        private Label labDatafeedVer;
        /// <summary>
        /// Loaded from the common registry key in the constructor. Only its first entry is read,
        /// and a default entry is saved back when it is empty.
        /// </summary>
        private BrokerConnectionParams connParams;
        /// <summary>
        /// Created in the constructor. It runs the credential check, the settings window and the
        /// log writes, and its checkUpdata flag steers what CheckLogin and the login label do after
        /// a check.
        /// </summary>
        private BrokerLogin bl;
        /// <summary>
        /// Set by CheckLogin and cleared by the exit label, the setup label and ShowLoginDialog,
        /// which returns it once the modal loop ends.
        /// </summary>
        private bool Result;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only the name and password boxes, the login and exit labels, the checkbox and the
        /// version labels start visible. The server radio buttons, the setup label and the second
        /// image labels start hidden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrokerLoginDlg));
            this.pnlContainer = new Panel();//layout.
            this.pnlTest = new Panel();//layout.
            this.label3 = new Label();
            this.txtPassword = new MaskedTextBox();//Editlayout.
            this.labelExit = new Label();//image;
            this.labelLogin = new Label();//image;
            this.labelSetup = new Label(); //image;
            this.txtUsername = new TextBox();//edit.
            this.labelSetup2 = new Label();
            this.labelExit2 = new Label();
            this.labelForget2 = new Label();
            this.labelLogin2 = new Label();
            this.labelBackground2 = new Label();

            this.chkSaveName = new CheckBox();
            this.labDatafeedVer = new Label();
            this.labOrderVer = new Label();
            this.labMainVer = new Label();
            this.rbtnMain = new RadioButton();
            this.rbtnSim = new RadioButton();

            this.pnlContainer.SuspendLayout();
            this.pnlTest.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlContainer
            // 
            this.pnlContainer.Controls.Add(this.pnlTest);
            this.pnlContainer.Dock = DockStyle.Fill;
            this.pnlContainer.Location = new Point(0, 0);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new Size(459, 309);
            this.pnlContainer.TabIndex = 1;
            // 
            // pnlTest
            // 
            this.pnlTest.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.pnlTest.BackgroundImage = global::FENBEREL.YF.Resource.pnlTest_BackgroundImag;
            this.pnlTest.BackgroundImageLayout = ImageLayout.Stretch;
            this.pnlTest.Controls.Add(this.labDatafeedVer);
            this.pnlTest.Controls.Add(this.rbtnSim);
            this.pnlTest.Controls.Add(this.rbtnMain);
            this.pnlTest.Controls.Add(this.labMainVer);
            this.pnlTest.Controls.Add(this.labOrderVer);
            this.pnlTest.Controls.Add(this.chkSaveName);
            this.pnlTest.Controls.Add(this.labelBackground2);
            this.pnlTest.Controls.Add(this.labelSetup2);
            this.pnlTest.Controls.Add(this.labelExit2);
            this.pnlTest.Controls.Add(this.labelForget2);
            this.pnlTest.Controls.Add(this.labelLogin2);
            this.pnlTest.Controls.Add(this.labelSetup);
            this.pnlTest.Controls.Add(this.labelExit);
            this.pnlTest.Controls.Add(this.labelLogin);
            this.pnlTest.Controls.Add(this.txtPassword);
            this.pnlTest.Controls.Add(this.label3);
            this.pnlTest.Controls.Add(this.txtUsername);
            this.pnlTest.Dock = DockStyle.Fill;
            this.pnlTest.Location = new Point(0, 0);
            this.pnlTest.Name = "pnlTest";
            this.pnlTest.Size = new Size(459, 309);
            this.pnlTest.TabIndex = 0;
            // 
            // labDatafeedVer
            // 
            this.labDatafeedVer.AutoSize = true;
            this.labDatafeedVer.BackColor = Color.Transparent;
            this.labDatafeedVer.Font = new Font("新細明體", 8F);
            this.labDatafeedVer.ForeColor = SystemColors.WindowFrame;
            this.labDatafeedVer.Location = new Point(400, 243);
            this.labDatafeedVer.Name = "labDatafeedVer";
            this.labDatafeedVer.Size = new Size(44, 11);
            this.labDatafeedVer.TabIndex = 21;
            this.labDatafeedVer.Text = "1.0.3.680";

            // 
            // rbtnSim
            // 
            this.rbtnSim.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rbtnSim.AutoSize = true;
            this.rbtnSim.BackColor = Color.Transparent;
            this.rbtnSim.ForeColor = Color.FromArgb(0, 102, 151);
            this.rbtnSim.Location = new Point(339, 72);
            this.rbtnSim.Name = "rbtnSim";
            this.rbtnSim.Size = new Size(14, 13);
            this.rbtnSim.TabIndex = 20;
            this.rbtnSim.TabStop = true;
            this.rbtnSim.UseVisualStyleBackColor = false;
            this.rbtnSim.Visible = false;
            // 
            // rbtnMain
            // 
            this.rbtnMain.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.rbtnMain.AutoSize = true;
            this.rbtnMain.BackColor = Color.Transparent;
            this.rbtnMain.ForeColor =Color.FromArgb(0, 102, 151);
            this.rbtnMain.Location = new Point(228, 72);
            this.rbtnMain.Name = "rbtnMain";
            this.rbtnMain.Size = new Size(14, 13);
            this.rbtnMain.TabIndex = 19;
            this.rbtnMain.TabStop = true;
            this.rbtnMain.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.rbtnMain.UseVisualStyleBackColor = false;
            this.rbtnMain.Visible = false;
            // 
            // labMainVer
            // 
            this.labMainVer.AutoSize = true;
            this.labMainVer.BackColor = Color.Transparent;
            this.labMainVer.Font = new Font("新細明體", 8F);
            this.labMainVer.ForeColor = SystemColors.WindowFrame;
            this.labMainVer.Location = new Point(140, 243);
            this.labMainVer.Name = "labMainVer";
            this.labMainVer.Size = new Size(34, 11);
            this.labMainVer.TabIndex = 18;
            this.labMainVer.Text = "6.0.3.0";
            // 
            // labOrderVer
            // 
            this.labOrderVer.AutoSize = true;
            this.labOrderVer.BackColor = Color.Transparent;
            this.labOrderVer.Font = new Font("新細明體", 8F);
            this.labOrderVer.ForeColor = SystemColors.WindowFrame;
            this.labOrderVer.Location = new Point(258, 243);
            this.labOrderVer.Name = "labOrderVer";
            this.labOrderVer.Size = new Size(69, 11);
            this.labOrderVer.TabIndex = 17;
            this.labOrderVer.Text = "1.0.4151.35000";

            // 
            // chkSaveName
            // 
            this.chkSaveName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.chkSaveName.AutoSize = true;
            this.chkSaveName.BackColor = System.Drawing.Color.Transparent;
            this.chkSaveName.CheckAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.chkSaveName.Font = new System.Drawing.Font("Times New Roman", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.chkSaveName.ForeColor = System.Drawing.SystemColors.Desktop;
            this.chkSaveName.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.chkSaveName.Location = new System.Drawing.Point(360, 161);
            this.chkSaveName.Name = "chkSaveName";
            this.chkSaveName.Size = new System.Drawing.Size(15, 14);
            this.chkSaveName.TabIndex = 3;
            this.chkSaveName.UseVisualStyleBackColor = false;
            // 
            // labelBackground2
            // 
            this.labelBackground2.AutoSize = true;
            this.labelBackground2.Location = new System.Drawing.Point(562, 213);
            this.labelBackground2.Name = "labelBackground2";
            this.labelBackground2.Size = new System.Drawing.Size(33, 12);
            this.labelBackground2.TabIndex = 16;
            this.labelBackground2.Text = "label1";
            this.labelBackground2.Visible = false;
            // 
            // labelSetup2
            // 
            this.labelSetup2.BackColor = System.Drawing.Color.Transparent;
            this.labelSetup2.Image = ((System.Drawing.Image)(resources.GetObject("labelSetup2.Image")));
            this.labelSetup2.Location = new System.Drawing.Point(549, 156);
            this.labelSetup2.Name = "labelSetup2";
            this.labelSetup2.Size = new System.Drawing.Size(72, 23);
            this.labelSetup2.TabIndex = 14;
            this.labelSetup2.Visible = false;
            //
            // labelExit2
            // 
            this.labelExit2.BackColor = System.Drawing.Color.Transparent;
            this.labelExit2.Image = ((System.Drawing.Image)(resources.GetObject("labelExit2.Image")));
            this.labelExit2.Location = new System.Drawing.Point(549, 119);
            this.labelExit2.Name = "labelExit2";
            this.labelExit2.Size = new System.Drawing.Size(72, 23);
            this.labelExit2.TabIndex = 13;
            this.labelExit2.Visible = false;
            //
            // labelForget2
            // 
            this.labelForget2.BackColor = System.Drawing.Color.Transparent;
            this.labelForget2.Image = ((System.Drawing.Image)(resources.GetObject("labelForget2.Image")));
            this.labelForget2.Location = new System.Drawing.Point(549, 82);
            this.labelForget2.Name = "labelForget2";
            this.labelForget2.Size = new System.Drawing.Size(72, 23);
            this.labelForget2.TabIndex = 12;
            this.labelForget2.Visible = false;
            // 
            // labelLogin2
            // 
            this.labelLogin2.BackColor = System.Drawing.Color.Transparent;
            this.labelLogin2.Image = ((System.Drawing.Image)(resources.GetObject("labelLogin2.Image")));
            this.labelLogin2.Location = new System.Drawing.Point(549, 45);
            this.labelLogin2.Name = "labelLogin2";
            this.labelLogin2.Size = new System.Drawing.Size(72, 23);
            this.labelLogin2.TabIndex = 11;
            this.labelLogin2.Visible = false;
            // 
            // labelSetup
            // 
            this.labelSetup.BackColor = System.Drawing.Color.Transparent;
            this.labelSetup.Image = global::FENBEREL.YF.Resource.labelSetup_Image;
            this.labelSetup.Location = new System.Drawing.Point(3, 231);
            this.labelSetup.Name = "labelSetup";
            this.labelSetup.Size = new System.Drawing.Size(72, 23);
            this.labelSetup.TabIndex = 7;
            this.labelSetup.Text = "c";
            this.labelSetup.Visible = false;
            this.labelSetup.MouseLeave += new EventHandler(this.labelSetup_MouseLeave);
            this.labelSetup.Click += new EventHandler(this.labelSetup_Click);
            this.labelSetup.MouseEnter += new EventHandler(this.labelSetup_MouseEnter);
            // 
            // labelExit
            // 
            this.labelExit.BackColor = System.Drawing.Color.Transparent;
            this.labelExit.Image = global::FENBEREL.YF.Resource.labelExit_Image;
            this.labelExit.Location = new System.Drawing.Point(272, 187);
            this.labelExit.Name = "labelExit";
            this.labelExit.Size = new System.Drawing.Size(72, 23);
            this.labelExit.TabIndex = 6;
            this.labelExit.MouseLeave += new EventHandler(this.labelExit_MouseLeave);
            this.labelExit.MouseMove += new MouseEventHandler(this.labelExit_MouseMove);
            this.labelExit.Click += new EventHandler(this.labelExit_Click);
            // 
            // labelLogin
            // 
            this.labelLogin.BackColor = System.Drawing.Color.Transparent;
            this.labelLogin.Image = global::FENBEREL.YF.Resource.labelLogin_Image;
            this.labelLogin.Location = new System.Drawing.Point(188, 187);
            this.labelLogin.Name = "labelLogin";
            this.labelLogin.Size = new System.Drawing.Size(72, 23);
            this.labelLogin.TabIndex = 4;
            this.labelLogin.MouseLeave += new EventHandler(this.labelLogin_MouseLeave);
            this.labelLogin.Click += new EventHandler(this.labelLogin_Click);
            this.labelLogin.MouseEnter += new EventHandler(this.labelLogin_MouseEnter);
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Right))));
            this.txtPassword.Font = new Font("Times New Roman", 7.5F);
            this.txtPassword.Location = new Point(272, 129);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.PasswordChar = '*';
            this.txtPassword.Size = new Size(158, 19);
            this.txtPassword.TabIndex = 2;
            this.txtPassword.KeyDown += new KeyEventHandler(this.txtPassword_KeyDown);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(166, 22);
            this.label3.Name = "label3";
            this.label3.Size = new Size(0, 12);
            this.label3.TabIndex = 6;
            // 
            // txtUsername
            // 
            this.txtUsername.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Right))));
            this.txtUsername.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            this.txtUsername.Cursor = Cursors.IBeam;
            this.txtUsername.Font = new Font("Times New Roman", 10F);
            this.txtUsername.Location = new Point(272, 99);
            this.txtUsername.MaxLength = 20;
            this.txtUsername.Multiline = true;
            this.txtUsername.Name = "txtUsername";
            this.txtUsername.Size = new Size(158, 19);
            this.txtUsername.TabIndex = 1;
            this.txtUsername.KeyDown += new KeyEventHandler(this.txtUsername_KeyDown);
            // 
            // BrokerLoginDlg
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImageLayout = ImageLayout.None;
            this.ClientSize = new Size(459, 309);
            this.Controls.Add(this.pnlContainer);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "BrokerLoginDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Obbera MultiCharts";
            this.TopMost = true;
            this.Load += new EventHandler(this.BrokerLogin_Load);
            this.KeyPress += new KeyPressEventHandler(this.BrokerLogin_KeyPress);
            this.pnlContainer.ResumeLayout(false);
            this.pnlTest.ResumeLayout(false);
            this.pnlTest.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BrokerLoginDlg));

        //Define Server Login Information
        private string CommonRegKey = Resource.CommonRegKey;
        /// <summary>
        /// Filled only through the out parameters of the login call, so both stay empty unless a
        /// check succeeds in setting them. ShowLoginDialog copies them to its caller.
        /// </summary>
        private string Username = "";
        private string Password = "";
        /// <summary>
        /// Compared with the first connection's host to decide which server radio button is
        /// checked.
        /// </summary>
        private string MainServerAddress = Resource.MainServerAddress;

        public BrokerLoginDlg()
        {
            this.InitializeComponent();
            bl = new YFBrokerLogin();
            connParams = BrokerConnectionParams.Load(CommonRegKey);   //基本URL
            // Must follow InitializeComponent and the load of connParams, because it reads the
            // first entry and writes the radio buttons through ServerSelect.
            RestoreServerSetting();
            this.BringToFront();
        }
        #region ----Private Methods----
        /// <summary>
        /// 儲存帳號
        /// </summary>
        /// <param name="result"></param>
        private void SaveUserName(Boolean result) 
        {
            // Only a checked box together with a true argument keeps the upper-cased name, the box
            // state and the server index. Every other case falls through and wipes all three, so a
            // name saved earlier is lost.
            if (chkSaveName.Checked) 
            {
                if (result)
                {
                    // Saved upper-cased, so a name typed as "ab12" comes back as "AB12" next time.
                    Settings.Default.LoginUserName = txtUsername.Text.ToUpper();
                    Settings.Default.CheckSaveState = chkSaveName.Checked;
                    Settings.Default.SeverSelect = ServerSelect;
                    Settings.Default.Save();
                    return;
                }
            }
            Settings.Default.LoginUserName = "";
            Settings.Default.CheckSaveState = false;
            Settings.Default.SeverSelect = 0;
            Settings.Default.Save();
        }
        /// <summary>
        ///如果index(Setting)檔案為空或不存著。
        ///則預設listBox的vaue為0
        ///表示伺服器選為"元大金控"
        /// </summary>
        private void RestoreServerSetting()
        {
            try
            {
                // Only the first entry decides: a host equal to the main address selects index 0,
                // and any other host selects 1.
                if (connParams.Count > 0)
                {
                    BrokerConnectionParam oParam = connParams[0];

                    if (oParam.HostParam.CompareTo(MainServerAddress) == 0)
                    {
                        ServerSelect = 0;
                    }
                    else
                    {
                        ServerSelect = 1;
                    }
                }
                else
                {
                    // With no stored entries, one that points at the main address is built, added
                    // and saved to the registry key, so later runs take the branch above.
                    ServerSelect = 0;
                    BrokerConnectionParam oParam = new BrokerConnectionParam(Tools.Object2<bool>(true), Tools.Object2String(Resource.MainServerAddress), Tools.Object2String(""), Tools.Object2String(""), Tools.Object2String(MainServerAddress), Tools.Object2String(""), Tools.Object2String(""), Tools.Object2String(""));
                    connParams.Add(oParam);
                    connParams.Save(CommonRegKey);
                }
            }
            catch (System.Exception ex)
            {
                // Any exception only shows its message. If neither button was checked yet, the
                // ServerSelect getter still yields 0.
                MessageBox.Show(this, ex.Message);
            }
        }

        private void CheckLogin()
        {
            // The login object fills Username and Password through out parameters. These, not the
            // text box contents, are what ShowLoginDialog returns.
            Result = bl.CheckLogin(ServerSelect, txtUsername.Text, txtPassword.Text,out Username,out Password);
            if (Result)
            {
                this.Close();
                this.DialogResult = DialogResult.OK;
            }
            else
            {
                // With checkUpdata set, the boxes are cleared and refocused and the form stays
                // open for another try. Otherwise the form is closed directly. In both cases
                // Result stays false.
                if (bl.checkUpdata)
                {
                    txtUsername.Text = string.Empty;
                    txtPassword.Text = string.Empty;
                    txtUsername.Focus();
                    txtUsername.BringToFront();
                    this.DialogResult = DialogResult.None;
                }
                else
                {
                    this.Close();
                }
            }
        }
        
        #endregion

        /// <summary>
        /// Maps the two hidden radio buttons to an index: 1 only when the sim button is checked,
        /// and 0 for the main button or when neither is. The setter treats every value but 1 as 0,
        /// so 2 checks the main button.
        /// </summary>
        private int ServerSelect
        {
            get
            {
                int i = 0;
                if (rbtnMain.Checked)
                {
                    i = 0;
                }
                else if (rbtnSim.Checked)
                {
                    i = 1;
                }                
                return i;
            }
            set
            {
                if (value == 1)
                {
                    rbtnSim.Checked = true;
                }
                else 
                {
                    rbtnMain.Checked = true;
                }
            }
        }

        public bool ShowLoginDialog(out String rtnUsername, out String rtnPassword)
        {
            // Clears the previous outcome so that closing without a successful check returns false
            // with empty names.
            Result = false;
            Username = "";
            Password = "";

            txtUsername.Text = Settings.Default.LoginUserName;
            txtUsername.Select(txtUsername.Text.Length, 0);
            txtPassword.Text = "";
            chkSaveName.Checked = Settings.Default.CheckSaveState;
            if (Settings.Default.SeverSelect != 0)
            {
                Settings.Default.SeverSelect = 0;
            }

            // Server 0 is forced here no matter what RestoreServerSetting chose in the
            // constructor.
            ServerSelect = 0;
            // Focus starts on the password only when a saved name exists and saving was on.
            // Otherwise it starts on the name box.
            if (txtUsername.Text.Length > 0 && chkSaveName.Checked)
            {
                this.ActiveControl = txtPassword;
            }
            else
            {
                this.ActiveControl = txtUsername;
            }
            ShowDialog();

            // Read only after ShowDialog returns, once one of the handlers has set the fields.
            rtnUsername = Username;
            rtnPassword = Password;

            return Result;
        }

        
        /// <summary>
        /// Shared by both text boxes' KeyDown handlers. Only Return starts a check, and unlike the
        /// login label it skips the empty-field test.
        /// </summary>
        private void EnterCheckLogin(Keys keyCode)
        {
            if (keyCode == Keys.Return)
            {
                CheckLogin();
                SaveUserName(Result || (!bl.checkUpdata && chkSaveName.Checked));
            }
        }

        #region ------ Control Event_非桌機版登入畫面------
        /// <summary>
        /// 帳號press
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtUsername_KeyDown(object sender, KeyEventArgs e)
        {
            EnterCheckLogin(e.KeyCode);
        }

        /// <summary>
        /// 密碼press
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            EnterCheckLogin(e.KeyCode);
        }
        /// <summary>
        /// 登入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void labelLogin_Click(object sender, EventArgs e)
        {
            // An empty name or password stops here with a prompt, before the login object is
            // called or any setting changes.
            if (string.IsNullOrEmpty(txtUsername.Text) || string.IsNullOrEmpty(txtPassword.Text))
            {
                MessageBox.Show("請輸入帳號密碼");
                return;
            }
            CheckLogin();
            // When the box is checked and checkUpdata is clear, SaveUserName gets true and keeps
            // the name even after a failed login. Otherwise it gets Result, so an unchecked box
            // always clears the name and a checked one saves it only on success.
            if (!bl.checkUpdata && chkSaveName.Checked)
            {
                SaveUserName(chkSaveName.Checked);
            }
            else
            {
                SaveUserName(Result);
            }
        }
        /// <summary>
        /// 結束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void labelExit_Click(object sender, EventArgs e)
        {
            Result = false;
            Username = "";
            Password = "";
            Close();
        }
        /// <summary>
        ///  設定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void labelSetup_Click(object sender, EventArgs e)
        {
            // TopMost is turned off while the settings UI runs so that windows it opens can appear
            // above this form. The dialog then closes with Result false.
            this.TopMost = false;
            bl.PropertySetting();
            MessageBox.Show(this, "設定已變更,請重新開啟元大MultiCharts");
            this.TopMost = true;
            Result = false;
            Close();
        }
        /// <summary>
        /// keyPress 登入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BrokerLogin_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter that reaches the form also starts a check, again without the empty-field test.
            if (e.KeyChar == '\r')
            {
                CheckLogin();
                SaveUserName(Result || (!bl.checkUpdata && chkSaveName.Checked));
            }
        }
        /// <summary>
        /// 系統啟動
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BrokerLogin_Load(object sender, EventArgs e)
        {
            #region 紀錄登入下單元件版號、主程式版號、行情元件版號
            try
            {
                // The running assembly's file version goes to the order label. The other two
                // versions come from files under the install root stored in the current user's
                // registry.
                labOrderVer.Text = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion.ToString();

                // GetValue returns null for a missing key or value, so the ToString call throws,
                // and the catch blanks all three labels.
                string RootDirectory = Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\TS Support\Obbera MultiCharts", "RootDirectory", null).ToString();

                // RootDirectory is joined without a separator, so it must end with a backslash for
                // these paths to resolve.
                FileVersionInfo mainVersionInfo = FileVersionInfo.GetVersionInfo(RootDirectory + @"Obbera MultiCharts.exe");

                FileVersionInfo datafeedVersionInfo = FileVersionInfo.GetVersionInfo(RootDirectory + @"Datafeeds\KWAYV2\Datafeed.ObberaV2.dll");

                labMainVer.Text = mainVersionInfo.ProductVersion.ToString();
                labDatafeedVer.Text = datafeedVersionInfo.ProductVersion.ToString();
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(this, "本機元件資訊取得失敗" + ex.Message, "元大MultiCharts");
                labMainVer.Text = "";
                labOrderVer.Text = "";
                labDatafeedVer.Text = "";
            }
            // Placed after the try so the log line is always written, with empty version text when
            // the lookup failed.
            bl.WriteToLog("主程式:" + labMainVer.Text + " 行情元件:" + labDatafeedVer.Text + " 下單元件:" + labOrderVer.Text);
            #endregion

            pnlTest.BackgroundImage = global::FENBEREL.YF.Resource.pnlTest_BackgroundImag;

            //壓縮Log檔
            ZipMClog();

            Activate();
        }
        /// <summary>
        /// 壓縮Log檔到指定資料夾
        /// </summary>
        private void ZipMClog() 
        {
            // One minute-precision stamp names both the archive and the root folder inside it, so
            // two starts within the same minute produce the same file name.
            DateTime NowTime = System.DateTime.Now;
            string pathMClogs = Path.Combine(Application.LocalUserAppDataPath, "Logs");
            string pathMCLogZip = Path.Combine(Application.LocalUserAppDataPath, "MCLogZip");
            string MCLogZipName = Path.Combine(pathMCLogZip, string.Format("{0}.zip", NowTime.ToString("yyyyMMddHHmm")));
            // 指定你要寫到哪個目錄底下。
            if (!Directory.Exists(pathMCLogZip))
            {
                Directory.CreateDirectory(pathMCLogZip);
            }
            // An archive from the same minute is deleted first, so the newer run replaces it.
            if (File.Exists(MCLogZipName))
            {
                File.Delete(MCLogZipName);
            }
            // Only the archive writing is guarded. Creating the folder and deleting the old file
            // above can throw to the caller.
            try
            {
                // 以制定的檔名來建立檔案。
                using (FileStream fs = new FileStream(MCLogZipName, FileMode.OpenOrCreate))
                {
                    // using 保證工作目錄可以被釋放。
                    using (ZipFile zip = new ZipFile(System.Text.Encoding.Default))
                    {
                        // 將我們要壓縮的檔案加入到 ZipFile 類別裡面 (選項)。
                        zip.AddDirectory(pathMClogs, NowTime.ToString("yyyyMMddHHmm"));

                        // 加入檔案註解 (選項)。
                        zip.Comment = "This zip was created at " +
                                      System.DateTime.Now.ToString("G");

                        // 我們要將壓縮的檔案寫到指定的資料流。
                        zip.Save(fs);
                    }
                }
            }
            catch (Exception e) 
            {
                MessageBox.Show("MultichartLog檔壓縮Exception:" + e.Message, "元大MultiCharts");
            }            
            
        }
        /// <summary>
        /// 將游標移到帳號欄、設定為可編輯狀態
        /// </summary>
        /// <param name="e"></param>
        protected override void OnShown(EventArgs e)
        {
            this.txtUsername.SelectionLength = 0;
            this.txtUsername.SelectionStart = this.txtUsername.Text.Length;
            base.OnShown(e);
        }
        
        //畫面登入按鈕
        private void labelLogin_MouseLeave(object sender, EventArgs e)
        {
            labelLogin.Image = global::FENBEREL.YF.Resource.labelLogin_Image;
        }

        private void labelLogin_MouseEnter(object sender, EventArgs e)
        {
            labelLogin.Image = global::FENBEREL.YF.Resource.labelLogin2_Image;
        }


        //畫面結束按鈕
        private void labelExit_MouseMove(object sender, MouseEventArgs e)
        {
            // Unlike the other two labels, the exit label swaps its image on every mouse move
            // rather than once on enter. Leaving restores it.
            labelExit.Image = global::FENBEREL.YF.Resource.labelExit2_Image;
        }

        private void labelExit_MouseLeave(object sender, EventArgs e)
        {
            labelExit.Image = global::FENBEREL.YF.Resource.labelExit_Image;
        }

        //畫面設定按鈕
        private void labelSetup_MouseEnter(object sender, EventArgs e)
        {
            labelSetup.Image = global::FENBEREL.YF.Resource.labelSetup2_Image;
        }

        private void labelSetup_MouseLeave(object sender, EventArgs e)
        {
            labelSetup.Image = global::FENBEREL.YF.Resource.labelSetup_Image;
        }
        #endregion

        #region ----工作區塊----
        private void comboBoxServer_SelectedIndexChanged(object sender, EventArgs e)
        {
          
        }


        #endregion
    }   
}
