/*
 * Tracks which symbol names share one subscription proxy. An ArkSubscribeProxyItem holds a
 * SubscribeProxy and a list of names with no duplicates, and both UnSubscribe and Dispose release
 * that proxy. ArkOnChange is the callback shape for a quotation update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SvcGuide;
using MdcCSApi;

namespace FENBEREL
{
    public delegate void ArkOnChange(Mdcs_Quotation Quotation);

    public class ArkSubscribeProxyItem:IDisposable
    {
        public int count = 0;
        private List<string> mcName_ = new List<string>();
        private SubscribeProxy subproxy_;
        public SubscribeProxy SP { get { return subproxy_; } set { subproxy_ = value; } }

        public List<string> MCSymbolName { get { return mcName_; } }

        /// <summary>
        /// Starts with the given name as the only entry and count set to 1.
        /// </summary>
        public ArkSubscribeProxyItem(string MCSymbolName_, SubscribeProxy sp_)
        {
            if (mcName_.Contains(MCSymbolName_) == false)
                mcName_.Add(MCSymbolName_);

            subproxy_ = sp_;
            count = 1;
        }

        public void Subscribe(string MCSymbolName_)
        {
            if (mcName_.Contains(MCSymbolName_) == false)
                mcName_.Add(MCSymbolName_);
        }

        public void Subscribe()
        {

        }

        /// <summary>
        /// 取消訂閱
        /// </summary>
        public bool UnSubscribe()
        {
            // 如果已被廢棄，則不在 Guide 上註銷該訂閱者了。
            if (!subproxy_.IsDisposed)
            {
                // Deregistration goes through the proxy's own Guide, so the proxy must still hold
                // it. The Dispose below runs whether or not this step was taken.
                subproxy_.Guide.UnSubscribe(subproxy_);
                
            }
            subproxy_.Dispose();
            return true;
        }

        public void Dispose()
        {
            subproxy_.Dispose();
        }
    }
}
