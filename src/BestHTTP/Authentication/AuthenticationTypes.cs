/*
 * Names the HTTP authentication schemes: Basic, Digest, or not yet known.
 */
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown,
        Basic,
        Digest,
    }
}
