// The tests reach the broker connection (internal SOLRATIXConnection) the way the trading center does.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("tests")]
