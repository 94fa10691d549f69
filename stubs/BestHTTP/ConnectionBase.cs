// Stands in for BestHTTP's ConnectionBase, named only by HTTPConnectionDelegates.cs.
namespace BestHTTP
{
    public abstract class ConnectionBase
    {
    }
}
