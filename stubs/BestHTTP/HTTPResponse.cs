// Stands in for BestHTTP's HTTPResponse: the status code and body of an answer, whatever its status.
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        readonly byte[] _Data;

        internal HTTPResponse(int statusCode, byte[] data)
        {
            StatusCode = statusCode;
            _Data = data;
        }

        public int StatusCode { get; private set; }

        /// <summary>
        /// The body read as UTF-8 text.
        /// </summary>
        public string DataAsText
        {
            get
            {
                return Encoding.UTF8.GetString(_Data);
            }
        }
    }
}
