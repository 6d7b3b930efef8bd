using System;

namespace Fenvivia
{
    /// <summary>
    /// The host keeps these per trader (serialised through MTPA_ITPSerializable): the account and the strategy.
    /// </summary>
    [Serializable]
    public class TraderAdditionalParams
    {
        public string BranchID { get; set; }
        public string AcNo { get; set; }
        public string SubAcNo { get; set; }
        public string StrategyName { get; set; }
    }
}
