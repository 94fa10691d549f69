/*
 * Protocols a connection can carry: plain HTTP, WebSocket and Server-Sent Events.
 */
namespace BestHTTP
{
    public enum SupportedProtocols
    {
        Unknown,

        HTTP,

        WebSocket,

        ServerSentEvents
    }
}
