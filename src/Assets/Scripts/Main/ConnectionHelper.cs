/*
 * Turns a finished BestHTTP request and its response into a Successful flag and a short
 * ErrorMessage, which callers such as AuthController check. InitConnection, run by the
 * constructor, first judges the request state and then, when a response exists, the HTTP status
 * code. The status step can only clear Successful, never set it, so a Finished request answered
 * with 401 ends unsuccessful with ErrorMessage unauthorized.
 */
using BestHTTP;
using UnityEngine;

namespace Assets.Scripts.Main
{
    public class ConnectionHelper
    {
        public string Identifier;
        /// <summary>
        /// Stays false for any request state not listed in InitConnection.
        /// </summary>
        public bool Successful;
        public HTTPRequest Request;
        public HTTPResponse Response;

        //HTTP ERRORS
        const int HTTP_BAD_REQUEST = 400;
        const int HTTP_UNAUTHORIZED = 401;
        const int HTTP_FORBIDDEN = 403;
        const int HTTP_NOTFOUND = 404;

        /// <summary>
        /// Null on success; callers compare the exact strings, such as unauthorized.
        /// </summary>
        public string ErrorMessage;

        public ConnectionHelper(string identifier, HTTPRequest request, HTTPResponse response)
        {
            Identifier = identifier;
            Request = request;
            Response = response;

            InitConnection();
        }

        public void InitConnection()
        {
            // Only Finished sets Successful; each listed failing state also gets a matching
            // ErrorMessage.
            switch (Request.State)
            {
                // The request finished without any problem.
                case HTTPRequestStates.Finished:
                    Successful = true;
                    break;
                // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
                case HTTPRequestStates.Error:
                    Debug.LogError(Identifier + " Request Finished with Error! " + (Request.Exception != null ? Request.Exception.Message + "\n" + Request.Exception.StackTrace : "No Exception"));
                    Successful = false;
                    ErrorMessage = "Error";
                    break;
                // The request aborted, initiated by the user.
                case HTTPRequestStates.Aborted:
                    Debug.LogWarning(Identifier + " Request Aborted!");
                    ErrorMessage = "Aborted";
                    Successful = false;
                    break;
                case HTTPRequestStates.ConnectionTimedOut:
                    Debug.LogError(Identifier + " connection Timed Out!");
                    ErrorMessage = "ConnectionTimedOut";
                    Successful = false;
                    break;
                // The request didn't finished in the given time.
                case HTTPRequestStates.TimedOut:
                    Debug.LogError(Identifier + " processing the Request Timed Out!");
                    ErrorMessage = "TimedOut";
                    Successful = false;
                    break;

            }

            // With no response, the state result alone decides.
            if (Response != null)
            {
                switch (Response.StatusCode)
                {
                    // The listed 2xx codes keep the state result unchanged.
                    case 200: //HTTP_OK
                    case 201: //HTTP_CREATED
                    case 202: //HTTP_ACCEPTED
                    case 203: //HTTP_NON_AUTHORITATIVE
                    case 204: //HTTP_NO_CONTENT
                    case 205: //HTTP_RESET
                    case 206: //HTTP_PARTIAL
                    case 207: //WebDAV Multi-Status
                    case 208: //WebDAV alreadyreported
                    case 226: //HTTP_IM_USED
                        break;

                    // This exact message makes AuthController drop its token and authenticate
                    // again.
                    case HTTP_UNAUTHORIZED:
                        Debug.LogError(Identifier + " unauthorized status code");
                        ErrorMessage = "unauthorized";
                        Successful = false;
                        break;

                    case HTTP_BAD_REQUEST:
                        Debug.LogError(Identifier + " bad request status code");
                        ErrorMessage = "bad request";
                        Successful = false;
                        break;

                    case HTTP_FORBIDDEN:
                        Debug.LogError(Identifier + " forbitten status code");
                        ErrorMessage = "forbitten";
                        Successful = false;
                        break;

                    case HTTP_NOTFOUND:
                        Debug.LogError(Identifier + " not found status code");
                        ErrorMessage = "not found";
                        Successful = false;
                        break;

                    // Any other code fails, including unlisted 2xx codes such as 209 and server
                    // errors such as 500; 500 gives the message something goes wrong Status
                    // Code:500.
                    default:
                        Debug.LogError(Identifier + " not found status code" + Response.StatusCode);
                        ErrorMessage = "something goes wrong Status Code:" + Response.StatusCode;
                        Successful = false;
                        break;
                }
            }
        }
    }
}
