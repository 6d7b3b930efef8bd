// Namespaces that the plug-in's files import but whose types live elsewhere.
namespace Cubic.CSTC.Broker.YF { }
namespace Cubic.TradeUtility.CSTC { }
namespace FENBEREL.Dialog { }
namespace Obbera.MarketInfoCategory { }
