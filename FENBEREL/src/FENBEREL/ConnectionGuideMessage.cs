/*
 * Callback shape for reporting a connection state together with a message text.
 */
namespace FENBEREL
{
    public delegate void ConnectionGuideMessage(GuideState state, string Msg);
}
