/*
 * Adapts a ConnectGuide connection to the "TradingServer" service into two events: guide state
 * messages and quotation changes. stateMessage maps each logon, pipe and connection callback to a
 * GuideState value, records it in GuideState and posts it with a text message to evGuideMessage
 * subscribers. Quotation callbacks are posted to evOnChange. Posting goes through BeginInvoke on a
 * hidden Control created in the constructor. Handlers therefore run later, on the thread that
 * built this object, and that thread must process window messages for them to run.
 */
using System.Runtime.CompilerServices;

using SvcGuide;
using System.Windows.Forms;

using MdcCSApi;

namespace FENBEREL
{
    public class MCDfGuide : ConnectGuide
    {
        public GuideState GuideState { get { return GuideState_; } }

        /// <summary>
        /// Used only as a target for BeginInvoke. Its handle is created in the constructor so that
        /// posts go to the constructing thread.
        /// </summary>
        private Control mInvoker_ = new Control();
        public MCDfGuide(EnBrokerage brok)
            : base(brok, "TradingServer", "")
        {
            mInvoker_.CreateControl();
        }

        /// <summary>
        /// Last state passed to stateMessage. It starts as None and is updated before any handler
        /// is posted.
        /// </summary>
        private GuideState GuideState_ = GuideState.None;
        private ConnectionGuideMessage guideMessageHandler_;
        /// <summary>
        /// The synchronized accessors lock on this instance while adding or removing handlers.
        /// </summary>
        public event ConnectionGuideMessage evGuideMessage
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { guideMessageHandler_ += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { guideMessageHandler_ -= value; }
        }

        private ArkOnChange onChangeHandler_;
        /// <summary>
        /// Handlers receive only the quotation; the QuotationState from the callback is not
        /// forwarded.
        /// </summary>
        public event ArkOnChange evOnChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { onChangeHandler_ += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { onChangeHandler_ -= value; }
        }


        protected override void onBeginLogon(SvcGuide.ConnectSession session)
        {
            stateMessage(GuideState.Logoning, string.Format("onBeginLogon ID:{0} 開始登入", base.Params.Account));
        }

        protected override void onLogonOK(SvcGuide.ConnectSession session)
        {
            stateMessage(GuideState.LogonSuccess, "onLogonOK 登入成功");
        }

        protected override void onLogonFail(string message, SvcGuide.ConnectSession session)
        {
            stateMessage(GuideState.LogonFail, message);
        }


        /// <summary>
        /// Common exit for every state change in this class. The state is stored first, then the
        /// handler list as it stands at this moment is posted with the state and message as
        /// arguments.
        /// </summary>
        private void stateMessage(GuideState state, string msg)
        {
            GuideState_ = state;
            // Events are delivered asynchronously, so GuideState may already have changed by the
            // time a handler runs. With no subscriber, only the state is kept.
            if (guideMessageHandler_ != null)
                mInvoker_.BeginInvoke(guideMessageHandler_, new object[] { state, msg });
        }

        protected override void onConnectionState(SvcGuide.ConnectSession session, MdcCSApi.ConnectionState state, string description)
        {
            string.Format("ConnectionState: ID:{0} State:{1} Msg:{2}", session == null ? null : (object)session.ID, state, description);
            // Only callbacks without a session change the guide state. Session-bound callbacks,
            // and states other than the three below, are ignored.
            if (session == null)
            {
                switch (state)
                {
                    case ConnectionState.Connected:
                        stateMessage(GuideState.Connected, description);
                        break;
                    case ConnectionState.ReadyForUse:
                        stateMessage(GuideState.ConnectComplete, description);
                        break;
                    case ConnectionState.HostRejectConnect:
                        stateMessage(GuideState.KickOut, description);
                        break;
                    default:
                        break;
                }
            }
        }
        protected override void onHistoryResponse(RequestArgument Argument, HistoryResponse Response)
        {

        }

        protected override void onQuotationChange(Mdcs_Quotation Quotation, QuotationState State)
        {
            // Dropped when no handler is subscribed, same as stateMessage.
            if (onChangeHandler_ != null)
                mInvoker_.BeginInvoke(onChangeHandler_, Quotation);
        }

        /// <summary>
        /// Public handler carrying the same data as onQuotationChange. The sender and State are
        /// dropped and only the quotation is posted.
        /// </summary>
        public void ChangeEvent(object sender, Mdcs_Quotation Quotation, QuotationState State)
        {
            if (onChangeHandler_ != null)
                mInvoker_.BeginInvoke(onChangeHandler_, Quotation);
        }

        protected override void onBeginPipeConnect(string PipeName)
        {
            stateMessage(GuideState.BeginPipeConnect, string.Format("onBeginConnecting " + PipeName, new object[0]));

        }

        protected override void onPipeConnectFail(string message)
        {
            stateMessage(GuideState.PipeConnectFail, string.Format("onBeginPipConnectFaill " + message, new object[0]));

        }

        protected override void onPipeConnectOK()
        {
            stateMessage(GuideState.PipeConnectOK, string.Format("onBeginPipeConnecOK", new object[0]));

        }

        /// <summary>
        /// Every connection failure maps to ConnectFail regardless of the state argument, and the
        /// description becomes the message.
        /// </summary>
        protected override void onConnectionFail(MdcCSApi.ConnectionState state, string description, SvcGuide.ConnectSession session)
        {
            stateMessage(FENBEREL.GuideState.ConnectFail, description);
        }

        protected override void onPipeDisconnect()
        {
            stateMessage(FENBEREL.GuideState.PipeDisconnect, "onPipeDisconnect ");
        }

        /// <summary>
        /// Both pipe disconnect overloads report PipeDisconnect; this one appends the given text.
        /// </summary>
        protected override void onPipeDisconnect(string msg)
        {
            stateMessage(FENBEREL.GuideState.PipeDisconnect, "onPipeDisconnect:" + msg);
        }
    }
}
