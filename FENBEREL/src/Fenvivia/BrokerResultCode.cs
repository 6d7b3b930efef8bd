namespace Fenvivia
{
    public static class BrokerResultCode
    {
        /// <summary>
        /// Result code for a server-side error of the broker; not a number, so BrokerOrder.ResultCode becomes -1.
        /// </summary>
        public const string FlagAlmedorServerError = "FlagAlmedorServerError";
    }
}
