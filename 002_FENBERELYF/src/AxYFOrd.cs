namespace FENBEREL.YF
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;
    using QuadeRex;

    [DesignTimeVisible(false)]
    public class AxYFOrd : AxHost
    {
        private AxHost.ConnectionPointCookie cookie;
        private _DYTMCOrdEvents EventHandler_;
        internal _DYTMCOrd ocx;

        /// <summary>
        /// The GUID is the CLSID of the ActiveX control; CreateHandle runs right away so the
        /// control is instantiated and its interfaces attached before any caller uses ocx.
        /// </summary>
        public AxYFOrd(_DYTMCOrdEvents evHandler) : base("123EF3EE-622E-426A-BE88-C1804D488613")
        {
            this.EventHandler_ = evHandler;
            this.CreateHandle();
        }

        protected override void AttachInterfaces()
        {
            try
            {
                this.ocx = this.GetOcx() as _DYTMCOrd;
            }
            catch (Exception exception)
            {
            }
        }

        /// <summary>
        /// Runs after AttachInterfaces, so ocx is already set; with no handler given, no event sink
        /// is connected.
        /// </summary>
        protected override void CreateSink()
        {
            if (this.EventHandler_ != null)
            {
                try
                {
                    this.cookie = new AxHost.ConnectionPointCookie(this.ocx, this.EventHandler_, typeof(_DYTMCOrdEvents));
                }
                catch (Exception exception)
                {
                }
            }
        }

        protected override void DetachSink()
        {
            // Cookie stays null when no handler was given or connecting failed, so there is
            // nothing to disconnect.
            if (this.cookie != null)
            {
                try
                {
                    this.cookie.Disconnect();
                }
                catch (Exception exception)
                {
                }
            }
        }
    }
}
