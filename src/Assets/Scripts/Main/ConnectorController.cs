/*
 * Sends HTTP requests to the game server through BestHTTP as a lazily created singleton. Each of
 * the three public senders builds a request for the base URL plus a service name, sets a
 * two-second connect timeout, disables caching and keep-alive, and adds a bearer token when
 * AuthController holds one. It then passes the request to SendRequests, which tracks requests by
 * service name, so a new call to a service aborts the one still pending for it. Each response is
 * wrapped in a ConnectionHelper and handed to the caller's callback.
 */
using System;
using BestHTTP;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Main
{
    public sealed class ConnectorController
    {
        /// <summary>
        /// Volatile, together with the double check in Instance, lets threads skip the lock once
        /// the instance exists.
        /// </summary>
        private static volatile ConnectorController instance;
        private static object syncRoot = new object();

        /// <summary>
        /// Holds at most one pending request per service name.
        /// </summary>
        Dictionary<string, HTTPRequest> Connections;
        bool _IsConnected;

        /// <summary>
        /// Read on every request, so a change to the environment variable applies to the next call.
        /// </summary>
        string _URL => Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "https://numbergame.example/api";

        private ConnectorController()
        {
            Connections = new Dictionary<string, HTTPRequest>();

        }

        public static ConnectorController Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        if (instance == null)
                        {
                            instance = new ConnectorController();
                        }
                    }
                }

                return instance;
            }
        }

        void SendRequests(string identifier, HTTPRequest request)
        {

            // The earlier request must be removed before Add, which throws on an existing key.
            if (Connections.ContainsKey(identifier))
            {
                HTTPRequest preRequest;
                if (Connections.TryGetValue(identifier, out preRequest))
                {
                    preRequest.Abort();
                    Connections.Remove(identifier);
                }
            }
            Connections.Add(identifier, request);

         
            request.Send();
        }

        ConnectionHelper ReceiveResponse(string identifier, HTTPRequest request, HTTPResponse response)
        {
            var connection = new ConnectionHelper(identifier, request, response);
            // The entry is dropped when its own response arrives, so the next call under that
            // name starts fresh; a replaced request's late answer leaves the new entry.
            HTTPRequest pending;
            if (Connections.TryGetValue(identifier, out pending) && pending == request)
            {
                Connections.Remove(identifier);
            }

            return connection;
        }

        #region public Avaiable Functions

        public void KillAll()
        {
            foreach (var connection in Connections)
            {
                var req = connection.Value;
                // Detaching the callback first keeps aborted requests from reporting back to
                // callers; the entries stay in Connections until a new request for the same
                // service replaces them.
                req.Callback -= req.Callback;
                req.Abort();
            }

        }

        public void PostRequest(string serviceUrl, Dictionary<string, string> postData, Action<ConnectionHelper> callback)
        {


            // The callback runs through ReceiveResponse, so the tracking entry is cleared before
            // the caller sees the result.
            var request = new HTTPRequest(new Uri(_URL + "/" + serviceUrl), HTTPMethods.Post, (req, resp) =>
            {
                callback(ReceiveResponse(serviceUrl, req, resp));
            });
            request.ConnectTimeout = TimeSpan.FromSeconds(2);
            request.DisableCache = true;
            request.IsKeepAlive = false;
            // The body is the form fields below.
            request.AddHeader("Content-Type", "application/x-www-form-urlencoded");
            request.AddHeader("Accept", "application/json");

            // May read the token from saved data when none is held yet.
            if (AuthController.IsAuthentificated())
            {
                request.AddHeader("Authorization", "Bearer " + AuthController.Token);
            }
            foreach (var item in postData)
            {
                request.AddField(item.Key, item.Value);
            }

            SendRequests(serviceUrl, request);
        }

        /// <summary>
        /// Builds key=value pairs joined by "&amp;", so {a:1, b:2} gives "?a=1&amp;b=2" and an
        /// empty dictionary leaves a bare "?". Keys and values are escaped.
        /// </summary>
        public void GetRequest(string serviceUrl, Dictionary<string, string> getData, Action<ConnectionHelper> callback)
        {
            var uri = String.Empty;
            var count = getData.Count;
            var position = 1;

            foreach (var item in getData)
            {
                uri += Uri.EscapeDataString(item.Key) + "=" + Uri.EscapeDataString(item.Value);
                // position counts the pairs written, so every pair but the last gets a trailing
                // ampersand; with two pairs, 2 > 1 adds one after the first and 2 > 2 adds none
                // after the second.
                if (count > position)
                {
                    uri += "&";
                }
                position++;
            }
            var request = new HTTPRequest(new Uri(_URL + "/" + serviceUrl + "?" + uri), HTTPMethods.Get, (req, resp) =>
            {
                callback(ReceiveResponse(serviceUrl, req, resp));
            });

            request.ConnectTimeout = TimeSpan.FromSeconds(2);
            request.AddHeader("Accept", "application/json");
            request.DisableCache = true;
            request.IsKeepAlive = false;

            if (AuthController.IsAuthentificated())
            {
                request.AddHeader("Authorization", "Bearer " + AuthController.Token);
            }

            SendRequests(serviceUrl, request);
        }

        public void JsonRequest(string serviceUrl, string jsonString, Action<ConnectionHelper> callback)
        {

            var request = new HTTPRequest(new Uri(_URL + "/" + serviceUrl), HTTPMethods.Post, (req, resp) =>
             {
                 callback(ReceiveResponse(serviceUrl, req, resp));
             });

            request.ConnectTimeout = TimeSpan.FromSeconds(2);
            request.DisableCache = true;
            request.IsKeepAlive = false;
            request.AddHeader("Content-Type", "application/json");
            request.AddHeader("Accept", "application/json");

            if (AuthController.IsAuthentificated())
            {
                request.AddHeader("Authorization", "Bearer " + AuthController.Token);
            }

            // The JSON text is sent as its UTF-8 bytes with no further encoding.
            request.RawData = Encoding.UTF8.GetBytes(jsonString);

            SendRequests(serviceUrl, request);


        }

        #endregion

    }
}
