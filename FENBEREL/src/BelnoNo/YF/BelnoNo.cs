/*
 * Exposes a COM-visible login entry point that shows the login dialog while a tiny topmost helper
 * form is open. It returns the dialog's result and the names the dialog filled in, plus a helper
 * that returns the current month from 1 to 12.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace BelnoNo.YF
{
    /// <summary>
    /// 登入視窗
    /// </summary>
    [Guid("2A063F4C-EDFD-4e77-9162-78AB095BB08A"), ProgId("BelnoNo.YF.3"), ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class BelnoNo : IBelnoNo
    {
        public BelnoNo()
        {
        }

        public bool ShowLoginDialog(out String MCusername, out String MCpassword)
        {
            // Return true if user clicks OK, otherwise false.

            //
            // create a window to hold a focus of new dialog window
            //

            Form f = new Form();
            f.Size = new Size(1, 1);
            f.StartPosition = FormStartPosition.Manual;

            Rectangle vcs = SystemInformation.VirtualScreen;
            f.Location = new Point(vcs.Bottom + 10, vcs.Right + 10);

            f.Show();
            f.Focus();
            f.BringToFront();
            f.ShowInTaskbar = false;
            f.TopMost = true;

            Fenvivia.BrokerLoginDlg loginDialog = new Fenvivia.BrokerLoginDlg();
            // The out values are assigned before the dialog is disposed, so the caller keeps them.
            // The helper form is disposed last.
            Boolean result = loginDialog.ShowLoginDialog(out MCusername, out MCpassword);
            loginDialog.Dispose();

            // out of service
            f.Dispose();

            return result;
        }
        /// <summary>
        /// 取得系統時間月份 (1~12)
        /// </summary>
        /// <returns></returns>
        public int getmonth()
        {
            return DateTime.Today.Month;
        }
    }
}
