/*
 * Wraps a trading plugin object in a hidden Control so that connect, disconnect and
 * connection-state calls can fall back to the control's own thread. Each operation first calls the
 * plugin directly. If that throws, the same call is repeated synchronously through Invoke on the
 * thread that created the control's handle. Disposal releases the plugin as a COM object when it
 * is one.
 */
using System.Resources;

using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.XPath;

using ATPluginInterface;
using Fenvivia;

namespace FENBEREL
{
    public class PluginControl : Control, IConnectForAccs
    {
        public PluginControl(ATPluginInterface.MTPA_ITradingPlugin plugin)
        {
            this.Plugin_ = plugin;
            // The handle is created here so Invoke has a thread to marshal to: the one running
            // this constructor.
            this.CreateHandle();
        }

        protected override void Dispose(bool disposing)
        {
            // The field is cleared before release, so a later Dispose call finds null and releases
            // nothing a second time.
            ATPluginInterface.MTPA_ITradingPlugin plugin = this.Plugin_;
            if (plugin != null)
            {
                this.Plugin_ = null;

                // Make sure that the object is a COM object and release it.
                if (plugin.GetType().IsCOMObject)
                {
                    Marshal.ReleaseComObject(plugin);
                }
            }
            base.Dispose(disposing);
        }

        //=================================================================
        // IMPLEMENT: IConnectForAccs
        //-----------------------------------------------------------------
        private delegate void FnSyncConnect(object connectionParams);
        private delegate void FnSyncIsConnected();

        private void SyncIsConnected()
        {
            // The delegate returns nothing, so the value read on the control's thread is handed
            // back through SyncIsConnectedResult_.
            this.SyncIsConnectedResult_ = this.Plugin_.IsConnected;
        }

        public bool IsConnected
        {
            get
            {
                try
                {
                    return this.Plugin_.IsConnected;
                }
                catch
                {
                    // Any exception from the direct read triggers the retry. An exception from the
                    // retry propagates out of Invoke to the caller.
                    this.Invoke(new FnSyncIsConnected(this.SyncIsConnected));
                    return this.SyncIsConnectedResult_;
                }
            }
        }

        private void SyncConnect(object connectionParams)
        {
            this.Plugin_.Connect(connectionParams);
        }

        public void Connect()
        {
            // Connect always passes null as the connection parameters, on both the direct and the
            // marshalled path.
            object connectionParams = null;
            try
            {
                this.Plugin_.Connect(connectionParams);
            }
            catch
            {
                this.Invoke(new FnSyncConnect(this.SyncConnect), new object[] { connectionParams });
            }
        }

        private void SyncDisconnect(object p)
        {
            this.Plugin_.Disconnect();
        }

        public void Disconnect()
        {
            try
            {
                this.Plugin_.Disconnect();
            }
            catch
            {
                // The disconnect retry reuses the connect delegate type; SyncDisconnect ignores
                // its argument.
                this.Invoke(new FnSyncConnect(this.SyncDisconnect), new object[] { null });
            }
        }
        //=================================================================
        // PROPERTIES:
        //-----------------------------------------------------------------
        ATPluginInterface.MTPA_ITradingPlugin Plugin_ = null;
        bool SyncIsConnectedResult_ = false;
    }
}
