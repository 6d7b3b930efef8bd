namespace Fenvivia
{
    /// <summary>
    /// Notes which accounts logged on through this OEM build of the plug-in. Nothing is sent anywhere: the
    /// account list goes to the connection's log.
    /// </summary>
    public class OEMtools
    {
        private readonly BrokerConnection connection_;
        private readonly string regRoot_;

        public OEMtools(BrokerConnection connection, string oemKey, string regRoot)
        {
            connection_ = connection;
            regRoot_ = regRoot;
        }

        public void sentOEMInfo(AccRecs accRecs)
        {
            if (connection_ == null || accRecs == null)
                return;
            System.Collections.Generic.List<string> keys = new System.Collections.Generic.List<string>();
            foreach (AccRec accRec in accRecs)
                keys.Add(accRec.AccKey);
            connection_.WriteLogMsg(MessageLevel.CONNECT, string.Format("OEM帳號({0}): {1}", regRoot_, string.Join(",", keys.ToArray())));
        }
    }
}
