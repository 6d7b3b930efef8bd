/*
 * UI tests that show dialogs modally while DialogAnswerer plays the user from a background thread.
 * Every 300 ms it takes the visible forms and hands each new one to Answer on that form's own
 * thread via BeginInvoke. Message boxes are recorded and closed; any other form goes to the test's
 * callback only when no message box is open, and a false return makes it eligible again on a later
 * poll. The tests cover the property window's OK and Cancel, PluginControl's retried disconnect,
 * the close-order check dialog, the login check and login dialog, and the component version check
 * driven by a registry key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ATPluginInterface;
using Fenvivia;
using FENBEREL.YF;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Plays the user under Xvfb: a background thread looks at the open forms; message boxes are closed with
    /// their caption and text recorded, other forms are given to answer_ on their own thread once no message
    /// box is open (answer_ returns false to be asked again later).
    /// </summary>
    internal sealed class DialogAnswerer : IDisposable
    {
        /// <summary>
        /// Each entry is the caption, ": ", then every private string field of the box followed by
        /// "|". It is written on the UI thread and read from the test thread, so both sides lock
        /// it.
        /// </summary>
        public readonly List<string> Messages = new List<string>();
        private readonly Func<Form, bool> answer_;
        /// <summary>
        /// Forms already handed to Answer; the poll thread and the UI-thread callbacks both change
        /// it, always under a lock on done_.
        /// </summary>
        private readonly HashSet<Form> done_ = new HashSet<Form>();
        private readonly Thread thread_;
        /// <summary>
        /// Volatile, so the poll loop sees the stop request set by Dispose on another thread.
        /// </summary>
        private volatile bool stop_;

        public DialogAnswerer(Func<Form, bool> answer)
        {
            answer_ = answer;
            thread_ = new Thread(Run);
            thread_.IsBackground = true;
            thread_.Start();
        }

        /// <summary>
        /// Application.OpenForms can change while it is enumerated; the exception ends the scan
        /// with what was gathered so far, and the next poll tries again.
        /// </summary>
        private static List<Form> VisibleForms()
        {
            List<Form> forms = new List<Form>();
            try
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.Visible)
                        forms.Add(f);
                }
            }
            catch (InvalidOperationException)
            {
            }
            return forms;
        }

        private static bool IsMessageBox(Form f)
        {
            return f.GetType().Name == "MessageBoxForm";
        }

        private void Run()
        {
            while (!stop_)
            {
                Thread.Sleep(300);
                List<Form> visible = VisibleForms();
                lock (done_)
                {
                    // A form shown again (hidden, not closed, in between) is answered again.
                    done_.RemoveWhere(f => !visible.Contains(f));
                }
                foreach (Form f in visible)
                {
                    lock (done_)
                    {
                        // Add fails for a form already handed out, so a form never has two answers
                        // queued at once.
                        if (!done_.Add(f))
                            continue;
                    }
                    Form form = f;
                    // BeginInvoke does not wait, so the poll keeps running while an answer opens a
                    // nested modal dialog on the UI thread.
                    form.BeginInvoke((MethodInvoker)delegate
                    {
                        if (!Answer(form))
                        {
                            // Releasing the form lets the next poll hand it out again.
                            lock (done_) { done_.Remove(form); }
                        }
                    });
                }
            }
        }

        private bool Answer(Form f)
        {
            if (IsMessageBox(f))
            {
                // Mono's message box keeps its text in a private field.
                string text = string.Empty;
                // Private string fields in declaration order; SawMessage matches on substrings, so
                // the exact layout does not matter.
                foreach (FieldInfo fi in f.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                {
                    if (fi.FieldType == typeof(string))
                        text += fi.GetValue(f) + "|";
                }
                lock (Messages) { Messages.Add(f.Text + ": " + text); }
                f.Close();
                return true;
            }
            // Other forms wait while any message box is up; false makes them eligible again on a
            // later poll.
            if (VisibleForms().Exists(IsMessageBox))
                return false;
            return answer_(f);
        }

        public bool SawMessage(string part)
        {
            lock (Messages) { return Messages.Exists(m => m.Contains(part)); }
        }

        public static Control Find(Form f, string name)
        {
            // Searches child controls at every depth; a name that is not found makes the [0] index
            // throw.
            return f.Controls.Find(name, true)[0];
        }

        /// <summary>
        /// A click on a control as the mouse gives it (labels have no PerformClick).
        /// </summary>
        public static void Click(Control c)
        {
            // Calls the protected OnClick, which raises the Click event as a real click would.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(c, new object[] { EventArgs.Empty });
        }

        public void Dispose()
        {
            stop_ = true;
            // Waits only for the poll loop to end; answers already queued with BeginInvoke can
            // still run.
            thread_.Join();
        }
    }

    /// <summary>
    /// The property window, the order-check dialog and the login dialog, each as the host or the plug-in opens it.
    /// </summary>
    public class DialogTests
    {
        private class Plugin : MTPA_ITradingPlugin
        {
            /// <summary>
            /// Counts every call, including the one that throws.
            /// </summary>
            public int Disconnects;
            public bool IsConnected { get { return false; } }
            public void Initialize(MTPA_HOST_ITradingPluginEvents host) { }
            public void Uninitialize() { }
            public void CreateTrader(string brokerSymbolName, int traderID) { }
            public void DeleteTrader(int traderID) { }
            public int PlaceOrder(int traderID, string brokerSymbolName, object additionalParams, MTPA_SOrder order) { return 0; }
            public void CancelOrder(int traderID, int orderID) { }
            public void Connect(object connectionParams) { }
            public void Disconnect()
            {
                // The first call fails as a plug-in called from a thread it does not accept.
                if (Disconnects++ == 0)
                    throw new System.Runtime.InteropServices.COMException("wrong thread");
            }
        }

        private class Host : MTPA_HOST_ITradingPlugin
        {
            /// <summary>
            /// Static, so every Host returns the same plugin instance.
            /// </summary>
            private static readonly Plugin plugin_ = new Plugin();
            public object Plugin { get { return plugin_; } }
            public object TraderAdditionalParams { get; set; }
        }

        private static bool ShowProperties(Host host, Func<Form, bool> answer)
        {
            MTPA_ITradingPluginPropertiesWindow2 dlg = new YFPropertyDlg();
            // ShowProperties returns only after the window closes, so the answerer has to be
            // running before the call.
            using (new DialogAnswerer(answer))
            {
                return dlg.ShowProperties(0, host, new MTPA_MCSymbolInfo2());
            }
        }

        [Fact]
        public void PropertyWindowReturnsTheParametersEntered()
        {
            Host host = new Host();
            bool ok = ShowProperties(host, f =>
            {
                Assert.NotNull(f.Icon);
                DialogAnswerer.Find(f, "txtBranchID").Text = "F002000";
                DialogAnswerer.Find(f, "txtAcNo").Text = "1234567";
                DialogAnswerer.Find(f, "txtSubAcNo").Text = "01";
                DialogAnswerer.Find(f, "cboStrategy").Text = "S1";
                ((Button)DialogAnswerer.Find(f, "btnOK")).PerformClick();
                return true;
            });

            Assert.True(ok);
            TraderAdditionalParams par = (TraderAdditionalParams)host.TraderAdditionalParams;
            // The four boxes map to BranchID, AcNo, SubAcNo and StrategyName in that order.
            Assert.Equal("F002000-1234567-01-S1", string.Join("-", par.BranchID, par.AcNo, par.SubAcNo, par.StrategyName));
        }

        [Fact]
        public void PropertyWindowCancelLeavesTheParameters()
        {
            TraderAdditionalParams old = new TraderAdditionalParams { BranchID = "F002000", AcNo = "1234567", SubAcNo = "", StrategyName = "S1" };
            Host host = new Host { TraderAdditionalParams = old };
            bool ok = ShowProperties(host, f =>
            {
                DialogAnswerer.Find(f, "txtAcNo").Text = "7654321";
                ((Button)DialogAnswerer.Find(f, "btnCancel")).PerformClick();
                return true;
            });

            Assert.False(ok);
            // Cancel keeps the same object and does not copy the edited account number into it.
            Assert.Same(old, host.TraderAdditionalParams);
            Assert.Equal("1234567", old.AcNo);
        }

        [Fact]
        public void PropertyWindowPluginDisconnectsOnItsThreadWhenTheDirectCallFails()
        {
            Plugin plugin = new Plugin();
            new FENBEREL.PluginControl(plugin).Disconnect();
            // Two calls mean the failed first call was followed by exactly one more, and the
            // COMException did not escape Disconnect.
            Assert.Equal(2, plugin.Disconnects);
        }

        [Fact]
        public void CloseOrderIsSentOnlyOnYes()
        {
            CheckOrdersDlg dlg = new CheckOrdersDlg();
            // The lambda reads this variable on each answer, so changing it before the second
            // dialog makes the answerer click Yes.
            string button = "btnNo";
            // Each dialog is answered by clicking whichever button the variable names at that
            // moment.
            using (new DialogAnswerer(f => { ((Button)DialogAnswerer.Find(f, button)).PerformClick(); return true; }))
            {
                Assert.False(dlg.ExcuteCloseOrder("F002000-1234567", "賣出", "平倉單", 2));
                button = "btnYes";
                Assert.True(new CheckOrdersDlg().ExcuteCloseOrder("F002000-1234567", "買進", "反轉單", 4));
            }
        }

        [Fact]
        public void LoginCheckIsRefusedWithoutTheRegistrationServer()
        {
            string name, pw;
            bool ok;
            // Other forms are left alone; only message boxes are recorded and closed.
            using (DialogAnswerer answerer = new DialogAnswerer(f => true))
            {
                using (YFBrokerLogin login = new YFBrokerLogin())
                {
                    ok = login.CheckLogin(0, "A123456789", "demo1234", out name, out pw);
                }
                Assert.False(ok);
                // A refused check returns an empty name.
                Assert.Equal(string.Empty, name);
                Assert.True(answerer.SawMessage("元大Multicharts Error Message"), string.Join("\n", answerer.Messages));
                Assert.True(answerer.SawMessage("登入失敗"), string.Join("\n", answerer.Messages));
            }
        }

        [Fact]
        public void LoginDialogOpensWithItsImagesAndRefusesAnEmptyUserName()
        {
            // The first visit tries to log in with an empty name and returns false, so the dialog
            // is offered again after the message box is closed; the second visit clicks Exit.
            bool clicked = false;
            string name, pw;
            bool ok;
            using (DialogAnswerer answerer = new DialogAnswerer(f =>
            {
                if (!(f is BrokerLoginDlg))
                    return true;
                Assert.NotNull(f.Icon);
                Assert.NotNull(((Label)DialogAnswerer.Find(f, "labelLogin")).Image);
                Assert.NotNull(DialogAnswerer.Find(f, "pnlTest").BackgroundImage);
                if (!clicked)
                {
                    clicked = true;
                    DialogAnswerer.Find(f, "txtUsername").Text = string.Empty;
                    DialogAnswerer.Find(f, "txtPassword").Text = "demo1234";
                    DialogAnswerer.Click(DialogAnswerer.Find(f, "labelLogin"));
                    return false;
                }
                DialogAnswerer.Click(DialogAnswerer.Find(f, "labelExit"));
                return true;
            }))
            {
                ok = new BelnoNo.YF.BelnoNo().ShowLoginDialog(out name, out pw);
                Assert.True(answerer.SawMessage("請輸入帳號密碼"), string.Join("\n", answerer.Messages));
                // An empty name is refused before any login attempt, so no login-failure message
                // appears.
                Assert.False(answerer.SawMessage("登入失敗"));
            }
            Assert.False(ok);
            Assert.Equal(string.Empty, name);
        }

        /// <summary>
        /// Enter in the password box logs in as the login label does: refused, the dialog stays open with cleared
        /// boxes for another try, and the saved name is updated (cleared, as the login failed).
        /// </summary>
        [Fact]
        public void LoginRefusedOnEnterLeavesTheDialogOpenAndUpdatesTheSavedName()
        {
            // Settings are preset so the test can see the failed login clear them.
            FENBEREL.YF.Properties.Settings.Default.LoginUserName = "OLD";
            FENBEREL.YF.Properties.Settings.Default.CheckSaveState = true;
            int visits = 0;
            string nameOnRetry = null;
            bool ok;
            string name, pw;
            try
            {
                using (DialogAnswerer answerer = new DialogAnswerer(f =>
                {
                    if (!(f is BrokerLoginDlg))
                        return true;
                    if (++visits == 1)
                    {
                        DialogAnswerer.Find(f, "txtUsername").Text = "A123456789";
                        Control password = DialogAnswerer.Find(f, "txtPassword");
                        password.Text = "demo1234";
                        // OnKeyDown is protected, so Enter is raised through reflection.
                        typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(password, new object[] { new KeyEventArgs(Keys.Return) });
                        return false;
                    }
                    // On the second showing the boxes have been cleared for another try.
                    nameOnRetry = DialogAnswerer.Find(f, "txtUsername").Text;
                    DialogAnswerer.Click(DialogAnswerer.Find(f, "labelExit"));
                    return true;
                }))
                {
                    ok = new BelnoNo.YF.BelnoNo().ShowLoginDialog(out name, out pw);
                    Assert.True(answerer.SawMessage("登入失敗"), string.Join("\n", answerer.Messages));
                }
                Assert.False(ok);
                Assert.Equal(2, visits);
                Assert.Equal(string.Empty, nameOnRetry);
                Assert.Equal(string.Empty, FENBEREL.YF.Properties.Settings.Default.LoginUserName);
                Assert.False(FENBEREL.YF.Properties.Settings.Default.CheckSaveState);
            }
            finally
            {
                // Reset puts the saved settings back to their defaults for the other tests.
                FENBEREL.YF.Properties.Settings.Default.Reset();
            }
        }

        /// <summary>
        /// A component entry of name and version alone is still compared with the installed file.
        /// </summary>
        [Fact]
        public void ComponentEntryOfNameAndVersionIsChecked()
        {
            // A trailing separator, so file names can be appended by plain concatenation.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(root);
            // Copies an assembly file from the test run under the main program's file name, so
            // there is an installed file to compare with.
            File.Copy(typeof(ComponentInfo).Assembly.Location, root + "Obbera MultiCharts.exe");
            // RootDirectory under this key points the check at the temporary directory.
            using (RegistryKey k = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\TS Support\Obbera MultiCharts"))
            {
                k.SetValue("RootDirectory", root);
            }
            try
            {
                ComponentInfos infos = new ComponentInfos();
                // The entry holds only a name and a version, with no other fields.
                infos.setComponetInfo("MC,99.0.0.0");
                Assert.StartsWith("主程式,", infos.CallArgs);
                // The version from the entry is passed on in CallArgs.
                Assert.Contains(",99.0.0.0,3,", infos.CallArgs);
                Assert.True(infos.IsShowDialog);
            }
            finally
            {
                using (RegistryKey k = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\TS Support\Obbera MultiCharts"))
                {
                    // Only the value is removed; the key itself stays.
                    k.DeleteValue("RootDirectory", false);
                }
                Directory.Delete(root, true);
            }
        }
    }
}
