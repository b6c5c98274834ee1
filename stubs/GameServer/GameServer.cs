// Stands in for the game's server, which is not rebuilt: a plain HTTP program that answers the
// requests the game's client code makes (src/Core/Network/Requests/**, the Christmas add-on's
// XmasNetwork), with the HTTP codes their status tables read and the JSON fields their callers
// read. Its state is kept in memory, and every answer is computed from what clients sent:
// accounts (a profile per client id), the saves they post, follows, likes, social links and the
// friend lists posted after a social sign-in, help requests, mailboxes and Christmas gifts.
// No request or answer is signed or encrypted; there is no login token (the client id in the
// path is the only identity). A profile with no social network linked is sent with the network
// "Error" (the client's mark for none) and its profile id as its network id; its name is
// "Player" and the start of its profile id until a social link names it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace MyGym.Server
{
    public sealed class GameServer : IDisposable
    {
        /// <summary>The lowest app version served (the engine stand-in's Application.version is 1.0.0).</summary>
        private const string LowestServedVersion = "1.0";

        /// <summary>How long a list of suggested players stands before the client asks again.</summary>
        private const int SuggestionsLifetimeSeconds = 600;

        private const int LeaderboardPage = 20;

        /// <summary>The premade character's profile (the client's Player.LinaProfileId): her gym is built into the client, her likes and gifts are kept here.</summary>
        private const string PremadeProfileId = "598dd5e2db2900148a31e5a0";

        private readonly HttpListener listener = new HttpListener();
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        private readonly Dictionary<string, Profile> profiles = new Dictionary<string, Profile>();
        private Task serving;
        private int lastMessage;

        public GameServer(string address)
        {
            Address = address.TrimEnd('/');
            listener.Prefixes.Add(Address + "/");
            profiles[PremadeProfileId] = new Profile(PremadeProfileId) { Name = "Lina" };
        }

        /// <summary>The first host of the game's network settings (Resources/Settings/NetworkCoreSettings.json).</summary>
        public static string SettingsAddress
        {
            get
            {
                var path = Path.Combine(AppContext.BaseDirectory, "Resources", "Settings", "NetworkCoreSettings.json");
                return (string) JsonNode.Parse(File.ReadAllText(path))["hosts"][0];
            }
        }

        public string Address { get; }

        /// <summary>Told of each request and its answer's code, when set.</summary>
        public Action<string> Log { get; set; }

        public void Start()
        {
            listener.Start();
            serving = Task.Run(Serve);
        }

        public void Dispose()
        {
            listener.Close();
            serving?.Wait();
        }

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }

                try
                {
                    Answer(context);
                }
                catch (Exception e) when (e is HttpListenerException || e is IOException)
                {
                    Log?.Invoke("The client went away: " + e.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            // Paths written with a leading "/" arrive with a double slash: empty parts are dropped.
            var path = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            // Requests are answered one at a time, so the state needs no lock.
            Reply reply;
            try
            {
                reply = Route(request.HttpMethod, path, body);
            }
            catch (Exception e) when (e is System.Text.Json.JsonException || e is FormatException || e is InvalidOperationException || e is NullReferenceException)
            {
                // A body or path part that is not what the route reads.
                reply = new Reply(400, e.Message);
            }

            Log?.Invoke($"{request.HttpMethod} /{string.Join("/", path)} -> {reply.Code}");
            var response = context.Response;
            response.StatusCode = reply.Code;
            var data = Encoding.UTF8.GetBytes(reply.Body ?? string.Empty);
            response.ContentType = reply.IsJson ? "application/json" : "text/plain";
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        private Reply Route(string method, string[] path, string body)
        {
            bool get = method == "GET";
            string At(int i) => i < path.Length ? path[i] : null;

            if (path.Length == 1 && path[0] == "data" && get)
            {
                return Boot();
            }

            if (At(0) != "api")
            {
                return NotFound;
            }

            switch (At(1))
            {
                case "login" when path.Length == 3 && !get:
                    return Login(path[2]);
                case "profile" when path.Length == 3 && get:
                    return GetSave(path[2]);
                case "profile" when path.Length == 3:
                    return PostSave(path[2], body);
                case "profile" when path.Length == 4 && path[2] == "friend" && get:
                    return FriendSave(path[3]);
                case "profile" when path.Length == 4 && path[2] == "revoke" && !get:
                    return RevokeConsent(path[3]);
                case "profile" when path.Length == 4 && path[2] == "delete" && !get:
                    return DeleteAccount(path[3]);
                case "friends" when path.Length == 3 && get:
                    return Friends(path[2]);
                case "friends" when path.Length == 3:
                    return PostFriends(path[2], body);
                case "followers" when path.Length == 4 && path[2] == "find" && get:
                    return Suggestions(path[3]);
                case "followers" when path.Length == 5 && (path[2] == "follow" || path[2] == "unfollow") && !get:
                    return Follow(path[3], path[4], path[2] == "follow");
                case "social" when path.Length == 5 && get:
                    return SocialStatus(path[2], path[3], path[4], body);
                case "social" when path.Length == 6 && !get:
                    return Social(path[2], path[3], path[4], path[5], body);
                case "likes" when path.Length == 4 && get:
                    return Likes(path[2], path[3], false);
                case "like" when path.Length == 4 && !get:
                    return Likes(path[2], path[3], true);
                case "leaderboard" when path.Length == 4 && get:
                    return Leaderboard(path[2], path[3], body);
                case "mailbox" when path.Length == 3 && get:
                    return Mailbox(Find(path[2])?.Mailbox, body);
                case "mailbox" when path.Length == 4 && path[2] == "public" && get:
                    return Mailbox(profiles.GetValueOrDefault(path[3])?.PublicMailbox, body);
                case "mailbox" when path.Length == 5 && path[4] == "remove" && !get:
                    return RemoveMessage(path[2], path[3]);
                case "help" when path.Length == 6 && path[3] == "request" && path[4] == "equip" && !get:
                    return AskForHelp(path[2], int.Parse(path[5]));
                case "help" when path.Length == 7 && path[4] == "provide" && path[5] == "equip" && !get:
                    return ProvideHelp(path[2], path[3], int.Parse(path[6]));
                case "verify" when path.Length == 3 && !get:
                    // No store is reachable to check a receipt against: verification fails.
                    return new Reply(204, null);
                case "admin" when path.Length == 3 && path[2] == "getcid" && !get:
                    return ClientIdOf(body);
                case "xmas" when path.Length == 5 && path[3] == "gift":
                    return Gift(path[2], path[4], !get);
            }

            return NotFound;
        }

        private static Reply NotFound => new Reply(404, null);

        private static Reply Json(JsonNode json, int code = 200) => new Reply(code, json.ToJsonString(), true);

        private Reply Boot()
        {
            return Json(new JsonObject
            {
                ["force_update_to"] = LowestServedVersion,
                ["servers"] = new JsonObject { ["default"] = Address },
                ["maintenance"] = false
            });
        }

        private Reply Login(string clientId)
        {
            var account = AccountOf(clientId);
            bool first = !account.LoggedIn;
            account.LoggedIn = true;
            return Json(new JsonObject { ["profile_id"] = account.Profile.Id, ["level"] = account.Profile.Level }, first ? 201 : 200);
        }

        private Reply GetSave(string clientId)
        {
            var profile = Find(clientId)?.Profile;
            if (profile?.Save == null)
            {
                return NotFound;
            }

            return Json(new JsonObject
            {
                ["save"] = profile.Save,
                ["client_time"] = profile.ClientTime,
                ["profile_saved"] = profile.Saved
            });
        }

        /// <summary>A save may come before the client's first login: its account is made then.</summary>
        private Reply PostSave(string clientId, string body)
        {
            var json = JsonNode.Parse(body);
            var save = (string) json["save"];
            var profile = AccountOf(clientId).Profile;
            profile.Store(save, Convert.FromBase64String(save));
            profile.ClientTime = json["client_time"]?.GetValue<DateTime>() ?? DateTime.UtcNow;
            return Json(new JsonObject { ["profile_saved"] = profile.Saved });
        }

        private Reply FriendSave(string profileId)
        {
            var save = profiles.GetValueOrDefault(profileId)?.Save;
            return save == null ? NotFound : new Reply(200, save);
        }

        /// <summary>The profile's personal data (its social links, name and posted friends) is forgotten.</summary>
        private Reply RevokeConsent(string clientId)
        {
            var profile = Find(clientId)?.Profile;
            if (profile == null)
            {
                return NotFound;
            }

            profile.Links.Clear();
            profile.FriendIds.Clear();
            profile.Name = null;
            return Json(new JsonObject());
        }

        private Reply DeleteAccount(string clientId)
        {
            var profile = Find(clientId)?.Profile;
            if (profile == null)
            {
                return NotFound;
            }

            profiles.Remove(profile.Id);
            foreach (var account in accounts.Values.Where(a => a.Profile == profile).ToList())
            {
                accounts.Remove(account.ClientId);
            }

            foreach (var other in profiles.Values)
            {
                other.Followees.Remove(profile.Id);
                other.LikedBy.Remove(profile.Id);
            }

            return Json(new JsonObject());
        }

        private Reply Friends(string clientId)
        {
            var me = Find(clientId)?.Profile;
            var friends = me == null ? new List<Profile>() : profiles.Values.Where(p => p != me && (IsFriend(me, p) || me.Followees.Contains(p.Id))).ToList();
            if (friends.Count == 0)
            {
                return NotFound;
            }

            var networks = new JsonArray(me.Links.Select(link => (JsonNode) new JsonObject
            {
                ["title_network"] = link.Key,
                ["id_network"] = link.Value,
                ["name"] = me.DisplayName
            }).ToArray());
            return Json(new JsonObject
            {
                ["friends"] = new JsonArray(friends.Select(p => FriendInfo(me, p)).ToArray()),
                ["networks"] = networks
            });
        }

        /// <summary>The ids of the player's friends in a social network (an empty list forgets them).</summary>
        private Reply PostFriends(string clientId, string body)
        {
            var me = Find(clientId)?.Profile;
            if (me == null)
            {
                return NotFound;
            }

            var json = JsonNode.Parse(body);
            me.FriendIds[(string) json["Network"]] = json["FriendIds"].AsArray().Select(id => (string) id).ToList();
            return Json(new JsonObject());
        }

        /// <summary>Every other profile that is not the player's friend or followee.</summary>
        private Reply Suggestions(string clientId)
        {
            var me = Find(clientId)?.Profile;
            if (me == null)
            {
                return NotFound;
            }

            var strangers = profiles.Values.Where(p => p != me && p.Save != null && !IsFriend(me, p) && !me.Followees.Contains(p.Id));
            return Json(new JsonObject
            {
                ["suggestions"] = new JsonArray(strangers.Select(p => FriendInfo(me, p)).ToArray()),
                ["seconds_till_expire"] = SuggestionsLifetimeSeconds
            });
        }

        private Reply Follow(string clientId, string profileId, bool follow)
        {
            var me = Find(clientId)?.Profile;
            if (me == null || !profiles.ContainsKey(profileId))
            {
                return NotFound;
            }

            if (follow)
            {
                me.Followees.Add(profileId);
            }
            else
            {
                me.Followees.Remove(profileId);
            }

            return Json(new JsonObject());
        }

        /// <summary>Whom the network id is linked to; with detailed=True, that profile's save too.</summary>
        private Reply SocialStatus(string clientId, string network, string networkId, string form)
        {
            if (Find(clientId) == null)
            {
                return NotFound;
            }

            var owner = LinkedTo(network, networkId);
            var detailed = form.Split('&').Contains("detailed=True");
            var status = new JsonObject { ["IsLinked"] = owner != null };
            if (owner != null)
            {
                status["Id"] = owner.Id;
            }

            if (owner?.Save != null && detailed)
            {
                status["RawSave"] = owner.Save;
            }

            return Json(status);
        }

        /// <summary>
        /// link: the network id is linked to the player's profile (one profile per network id);
        /// restore ("use cloud"): the client now plays the profile the id is linked to;
        /// relink ("use device"): the id is moved to the player's profile.
        /// </summary>
        private Reply Social(string action, string clientId, string network, string networkId, string body)
        {
            var account = Find(clientId);
            if (account == null)
            {
                return NotFound;
            }

            var owner = LinkedTo(network, networkId);
            switch (action)
            {
                case "link":
                    if (owner != null && owner != account.Profile)
                    {
                        return new Reply(409, "The network id is linked to another profile.");
                    }

                    account.Profile.Links[network] = networkId;
                    account.Profile.Name = (string) JsonNode.Parse(body)?["Name"] ?? account.Profile.Name;
                    return Json(new JsonObject());
                case "restore" when owner != null:
                    account.Profile = owner;
                    return Json(new JsonObject());
                case "relink":
                    owner?.Links.Remove(network);
                    account.Profile.Links[network] = networkId;
                    // The network's name goes with its link; a profile left with no link has none.
                    account.Profile.Name = owner?.Name ?? account.Profile.Name;
                    if (owner != null && owner.Links.Count == 0) owner.Name = null;
                    return Json(new JsonObject());
            }

            return NotFound;
        }

        private Reply Likes(string clientId, string profileId, bool toggle)
        {
            var me = Find(clientId)?.Profile;
            var gym = profiles.GetValueOrDefault(profileId);
            if (me == null || gym == null)
            {
                return NotFound;
            }

            if (toggle && !gym.LikedBy.Remove(me.Id))
            {
                gym.LikedBy.Add(me.Id);
            }

            return Json(new JsonObject { ["likes"] = gym.LikedBy.Count, ["liked"] = gym.LikedBy.Contains(me.Id) });
        }

        /// <summary>
        /// The profiles with a save, ranked by the fit points of their save, a page of 20 from
        /// startIndex (1 is the top); friends only: the player, his friends and followees.
        /// </summary>
        private Reply Leaderboard(string board, string clientId, string body)
        {
            var me = Find(clientId)?.Profile;
            if (me == null)
            {
                return new Reply(416, "No profile for this client.");
            }

            if (board != "fitpoints")
            {
                return NotFound;
            }

            var json = JsonNode.Parse(body);
            bool friendsOnly = json["friendsOnly"]?.GetValue<bool>() ?? false;
            int start = Math.Max(1, json["startIndex"]?.GetValue<int>() ?? 1);
            var ranked = profiles.Values
                .Where(p => p.Save != null && (!friendsOnly || p == me || IsFriend(me, p) || me.Followees.Contains(p.Id)))
                .OrderByDescending(p => p.FitPoints).ThenByDescending(p => p.Level).ThenBy(p => p.Id)
                .ToList();
            JsonObject Record(Profile p) => new JsonObject
            {
                ["index"] = ranked.IndexOf(p) + 1,
                ["level"] = p.Level,
                ["isFriend"] = IsFriend(me, p),
                ["isFollowee"] = me.Followees.Contains(p.Id),
                ["name"] = p.DisplayName,
                ["profileId"] = p.Id,
                ["score"] = p.FitPoints,
                ["SocialNetwork"] = p.Network,
                ["networkId"] = p.NetworkId
            };

            var answer = new JsonObject
            {
                ["records"] = new JsonArray(ranked.Skip(start - 1).Take(LeaderboardPage).Select(p => (JsonNode) Record(p)).ToArray()),
                ["hasMoreRecords"] = start - 1 + LeaderboardPage < ranked.Count
            };
            if (ranked.Contains(me))
            {
                answer["myRecord"] = Record(me);
            }

            return Json(answer);
        }

        /// <summary>The messages dated from the asked date on.</summary>
        private Reply Mailbox(List<JsonObject> mailbox, string body)
        {
            var from = string.IsNullOrEmpty(body) ? DateTime.MinValue : JsonNode.Parse(body)["date"]?.GetValue<DateTime>() ?? DateTime.MinValue;
            var messages = (mailbox ?? new List<JsonObject>()).Where(m => m["date"].GetValue<DateTime>() >= from.ToUniversalTime());
            return Json(new JsonObject { ["messages"] = new JsonArray(messages.Select(m => m.DeepClone()).ToArray()) });
        }

        private Reply RemoveMessage(string clientId, string messageId)
        {
            var removed = Find(clientId)?.Mailbox.RemoveAll(m => (string) m["id"] == messageId) ?? 0;
            return removed > 0 ? Json(new JsonObject()) : NotFound;
        }

        /// <summary>The equipment needs help (need_help to friends, an EquipmentBroken message in the public mailbox).</summary>
        private Reply AskForHelp(string clientId, int equipmentId)
        {
            var account = Find(clientId);
            if (account == null)
            {
                return NotFound;
            }

            account.Profile.HelpAskedBy[equipmentId] = clientId;
            account.Profile.PublicMailbox.RemoveAll(m => (int) m["equipment_id"] == equipmentId);
            account.Profile.PublicMailbox.Add(Message("EquipmentBroken", new JsonObject { ["equipment_id"] = equipmentId }));
            return Json(new JsonObject());
        }

        /// <summary>Help given to an equipment that needs it: the asker's mailbox gets an EquipmentFixed message.</summary>
        private Reply ProvideHelp(string clientId, string profileId, int equipmentId)
        {
            var helper = Find(clientId)?.Profile;
            var friend = profiles.GetValueOrDefault(profileId);
            if (helper == null || friend == null || !friend.HelpAskedBy.Remove(equipmentId, out var askerId))
            {
                return NotFound;
            }

            friend.PublicMailbox.RemoveAll(m => (int) m["equipment_id"] == equipmentId);
            Find(askerId)?.Mailbox.Add(Message("EquipmentFixed", new JsonObject
            {
                ["equipment_id"] = equipmentId,
                ["helper_name"] = helper.DisplayName,
                ["helper_social_id"] = helper.NetworkId,
                ["helper_network"] = helper.Network,
                ["profile_id"] = helper.Id
            }));
            return Json(new JsonObject());
        }

        private Reply ClientIdOf(string body)
        {
            var profileId = (string) JsonNode.Parse(body)["pid"];
            var account = accounts.Values.FirstOrDefault(a => a.Profile.Id == profileId);
            return account == null ? NotFound : Json(new JsonObject { ["cid"] = account.ClientId });
        }

        /// <summary>One gift a day (UTC) from a player to a friend, sent to the friend's mailboxes.</summary>
        private Reply Gift(string clientId, string profileId, bool give)
        {
            var me = Find(clientId)?.Profile;
            var friend = profiles.GetValueOrDefault(profileId);
            if (me == null || friend == null)
            {
                return NotFound;
            }

            bool givenToday = me.GiftsGiven.TryGetValue(profileId, out var day) && day == DateTime.UtcNow.Date;
            if (!give)
            {
                return Json(new JsonObject { ["status"] = givenToday ? "AlreadyGivenToday" : "CanGive" });
            }

            if (givenToday)
            {
                return new Reply(409, "Already given today.");
            }

            me.GiftsGiven[profileId] = DateTime.UtcNow.Date;
            foreach (var account in accounts.Values.Where(a => a.Profile == friend))
            {
                account.Mailbox.Add(Message("ChristmasGift", new JsonObject
                {
                    ["sender_name"] = me.DisplayName,
                    ["sender_social_id"] = me.NetworkId,
                    ["sender_network"] = me.Network
                }));
            }

            return Json(new JsonObject());
        }

        private JsonObject Message(string type, JsonObject fields)
        {
            fields["type"] = type;
            fields["id"] = (++lastMessage).ToString();
            fields["date"] = DateTime.UtcNow;
            return fields;
        }

        private JsonNode FriendInfo(Profile me, Profile p)
        {
            return new JsonObject
            {
                ["profile_id"] = p.Id,
                ["title_network"] = p.Network,
                ["id_network"] = p.NetworkId,
                ["name"] = p.DisplayName,
                ["level"] = p.Level,
                ["is_friend"] = IsFriend(me, p),
                ["is_followee"] = me.Followees.Contains(p.Id),
                ["need_help"] = p.HelpAskedBy.Count > 0
            };
        }

        /// <summary>Friends in a social network: one's posted friend ids hold the other's linked id.</summary>
        private static bool IsFriend(Profile a, Profile b)
        {
            bool Lists(Profile x, Profile y) => x.FriendIds.Any(f => y.Links.TryGetValue(f.Key, out var id) && f.Value.Contains(id));
            return Lists(a, b) || Lists(b, a);
        }

        private Profile LinkedTo(string network, string networkId)
        {
            return profiles.Values.FirstOrDefault(p => p.Links.TryGetValue(network, out var id) && id == networkId);
        }

        private Account Find(string clientId) => accounts.GetValueOrDefault(clientId);

        /// <summary>The client's account, made with a new profile on its first request.</summary>
        private Account AccountOf(string clientId)
        {
            if (!accounts.TryGetValue(clientId, out var account))
            {
                var profile = new Profile(Guid.NewGuid().ToString("N").Substring(0, 24));
                profiles[profile.Id] = profile;
                accounts[clientId] = account = new Account { ClientId = clientId, Profile = profile };
            }

            return account;
        }

        private readonly struct Reply
        {
            public Reply(int code, string body, bool isJson = false)
            {
                Code = code;
                Body = body;
                IsJson = isJson;
            }

            public int Code { get; }

            public string Body { get; }

            public bool IsJson { get; }
        }

        private sealed class Account
        {
            public string ClientId;
            public Profile Profile;
            public bool LoggedIn;
            public readonly List<JsonObject> Mailbox = new List<JsonObject>();
        }

        private sealed class Profile
        {
            public readonly string Id;
            public string Name;
            public string Save;
            public DateTime ClientTime;
            public DateTime Saved;
            public int Level;
            public int FitPoints;
            public readonly Dictionary<string, string> Links = new Dictionary<string, string>();
            public readonly Dictionary<string, List<string>> FriendIds = new Dictionary<string, List<string>>();
            public readonly HashSet<string> Followees = new HashSet<string>();
            public readonly HashSet<string> LikedBy = new HashSet<string>();
            public readonly Dictionary<int, string> HelpAskedBy = new Dictionary<int, string>();
            public readonly Dictionary<string, DateTime> GiftsGiven = new Dictionary<string, DateTime>();
            public readonly List<JsonObject> PublicMailbox = new List<JsonObject>();

            public Profile(string id)
            {
                Id = id;
            }

            public string DisplayName => Name ?? "Player " + Id.Substring(0, 6);

            public string Network => Links.Keys.FirstOrDefault() ?? "Error";

            public string NetworkId => Links.Values.FirstOrDefault() ?? Id;

            /// <summary>The save is base64 of the game's save JSON in UTF-16; its player profile holds the level and fit points.</summary>
            public void Store(string save, byte[] packed)
            {
                var data = JsonNode.Parse(Encoding.Unicode.GetString(packed))?["PlayerProfile"]?["data"];
                Save = save;
                Saved = DateTime.UtcNow;
                Level = data?["level"]?.GetValue<int>() ?? 0;
                FitPoints = data?["fitPoints"]?.GetValue<int>() ?? 0;
            }
        }
    }
}
