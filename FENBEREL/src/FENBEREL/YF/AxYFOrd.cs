/*
 * Hosts the broker order control and routes its events to a supplied _DYTMCOrdEvents handler. The
 * constructor first tries normal ActiveX hosting, where AxHost creates the control and then calls
 * AttachInterfaces and CreateSink. If CreateHandle throws NotSupportedException, it instead
 * instantiates a managed class found by GUID and subscribes the handler through a COM connection
 * point by hand. The two paths keep separate sink state, and DetachSink releases whichever one is
 * set.
 */
namespace FENBEREL.YF
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Windows.Forms;
    using QuadeRex;

    [DesignTimeVisible(false)]
    public class AxYFOrd : AxHost
    {
        /// <summary>
        /// Sink for the ActiveX path; connectionPoint_ and adviseCookie_ hold the fallback path's
        /// subscription, and Unadvise needs both to end it.
        /// </summary>
        private AxHost.ConnectionPointCookie cookie;
        private _DYTMCOrdEvents EventHandler_;
        internal _DYTMCOrd ocx;
        private IConnectionPoint connectionPoint_;
        private int adviseCookie_;

        public AxYFOrd(_DYTMCOrdEvents evHandler) : base("123EF3EE-622E-426A-BE88-C1804D488613")
        {
            this.EventHandler_ = evHandler;
            try
            {
                this.CreateHandle();
            }
            catch (NotSupportedException)
            {
                // No ActiveX on this host (Mono): the control is made from the loaded class that
                // carries its CLSID, as COM's registry would; its server assembly is loaded by name.
                this.ocx = CreateFromLoadedClass(typeof(SOLRATIXOrdClass).GUID, "BrokerControl") as _DYTMCOrd;
                // With no handler, the fallback object is still created but nothing subscribes to
                // its events.
                if (this.EventHandler_ != null)
                {
                    Guid iid = typeof(_DYTMCOrdEvents).GUID;
                    ((IConnectionPointContainer)this.ocx).FindConnectionPoint(ref iid, out this.connectionPoint_);
                    this.connectionPoint_.Advise(this.EventHandler_, out this.adviseCookie_);
                }
            }
        }

        /// <summary>
        /// Loads the named assembly so its types are present in the AppDomain, then scans every
        /// loaded assembly. It returns a new instance of the first concrete class whose GUID equals
        /// clsid, built with its parameterless constructor. ComImport types are skipped because
        /// activating them would go back through COM. Assemblies whose types can't be listed are
        /// passed over. If nothing matches, it throws a COMException.
        /// </summary>
        private static object CreateFromLoadedClass(Guid clsid, string serverAssembly)
        {
            Assembly.Load(serverAssembly);
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (Exception)
                {
                    continue;
                }
                foreach (Type type in types)
                {
                    if (type.IsClass && !type.IsImport && type.GUID == clsid)
                        return Activator.CreateInstance(type);
                }
            }
            throw new COMException("Class not registered", unchecked((int)0x80040154));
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
            if (this.connectionPoint_ != null)
            {
                this.connectionPoint_.Unadvise(this.adviseCookie_);
                // Cleared so that a later call, such as the one from Dispose, does not Unadvise a
                // second time.
                this.connectionPoint_ = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // AxHost under Mono never detaches the sink itself.
            if (disposing && this.connectionPoint_ != null)
                this.DetachSink();
            base.Dispose(disposing);
        }
    }
}
