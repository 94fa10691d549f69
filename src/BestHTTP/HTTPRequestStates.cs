namespace BestHTTP
{
    /// <summary>
    /// Possible states of a HTTPRequest.
    /// </summary>
    public enum HTTPRequestStates
    {
        /// <summary>
        /// Initial state of the request.
        /// </summary>
        Initial,

        /// <summary>
        /// Request is queued.
        /// </summary>
        Queued,

        /// <summary>
        /// Request is being processed.
        /// </summary>
        Processing,

        /// <summary>
        /// Finished with success.
        /// </summary>
        Finished,

        /// <summary>
        /// Finished with an error.
        /// </summary>
        Error,

        /// <summary>
        /// Aborted by the client.
        /// </summary>
        Aborted,

        /// <summary>
        /// Connecting to the server timed out.
        /// </summary>
        ConnectionTimedOut,

        /// <summary>
        /// Processing of the request took too long and time out happened.
        /// </summary>
        TimedOut
    }
}
