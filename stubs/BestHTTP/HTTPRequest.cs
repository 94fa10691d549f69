// Stands in for BestHTTP's HTTPRequest: sends through System.Net.Http.HttpClient and delivers the
// callback on the engine's main thread (the frame loop), as the library does.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPRequest
    {
        readonly Uri _Uri;
        readonly HTTPMethods _Method;
        readonly List<KeyValuePair<string, string>> _Headers = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, string>> _Fields = new List<KeyValuePair<string, string>>();
        CancellationTokenSource _Cancel;
        volatile bool _ConnectTimedOut;

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            _Uri = uri;
            _Method = methodType;
            Callback = callback;
            ConnectTimeout = TimeSpan.FromSeconds(20);
            IsKeepAlive = true;
            State = HTTPRequestStates.Initial;
        }

        public OnRequestFinishedDelegate Callback { get; set; }

        /// <summary>
        /// Longest wait for the connection; past it the request ends in ConnectionTimedOut.
        /// </summary>
        public TimeSpan ConnectTimeout { get; set; }

        /// <summary>
        /// Kept for the callers; HttpClient keeps no cache.
        /// </summary>
        public bool DisableCache { get; set; }

        public bool IsKeepAlive { get; set; }

        /// <summary>
        /// The body, sent when no form field was added.
        /// </summary>
        public byte[] RawData { get; set; }

        /// <summary>
        /// Set on the main thread just before the callback runs.
        /// </summary>
        public HTTPRequestStates State { get; private set; }

        public Exception Exception { get; private set; }

        public void AddHeader(string name, string value)
        {
            _Headers.Add(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// Form fields are sent as application/x-www-form-urlencoded, replacing any Content-Type header.
        /// </summary>
        public void AddField(string fieldName, string value)
        {
            _Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void Send()
        {
            State = HTTPRequestStates.Processing;
            _Cancel = new CancellationTokenSource();
            Task.Run(SendAsync);
        }

        /// <summary>
        /// The callback still runs, with the state Aborted.
        /// </summary>
        public void Abort()
        {
            if (_Cancel != null)
            {
                _Cancel.Cancel();
            }
        }

        async Task SendAsync()
        {
            var state = HTTPRequestStates.Finished;
            HTTPResponse response = null;
            Exception error = null;
            try
            {
                // Unlike BestHTTP, whose request Timeout ends a request after 60 seconds by
                // default, this stub sets no overall limit, so once connected only Abort ends a
                // stalled request.
                using (var handler = new SocketsHttpHandler { UseCookies = false, ConnectCallback = ConnectAsync })
                using (var client = new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan })
                using (var message = CreateMessage())
                using (var answer = await client.SendAsync(message, _Cancel.Token))
                {
                    response = new HTTPResponse((int)answer.StatusCode, await answer.Content.ReadAsByteArrayAsync(_Cancel.Token));
                }
            }
            catch (Exception e)
            {
                state = _Cancel.IsCancellationRequested ? HTTPRequestStates.Aborted
                    : _ConnectTimedOut ? HTTPRequestStates.ConnectionTimedOut
                    : HTTPRequestStates.Error;
                error = state == HTTPRequestStates.Error ? e : null;
            }
            EngineHost.RunOnMainThread(() =>
            {
                State = state;
                Exception = error;
                if (Callback != null)
                {
                    Callback(this, response);
                }
            });
        }

        async ValueTask<System.IO.Stream> ConnectAsync(SocketsHttpConnectionContext context, CancellationToken token)
        {
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp) { NoDelay = true };
            using (var timeout = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                timeout.CancelAfter(ConnectTimeout);
                try
                {
                    await socket.ConnectAsync(context.DnsEndPoint, timeout.Token);
                }
                catch
                {
                    _ConnectTimedOut = timeout.IsCancellationRequested && !token.IsCancellationRequested;
                    socket.Dispose();
                    throw;
                }
            }
            return new NetworkStream(socket, true);
        }

        HttpRequestMessage CreateMessage()
        {
            var message = new HttpRequestMessage(new HttpMethod(_Method.ToString().ToUpperInvariant()), _Uri);
            message.Headers.ConnectionClose = !IsKeepAlive;
            if (_Fields.Count > 0)
            {
                message.Content = new FormUrlEncodedContent(_Fields);
            }
            else if (RawData != null)
            {
                message.Content = new ByteArrayContent(RawData);
            }
            foreach (var header in _Headers)
            {
                // Content headers (Content-Type) go on the raw body; a form sets its own.
                if (!message.Headers.TryAddWithoutValidation(header.Key, header.Value) && message.Content != null && _Fields.Count == 0)
                {
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return message;
        }
    }
}
