/*
 * Callback signature that receives a connection being recycled.
 */
namespace BestHTTP
{
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);
}
