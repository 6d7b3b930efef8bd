using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public interface IBrokerOrderOwner {
        // CONTRACT (broker side -> owner): a BrokerOrder calls its owner when the broker reports a change.
        void OnBrokerOrderSubmitted(BrokerOrder border);
        void OnBrokerOrderRejected(BrokerOrder border);
        void OnBrokerOrderFilled(BrokerOrder border, int thisFilled, double thisFilledAmount);
        void OnBrokerOrderCanceled(BrokerOrder border, int thisCanceled);
        void OnBrokerOrderTDayChanged(BrokerOrder border, int thisWorkingQty);
    }
}
