using System;
using System.Collections.Generic;
using BestHTTP;

using UnityEngine;

#if NETFX_CORE && !UNITY_EDITOR
#endif

namespace BestHTTP
{
    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);

    /// <summary>
    /// Called when the body of a POST or PUT is sent to the server.
    /// </summary>
    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    /// <summary>
    /// Called just before sending the headers of a request.
    /// </summary>
    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);

    /// <summary>
    /// Called when a request have to be redirected.
    /// Parameters are: originalRequest, current response, new redirectUri
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);

    /// <summary>
    /// All server responses are routed down to HTTPRequest's this delegate.
    /// </summary>
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    /// <summary>
    /// Delegate to enumerate over all the headers in the sent request.
    /// </summary>
    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);
}
