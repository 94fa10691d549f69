/*
 * Lifecycle states of an HTTP connection: initial, processing, redirected or upgraded, shutdown
 * and recycle waits, free, aborted, timed out and closed.
 */
namespace BestHTTP
{
    internal enum HTTPConnectionStates
    {
        Initial,
        Processing,
        Redirected,
        Upgraded,
        WaitForProtocolShutdown,
        WaitForRecycle,
        Free,
        AbortRequested,
        TimedOut,
        Closed
    }
}
