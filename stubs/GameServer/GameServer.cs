// Stand-in for the game's backend server: answers the /api/... requests in-process, from a JSON file of stored data
// (environment GAME_SERVER_DATA; none: a new player with nothing stored). A POST stores its body under its path, so a
// later GET of that path returns it. No game rules: stored replies are given back as they are. Files it hosts outside
// /api/ (sale pictures) are given when the data file holds them under their path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;

namespace GameServer
{
    public static class Server
    {
        // The backend host the game's config names; WWW hands requests for it to this server.
        public static string Host = Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "mw.game-backend.example";

        private static JsonData store;

        public static bool Serves(Uri uri)
        {
            return string.Equals(uri.Host, Host, StringComparison.OrdinalIgnoreCase);
        }

        // Forgets what was stored in this run; the next request reads the data file again.
        public static void Reset()
        {
            store = null;
        }

        private static JsonData Store
        {
            get
            {
                if (store == null)
                {
                    string path = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
                    store = !string.IsNullOrEmpty(path) && File.Exists(path) ? JsonMapper.ToObject(File.ReadAllText(path)) : new JsonData();
                    store.SetJsonType(JsonType.Object);
                }
                return store;
            }
        }

        // The reply text for a request, or null with an error as a failed request would give.
        public static string Answer(Uri uri, byte[] postData, out string error)
        {
            error = null;
            string path = "/" + uri.AbsolutePath.TrimStart('/');
            if (!path.StartsWith("/api/", StringComparison.OrdinalIgnoreCase))
            {
                // A file the server hosts (a sale's picture) is given when the data file holds it.
                if (postData == null && Store.ContainsKey(path))
                {
                    return (string)Store[path];
                }
                error = "404 Not Found";
                return null;
            }
            if (postData != null)
            {
                string body = Encoding.UTF8.GetString(postData);
                Store[path] = Parse(body);
                return body;
            }
            if (path.StartsWith("/api/Authorization/EncLogin", StringComparison.OrdinalIgnoreCase))
            {
                return Ticket(uri.Query);
            }
            if (path == "/api/Session/GetBackendDateTime")
            {
                return DateTime.UtcNow.ToString("s");
            }
            if (Store.ContainsKey(path))
            {
                JsonData stored = Store[path];
                return stored.IsString ? (string)stored : stored.ToJson();
            }
            if (path == "/api/UserResource/GetUserResource")
            {
                return UserResource();
            }
            return Empty(path);
        }

        // The player's resources as last posted (SaveLives, SaveTypedGold, SaveKeys); a player who posted none has none,
        // with lives issued now. Boosters are given only as the data file holds them.
        private static string UserResource()
        {
            var lives = Stored("/api/UserResource/SaveLives");
            var gold = Stored("/api/UserResource/SaveTypedGold");
            var keys = Stored("/api/UserResource/SaveKeys");
            var resource = new JsonData();
            resource["LiveInfo"] = new JsonData();
            resource["LiveInfo"]["Lives"] = lives != null ? lives["Lives"] : new JsonData(0);
            resource["LiveInfo"]["LivesIssueDate"] = lives != null ? lives["LivesIssueDate"] : new JsonData(DateTime.UtcNow.ToString("s"));
            resource["PurchasedGold"] = gold != null ? gold["PurchasedGold"] : new JsonData(0);
            resource["Gold"] = gold != null ? gold["GivenGold"] : new JsonData(0);
            resource["KeysInfo"] = new JsonData();
            resource["KeysInfo"]["Keys"] = keys != null ? new JsonData(int.Parse(keys.ToString())) : new JsonData(0);
            resource["KeysInfo"]["KeySenders"] = new JsonData();
            resource["KeysInfo"]["KeySenders"].SetJsonType(JsonType.Array);
            resource["BoosterInfo"] = new JsonData();
            resource["BoosterInfo"].SetJsonType(JsonType.Object);
            return resource.ToJson();
        }

        private static JsonData Stored(string path)
        {
            return Store.ContainsKey(path) ? Store[path] : null;
        }

        // One ticket per login key, kept in the store so the same player gets the same ticket.
        private static string Ticket(string query)
        {
            string key = "/tickets" + query;
            if (!Store.ContainsKey(key))
            {
                Store[key] = Guid.NewGuid().ToString("N");
            }
            return (string)Store[key];
        }

        private static JsonData Parse(string body)
        {
            try
            {
                // A bare value (SaveKeys posts the number of keys) is kept as its text.
                JsonData data = JsonMapper.ToObject(body);
                return data.GetJsonType() != JsonType.None ? data : new JsonData(body);
            }
            catch (JsonException)
            {
                return new JsonData(body);
            }
        }

        // What the server holds for a player it knows nothing about: no lists, no objects, no text.
        private static string Empty(string path)
        {
            if (path.Contains("/Get") && (path.EndsWith("Progresses") || path.EndsWith("Results") || path.EndsWith("Position")
                || path.EndsWith("Messages") || path.Contains("HighScores") || path.EndsWith("BlockedLevels")))
            {
                return "[]";
            }
            if (path.EndsWith("/Settings/Get"))
            {
                return "{}";
            }
            return string.Empty;
        }
    }
}
