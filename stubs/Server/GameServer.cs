// Stand-in for the game's server: plain, in memory, an HttpListener on 127.0.0.1 answering the
// services the client calls (Main/ConnectorController.cs, Main/AuthController.cs, Model/User.cs,
// Main/SaveGameController.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace Server
{
    /// <summary>
    /// Players, tokens and friendships live in memory only. The service name is the last segment of
    /// the path, so any base path (e.g. "/api") works. Every service except signup and signin needs
    /// "Authorization: Bearer token" and answers 401 for an unknown token.
    /// </summary>
    public class GameServer
    {
        const string IdChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        class Player
        {
            public string Identifier;
            public string Name;
            public string Avatar;
            public int Version;
            public int MedalsBronze;
            public int MedalsSilver;
            public int MedalsGold;
            public string SocialId;
            public string EMail;
            public HashSet<string> Friends = new HashSet<string>();
            /// <summary>Identifiers of the players who invited this one.</summary>
            public HashSet<string> InvitedBy = new HashSet<string>();
        }

        readonly object _Lock = new object();
        readonly Dictionary<string, Player> _Players = new Dictionary<string, Player>();
        readonly Dictionary<string, Player> _Tokens = new Dictionary<string, Player>();
        readonly Random _Random = new Random();
        HttpListener _Listener;

        public int Port { get; private set; }

        /// <summary>The URL to put in GAME_SERVER_URL.</summary>
        public string BaseUrl
        {
            get { return "http://127.0.0.1:" + Port + "/api"; }
        }

        /// <summary>
        /// Listens on 127.0.0.1:port; port 0 picks a free one.
        /// </summary>
        public void Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            _Listener = new HttpListener();
            _Listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            _Listener.Start();
            Task.Run(Listen);
        }

        public void Stop()
        {
            _Listener.Close();
        }

        void Listen()
        {
            while (_Listener.IsListening)
            {
                try
                {
                    var context = _Listener.GetContext();
                    int status;
                    string answer = null;
                    lock (_Lock)
                    {
                        try
                        {
                            status = Handle(context.Request, out answer);
                        }
                        catch (JsonException)
                        {
                            status = 400;
                        }
                    }
                    var bytes = Encoding.UTF8.GetBytes(answer ?? "");
                    context.Response.StatusCode = status;
                    context.Response.ContentType = "application/json";
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // A request the listener already refused (e.g. 411) or a stopped listener.
                }
            }
        }

        int Handle(HttpListenerRequest request, out string answer)
        {
            var service = request.Url.AbsolutePath.TrimEnd('/').Split('/').Last();
            var body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd().Trim();
            var fields = HttpUtility.ParseQueryString(request.Url.Query);
            JsonElement json = default(JsonElement);
            if (body.StartsWith("{") || body.StartsWith("["))
            {
                json = JsonDocument.Parse(body).RootElement;
            }
            else
            {
                fields.Add(HttpUtility.ParseQueryString(body));
            }
            answer = null;

            if (service == "signup")
            {
                var id = Text(json, "Identifier");
                if (id == null || !Regex.IsMatch(id, "^[0-9A-Z]{3}-[0-9A-Z]{3}-[0-9A-Z]{3}$"))
                {
                    id = NewIdentifier();
                }
                if (!_Players.ContainsKey(id))
                {
                    _Players[id] = new Player { Identifier = id };
                }
                answer = NewToken(_Players[id]);
                return 200;
            }
            if (service == "signin")
            {
                Player known;
                if (!_Players.TryGetValue(Text(json, "Identifier") ?? "", out known))
                {
                    answer = JsonSerializer.Serialize(new { error = "unknown player" });
                    return 404;
                }
                answer = NewToken(known);
                return 200;
            }

            var auth = request.Headers["Authorization"] ?? "";
            Player me;
            if (!auth.StartsWith("Bearer ") || !_Tokens.TryGetValue(auth.Substring(7), out me))
            {
                return 401;
            }
            if (service == "token")
            {
                _Tokens.Remove(auth.Substring(7));
                answer = NewToken(me);
                return 200;
            }
            if (service == "saveUser")
            {
                me.Name = Text(json, "Name");
                me.Avatar = Text(json, "Avatar");
                me.Version++;
                answer = Answer(me, false);
                return 200;
            }
            if (service == "saveLevels")
            {
                var levels = json.ValueKind == JsonValueKind.Array ? json.EnumerateArray().ToList() : new List<JsonElement>();
                me.MedalsBronze = levels.Count(l => Flag(l, "HasBronze"));
                me.MedalsSilver = levels.Count(l => Flag(l, "HasSilver"));
                me.MedalsGold = levels.Count(l => Flag(l, "HasGold"));
                me.Version++;
                answer = Answer(me, false);
                return 200;
            }
            if (service == "facebookLogin")
            {
                // The social network's account is kept on the player; without one it is not linked.
                me.SocialId = fields["FBUserId"];
                me.EMail = fields["EMail"];
                answer = string.IsNullOrEmpty(me.SocialId) ? "false" : "true";
                return 200;
            }
            if (service == "friendList")
            {
                var list = me.Friends.Select(f => Answer(_Players[f], false))
                    .Concat(me.InvitedBy.Select(f => Answer(_Players[f], true)));
                answer = "[" + string.Join(",", list) + "]";
                return 200;
            }
            if (service == "friendInvitedList")
            {
                // Invated marks them pending for the add-friends list (UserEntry).
                var list = _Players.Values.Where(p => p.InvitedBy.Contains(me.Identifier)).Select(p => Answer(p, true));
                answer = "[" + string.Join(",", list) + "]";
                return 200;
            }

            Player other;
            _Players.TryGetValue(fields["Identifier"] ?? "", out other);
            if (service == "friendSearch")
            {
                answer = other == null ? "null" : Answer(other, false);
                return 200;
            }
            if (other == null || other == me)
            {
                return 404;
            }
            if (service == "friendInvitation")
            {
                if (!me.Friends.Contains(other.Identifier))
                {
                    other.InvitedBy.Add(me.Identifier);
                }
            }
            else if (service == "acceptFriendInvitation")
            {
                if (!me.InvitedBy.Remove(other.Identifier))
                {
                    return 404;
                }
                me.Friends.Add(other.Identifier);
                other.Friends.Add(me.Identifier);
            }
            else if (service == "deleteFriend")
            {
                me.Friends.Remove(other.Identifier);
                other.Friends.Remove(me.Identifier);
                me.InvitedBy.Remove(other.Identifier);
                other.InvitedBy.Remove(me.Identifier);
            }
            else
            {
                return 404;
            }
            answer = Answer(other, false);
            return 200;
        }

        static string Text(JsonElement json, string name)
        {
            JsonElement value;
            if (json.ValueKind == JsonValueKind.Object && json.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.String)
            {
                return value.GetString();
            }
            return null;
        }

        static bool Flag(JsonElement json, string name)
        {
            JsonElement value;
            return json.ValueKind == JsonValueKind.Object && json.TryGetProperty(name, out value) && value.ValueKind == JsonValueKind.True;
        }

        string NewIdentifier()
        {
            string id;
            do
            {
                id = string.Join("-", Enumerable.Range(0, 3).Select(g =>
                    new string(Enumerable.Range(0, 3).Select(c => IdChars[_Random.Next(IdChars.Length)]).ToArray())));
            }
            while (_Players.ContainsKey(id));
            return id;
        }

        string NewToken(Player player)
        {
            var token = Guid.NewGuid().ToString("N");
            _Tokens[token] = player;
            return JsonSerializer.Serialize(new { token });
        }

        /// <summary>
        /// A player as the client's User model reads it.
        /// </summary>
        static string Answer(Player player, bool invated)
        {
            return JsonSerializer.Serialize(new
            {
                player.Identifier,
                player.Name,
                player.Avatar,
                Invated = invated,
                player.MedalsBronze,
                player.MedalsSilver,
                player.MedalsGold,
                ServerVersion = player.Version.ToString()
            });
        }
    }
}
