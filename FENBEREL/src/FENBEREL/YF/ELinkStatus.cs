/*
 * Link states: zero and small positive values for idle, connecting, connected and logon outcomes,
 * 100 and 2xx for in-progress query and logon steps, and negative values for broken or failed
 * links and rejected input.
 */
namespace FENBEREL.YF {
    enum ELinkStatus {
        lsIdle = 0,
        lsConnected = 1,
        lsLogonOK = 2,
        lsConnecting = 3,
        lsCAError = 4,
        lsPassError = 5,

        lsQuerySending = 100,

        lsLogoning1 = 201,
        lsLogoning2 = 202,

        lsLinkBroken = -1,
        lsLinkFail = -2,

        lsInvalid = -3,
        lsInvalidAcc = -4,
        lsInvalidFunc = -5,
        lsInvalidStus = -6,
        lsInvalidKind = -7,
        lsInvalidCflg = -8,
        lsInvalidTaskName = -9,
        lsInvalidAccMkt = -10,

        lsInvalidLogonTask = -100,
        lsInvalidLogonResult = -101,
        lsInvalidLogonApiNo = -102,
    }
}
