/*
 * Why a request is retried: not at all, to reconnect, or to authenticate with the server or a
 * proxy.
 */
namespace BestHTTP
{
    internal enum RetryCauses
    {
        None,
        Reconnect,
        Authenticate,
        ProxyAuthenticate
    }
}
