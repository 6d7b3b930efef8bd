/*
 * Hosts the trading plugin's property window and plugin info for the host application, through the
 * first and second versions of its properties-window interface. A single static PluginControl is
 * shared by all instances. Whichever InitializePlugin overload first finds it null creates it, and
 * later calls keep it. The second-version SetDefaultProperties makes sure the host holds a
 * TraderAdditionalParams. The second-version ShowProperties runs a TraderAdditionalParamsForm over
 * the host's params and writes the result back only when the form succeeds. The first-version
 * members only return true, and Writelog appends a timestamped line to a daily log file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ATPluginInterface;
using Fenvivia;

namespace FENBEREL
{
    /// <summary>
    /// Interface abstractness for FENBEREL
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MCPropertyDlg : MTPA_ITradingPluginPropertiesWindow2, MTPA_ITradingPluginInfo, MTPA_ITradingPluginPropertiesWindow
    {
        /// <summary>
        /// Shared by every instance and both InitializePlugin overloads; once set, it is never
        /// replaced.
        /// </summary>
        private static PluginControl Plugin_ = null;

        /// <summary>
        /// Once Plugin_ exists, a later call with a different plugin has no effect.
        /// </summary>
        public static void InitializePlugin(MTPA_ITradingPlugin plungin)
        {
            if (Plugin_ == null)
            {
                Plugin_ = new PluginControl(plungin);
            }
        }

        /// <summary>
        /// Writes one file per calendar day, named from the year, two-digit month and two-digit
        /// day, so month 5 and day 3 give "0503" after the year. Any exception from creating the
        /// directory or writing is caught and discarded, so this never throws to the caller.
        /// </summary>
        public static void Writelog(string message)
        {
            try
            {
                string FilePath = @"C:\BaseImp\";
                DateTime nowTime = DateTime.Now;
                string Logfilename = string.Format("{0}ShowWindows{1}{2:00}{3:00}.log", FilePath, nowTime.Year, nowTime.Month, nowTime.Day);
                string value = string.Format("{0} {1} 訊息:{2}", nowTime.Date.ToShortDateString(), nowTime.TimeOfDay, message);
                if (!Directory.Exists(FilePath))
                {
                    Directory.CreateDirectory(FilePath);
                }
                // Opens in append mode and disposes after each line, so every call reopens the
                // file.
                using (StreamWriter writer = new StreamWriter(Logfilename, true))
                {
                    writer.WriteLine(value);
                }
            }
            catch (Exception)
            {
            }
        }

        private string CommonRegKey_;
        private string Caption_;
        /// <summary>
        /// Returned as PropertyWindowCLSID; neither constructor sets it, so it stays null until
        /// assigned from outside.
        /// </summary>
        public string CLSID_;

        private Icon AppIcon_;

        /// <summary>
        /// Stays Normal unless the four-argument constructor is used.
        /// </summary>
        private Fenvivia.LayoutType FrmLayout_ = Fenvivia.LayoutType.Normal;
        private bool isOEM = false;

        public MCPropertyDlg(string commonRegKey, Icon icon, string caption)
        {
            CommonRegKey_ = commonRegKey;
            AppIcon_ = icon;
            Caption_ = caption;
        }

        public MCPropertyDlg(string commonRegKey, Icon icon, string caption, Fenvivia.LayoutType frmLayout)
        {
            CommonRegKey_ = commonRegKey;
            AppIcon_ = icon;
            Caption_ = caption;
            FrmLayout_ = frmLayout;
            // isOEM becomes true for every layout except Normal and OEM_FSA; the three-argument
            // constructor leaves it false.
            if (FrmLayout_ != Fenvivia.LayoutType.Normal && FrmLayout_ != Fenvivia.LayoutType.OEM_FSA)
            {
                isOEM = true;
            }
        }

        #region MTPA_ITradingPluginPropertiesWindow Members

        /// <summary>
        /// Host-based counterpart of the static initializer, taking the plugin from host.Plugin; it
        /// does nothing once Plugin_ exists.
        /// </summary>
        void InitializePlugin(MTPA_HOST_ITradingPlugin host)
        {
            if (Plugin_ == null)
            {
                Plugin_ = new PluginControl(host.Plugin as MTPA_ITradingPlugin);
            }
        }
        /// <summary>
        /// The first-version interface members accept the call and report success without doing
        /// anything.
        /// </summary>
        bool MTPA_ITradingPluginPropertiesWindow.SetDefaultProperties(MTPA_HOST_ITradingPlugin Host, MTPA_MCSymbolInfo MCSymbolInfo)
        {
            return true;
        }

        bool MTPA_ITradingPluginPropertiesWindow.ShowProperties(ulong ParentHWND, MTPA_HOST_ITradingPlugin Host, MTPA_MCSymbolInfo MCSymbolInfo)
        {
            return true;
        }

        #endregion

        #region MTPA_ITradingPluginPropertiesWindow2 Members

        bool MTPA_ITradingPluginPropertiesWindow2.SetDefaultProperties(MTPA_HOST_ITradingPlugin Host, MTPA_MCSymbolInfo2 _SymbolInfo)
        {
            InitializePlugin(Host);

            // The "as" cast gives null for a missing value and for a value of another type, and
            // both cases get a fresh TraderAdditionalParams.
            TraderAdditionalParams par = Host.TraderAdditionalParams as TraderAdditionalParams;
            if (par == null)
            {
                par = new Fenvivia.TraderAdditionalParams();
            }
            // Assigning back leaves the host holding a usable params object, whether it was found
            // or just created.
            Host.TraderAdditionalParams = par;

            return true;
        }

        bool MTPA_ITradingPluginPropertiesWindow2.ShowProperties(ulong ParentHWND, MTPA_HOST_ITradingPlugin Host, MTPA_MCSymbolInfo2 _SymbolInfo)
        {
            InitializePlugin(Host);

            TraderAdditionalParamsForm frm = new TraderAdditionalParamsForm();
            frm.SetLayout(FrmLayout_, isOEM);
            // Prefixes the plugin caption to the form's own title, so caption "X" and title
            // "Params" give "X / Params".
            frm.Text = this.Caption_ + " / " + frm.Text;
            frm.Icon = AppIcon_;

            frm.CreateControl();

            // Passes the parent handle, the shared plugin, the host's current params and the
            // registry key. A false result leaves the host's params untouched and reports false.
            if (frm.Execute(ParentHWND, Plugin_, Host.TraderAdditionalParams as TraderAdditionalParams, CommonRegKey_, false) == false)
            {
                return false;
            }
            Host.TraderAdditionalParams = frm.TraderAdditionalParams;

            return true;
        }
        #endregion

        #region MTPA_ITradingPluginInfo Members

        /// <summary>
        /// Tells the host to process orders separately for each account, strategy and symbol
        /// combination.
        /// </summary>
        MTPA_OrdrsProcessingBasis MTPA_ITradingPluginInfo.OrdresProcessingBasis
        {
            get { return MTPA_OrdrsProcessingBasis.ROP_PER_ACCOUNT_PER_STRATEGY_PER_SYMBOL; }
        }

        string MTPA_ITradingPluginInfo.PropertyWindowCLSID
        {
            get { return CLSID_; }
        }

        #endregion
    }
}
