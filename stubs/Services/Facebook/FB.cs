// Stand-in for the Facebook SDK's FB class: Init marks the SDK ready, login signs in one local user,
// and API answers the game's graph queries ("/me", POST "/me/scores", GET "/app/scores", "/{id}/picture")
// from the scores the game has posted. App invites complete without error. No network.
// As the SDK keeps the sign-in and the service the scores across starts, the signed-in user and the posted
// scores are kept in one file, Facebook.json, in the game's data folder (GAME_DATA_PATH).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Facebook.Unity
{
    /// <summary>
    /// Answers login, graph and invite calls locally, keeping one user's sign-in, permissions and
    /// posted scores in a JSON file found through State, which reloads it whenever the data folder
    /// path changes. Every change reads State first and then calls Save, which writes to the path
    /// State last set. Graph queries are split into path parts and matched by method and shape;
    /// picture queries need no sign-in, the others do.
    /// </summary>
    public static class FB
    {
        const string LocalUserId = "100000000000001";
        const string LocalUserName = "Local Player";
        const string LocalAppId = "local-app";

        class ScoreEntry
        {
            public string UserId;
            public string UserName;
            public long Score;
        }

        /// <summary>What is kept across starts.</summary>
        class Saved
        {
            public bool LoggedIn;
            public List<string> GrantedPermissions = new List<string>();
            public Dictionary<string, ScoreEntry> Scores = new Dictionary<string, ScoreEntry>();
        }

        static readonly JsonSerializerOptions s_saveOptions = new JsonSerializerOptions { IncludeFields = true };
        static string s_file;
        static Saved s_saved;

        /// <summary>The kept state of the data folder in use, read again when the folder changes.</summary>
        static Saved State
        {
            get
            {
                string file = Path.Combine(UnityEngine.Application.persistentDataPath, "Facebook.json");
                if (file != s_file)
                {
                    s_file = file;
                    s_saved = File.Exists(file) ? JsonSerializer.Deserialize<Saved>(File.ReadAllText(file), s_saveOptions) : new Saved();
                }
                return s_saved;
            }
        }

        static void Save()
        {
            File.WriteAllText(s_file, JsonSerializer.Serialize(s_saved, s_saveOptions));
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return State.LoggedIn; }
        }

        public static string AppId
        {
            get { return LocalAppId; }
        }

        /// <summary>
        /// Unlike the SDK, which reads the app id from its settings and calls onHideUnity when a
        /// Facebook screen covers the game, this stub marks itself ready at once, never calls
        /// onHideUnity and ignores authResponse.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        /// <summary>permissions: one comma-separated string, as the game passes them.</summary>
        public static void LogInWithPublishPermissions(string permissions, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        /// <summary>permissions: one comma-separated string, as the game passes them.</summary>
        public static void LogInWithReadPermissions(string permissions, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogOut()
        {
            Saved state = State;
            state.LoggedIn = false;
            state.GrantedPermissions.Clear();
            Save();
        }

        /// <summary>
        /// The SDK sends the query to the Graph API; here Answer builds the reply from the kept
        /// scores, and the callback runs before API returns.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Result result = Answer(query, method, formData);
            if (callback != null)
                callback(result);
        }

        public static class Mobile
        {
            /// <summary>
            /// The SDK opens an invite dialog; here no dialog appears and any call with a link
            /// reports didComplete true.
            /// </summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                Result result;
                if (appLinkUrl == null)
                {
                    result = Result.Failed("an app link is needed to invite friends");
                }
                else
                {
                    Dictionary<string, object> answer = new Dictionary<string, object>();
                    answer["didComplete"] = true;
                    result = Result.Succeeded(ToJson(answer));
                }

                if (callback != null)
                    callback(result);
            }
        }

        /// <summary>
        /// No login dialog is shown and the player cannot cancel, as in the SDK: once Init has run,
        /// every call signs in the one local user and grants each permission asked for, adding to
        /// those granted before.
        /// </summary>
        static void LogIn(string permissions, FacebookDelegate<ILoginResult> callback)
        {
            Result result;
            if (!IsInitialized)
            {
                result = Result.Failed("FB.Init has not been called");
            }
            else
            {
                Saved state = State;
                state.LoggedIn = true;
                if (permissions != null)
                {
                    foreach (string part in permissions.Split(','))
                    {
                        string permission = part.Trim();
                        if (permission.Length > 0 && !state.GrantedPermissions.Contains(permission))
                            state.GrantedPermissions.Add(permission);
                    }
                }
                Save();

                Dictionary<string, object> answer = new Dictionary<string, object>();
                answer["user_id"] = LocalUserId;
                answer["granted_permissions"] = new List<string>(state.GrantedPermissions);
                result = Result.Succeeded(ToJson(answer));
            }

            if (callback != null)
                callback(result);
        }

        static Result Answer(string query, HttpMethod method, IDictionary<string, string> formData)
        {
            if (!IsInitialized)
                return Result.Failed("FB.Init has not been called");
            if (string.IsNullOrEmpty(query))
                return Result.Failed("empty graph query");

            string path = query;
            string queryString = string.Empty;
            int mark = query.IndexOf('?');
            if (mark >= 0)
            {
                path = query.Substring(0, mark);
                queryString = query.Substring(mark + 1);
            }
            string[] parts = path.Trim('/').Split('/');

            if (method == HttpMethod.GET && parts.Length == 2 && parts[1] == "picture")
                return Picture(parts[0], queryString);

            if (!IsLoggedIn)
                return Result.Failed("no user is logged in");

            if (method == HttpMethod.GET && parts.Length == 1 && parts[0] == "me")
                return Result.Succeeded(ToJson(User(LocalUserId, LocalUserName)));

            if (method == HttpMethod.POST && parts.Length == 2 && parts[0] == "me" && parts[1] == "scores")
                return PostScore(formData);

            if (method == HttpMethod.GET && parts.Length == 2 && parts[0] == "app" && parts[1] == "scores")
                return AppScores(queryString);

            return Result.Failed("unsupported graph query: " + method + " " + query);
        }

        static Result PostScore(IDictionary<string, string> formData)
        {
            string text;
            long score;
            if (formData == null || !formData.TryGetValue("score", out text)
                || !long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out score))
            {
                return Result.Failed("a score is needed");
            }

            ScoreEntry entry = new ScoreEntry();
            entry.UserId = LocalUserId;
            entry.UserName = LocalUserName;
            entry.Score = score;
            State.Scores[LocalUserId] = entry;
            Save();

            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["success"] = true;
            return Result.Succeeded(ToJson(answer));
        }

        /// <summary>Every posted score, highest first, as {"data":[{"score":n,"user":{"id","name"}}]}.</summary>
        static Result AppScores(string queryString)
        {
            List<ScoreEntry> entries = new List<ScoreEntry>(State.Scores.Values);
            entries.Sort(delegate (ScoreEntry a, ScoreEntry b)
            {
                int byScore = b.Score.CompareTo(a.Score);
                return byScore != 0 ? byScore : string.CompareOrdinal(a.UserId, b.UserId);
            });

            int limit = ReadLimit(queryString);
            if (limit >= 0 && entries.Count > limit)
                entries.RemoveRange(limit, entries.Count - limit);

            List<object> data = new List<object>();
            foreach (ScoreEntry entry in entries)
            {
                Dictionary<string, object> item = new Dictionary<string, object>();
                item["score"] = entry.Score;
                item["user"] = User(entry.UserId, entry.UserName);
                data.Add(item);
            }

            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["data"] = data;
            return Result.Succeeded(ToJson(answer));
        }

        /// <summary>The picture's address and size, as {"data":{"url","width","height","is_silhouette"}}.</summary>
        static Result Picture(string userId, string queryString)
        {
            if (userId == "me")
            {
                if (!IsLoggedIn)
                    return Result.Failed("no user is logged in");
                userId = LocalUserId;
            }

            Dictionary<string, string> parameters = ReadParameters(queryString);
            int width = ReadInt(parameters, "width", 50);
            int height = ReadInt(parameters, "height", 50);

            Dictionary<string, object> picture = new Dictionary<string, object>();
            picture["url"] = string.Format(CultureInfo.InvariantCulture,
                "https://graph.facebook.com/{0}/picture?width={1}&height={2}", userId, width, height);
            picture["width"] = width;
            picture["height"] = height;
            picture["is_silhouette"] = true;

            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["data"] = picture;
            return Result.Succeeded(ToJson(answer));
        }

        static Dictionary<string, object> User(string id, string name)
        {
            Dictionary<string, object> user = new Dictionary<string, object>();
            user["id"] = id;
            user["name"] = name;
            return user;
        }

        static Dictionary<string, string> ReadParameters(string queryString)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach (string pair in queryString.Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                    parameters[pair.Substring(0, equals)] = Uri.UnescapeDataString(pair.Substring(equals + 1));
            }
            return parameters;
        }

        static int ReadInt(Dictionary<string, string> parameters, string name, int fallback)
        {
            string text;
            int value;
            if (parameters.TryGetValue(name, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
                return value;
            return fallback;
        }

        /// <summary>The N of "limit(N)" in the query, or -1 when there is none.</summary>
        static int ReadLimit(string queryString)
        {
            int start = queryString.IndexOf("limit(", StringComparison.Ordinal);
            if (start < 0)
                return -1;
            start += "limit(".Length;
            int end = queryString.IndexOf(')', start);
            int limit;
            if (end > start && int.TryParse(queryString.Substring(start, end - start), NumberStyles.Integer, CultureInfo.InvariantCulture, out limit))
                return limit;
            return -1;
        }

        static string ToJson(Dictionary<string, object> value)
        {
            return JsonSerializer.Serialize(value);
        }
    }
}
