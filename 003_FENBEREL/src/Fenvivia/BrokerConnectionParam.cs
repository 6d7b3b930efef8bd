using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ATPluginInterface;
using Almedor.PELRATOR.TW;

namespace Fenvivia
{
    public class BrokerConnectionParam {
        public BrokerConnectionParam(bool enabled, string brokerName, string userID, string passWD, string hostParam, string otherParam1, string loginParam, string timeJobsDesp) { }
        public string HostParam { get; }
        public string TimeJobsDesp { get; }
        public string UserID { get; }
        public string PassWD { get; }
    }
}
