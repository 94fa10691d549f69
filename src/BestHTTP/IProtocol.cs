/*
 * Contract for a protocol running on a connection: it reports whether it is closed and processes
 * its events.
 */
namespace BestHTTP
{
    public interface IProtocol
    {
        bool IsClosed { get; }
        void HandleEvents();
    }
}
