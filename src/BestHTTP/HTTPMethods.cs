/*
 * HTTP request verbs stored in a byte; Get is 0 and therefore the default.
 */
namespace BestHTTP
{
    public enum HTTPMethods : byte
    {
        Get,
        Head,
        Post,
        Put,
        Delete,
        Patch
    }
}
