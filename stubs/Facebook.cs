// Stand-in for the social SDK, its sign-in and its graph server (not their code). Sign-in signs the
// player in as the graph's own user; the graph answers from users, friends, scores and photos kept in
// memory, read at start from a JSON file. Answers arrive on a later frame, as from the network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.Networking;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    class Result : IGraphResult, ILoginResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public bool Cancelled { get; set; }
        public Texture2D Texture { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public class AccessToken
    {
        /// <summary>Null when signed out.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; }
        public IEnumerable<string> Permissions { get; }

        internal AccessToken(string userId, IEnumerable<string> permissions)
        {
            UserId = userId;
            Permissions = permissions.ToList();
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        /// <summary>A session left from an earlier run comes back on init.</summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity) => Delivery.Later(() =>
        {
            IsInitialized = true;
            if (Graph.LeftoverSession) AccessToken.CurrentAccessToken = new AccessToken(Graph.Me, new[] { "public_profile" });
            onInitComplete?.Invoke();
        });

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("FB: logged out");
        }

        /// <summary>Grants what is asked, unless a test has set the sign-in to cancel.</summary>
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) => Delivery.Later(() =>
        {
            var result = new Result { Cancelled = Graph.CancelSignIn, RawResult = "{}" };
            if (!result.Cancelled) result.AccessToken = AccessToken.CurrentAccessToken = new AccessToken(Graph.Me, permissions);
            Debug.Log("FB: sign-in " + (result.Cancelled ? "cancelled" : "as " + Graph.Me));
            callback?.Invoke(result);
        });

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null) =>
            Delivery.Later(() => callback?.Invoke(Graph.Answer(query, method, formData, null)));

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData) =>
            Delivery.Later(() => callback?.Invoke(Graph.Answer(query, method, null, formData)));

        /// <summary>Logs the app-launch event.</summary>
        public static void ActivateApp() => Debug.Log("FB: app event fb_mobile_activate_app");
    }

    /// <summary>The graph server: users, the player's friends, scores and uploaded photos, in memory.</summary>
    public static class Graph
    {
        class User { public string id, name; public int? score; }

        static List<User> users;
        static readonly List<byte[]> photos = new List<byte[]>();
        internal static bool LeftoverSession;

        /// <summary>A setting for tests: the sign-in dialog is cancelled.</summary>
        public static bool CancelSignIn { get; set; }

        /// <summary>A setting for tests: the graph can't be reached, and every call answers an error.</summary>
        public static bool Offline { get; set; }

        internal static string Me => Users[0].id;

        static List<User> Users => users ?? (users = new List<User> { new User { id = "1", name = "Player" } });

        /// <summary>Reads {"me": user, "friends": [user...], "session": bool}; a user is {"id", "name", "score"?}.
        /// Friends without a score don't play yet. Only the player when no file is given.</summary>
        public static void Load(string file)
        {
            var root = JsonNode.Parse(File.ReadAllText(file));
            User Read(JsonNode u) => new User { id = (string)u["id"], name = (string)u["name"], score = (int?)u["score"] };
            users = new[] { Read(root["me"]) }.Concat(root["friends"]?.AsArray().Select(Read) ?? Enumerable.Empty<User>()).ToList();
            LeftoverSession = (bool?)root["session"] ?? false;
        }

        internal static Result Answer(string query, HttpMethod method, IDictionary<string, string> form, WWWForm files)
        {
            var path = query.Split('?')[0].Trim('/');
            var result = new Result();
            if (Offline) result.Error = "offline";
            else if (!FB.IsLoggedIn) result.Error = "not signed in";
            else if (method == HttpMethod.GET) Get(path, result);
            else Post(path, form, files, result);
            result.Error = result.Error ?? (result.RawResult == null ? "unknown path " + path : null);
            Debug.Log("FB graph " + method + " " + query + " -> " + (result.Error ?? result.RawResult));
            return result;
        }

        static void Get(string path, Result result)
        {
            var me = Users[0];
            var friends = Users.Skip(1);
            var parts = path.Split('/');
            if (path == "me") result.RawResult = Json(new { id = me.id, name = me.name, first_name = me.name.Split(' ')[0] });
            else if (path == "me/friends") result.RawResult = List(friends.Where(f => f.score != null).Select(f => new { f.id, f.name }));
            else if (path == "me/invitable_friends") result.RawResult = List(friends.Where(f => f.score == null).Select(f => new { f.id, f.name }));
            else if (path == "app/scores")
                result.RawResult = List(Users.Where(u => u.score != null).OrderByDescending(u => u.score)
                    .Select(u => new { score = u.score, user = new { u.id, u.name } }));
            else if (parts.Length == 2 && parts[1] == "picture" && Users.FirstOrDefault(u => u.id == parts[0] || parts[0] == "me" && u == me) is User owner)
            {
                result.Texture = new Texture2D(128, 128) { name = "picture of " + owner.name };
                result.RawResult = "";
            }
        }

        static void Post(string path, IDictionary<string, string> form, WWWForm files, Result result)
        {
            if (path == "me/scores")
            {
                if (form == null || !form.TryGetValue("score", out var score) || !int.TryParse(score, out var value)) result.Error = "no score";
                else Users[0].score = value;
                result.RawResult = Json(new { success = result.Error == null });
            }
            else if (path == "me/photos")
            {
                if (files == null || files.files.Count == 0) result.Error = "no image";
                else photos.Add(files.files.Values.First());
                result.RawResult = Json(new { id = "photo" + photos.Count });
            }
        }

        static string Json(object value) => JsonSerializer.Serialize(value);
        static string List<T>(IEnumerable<T> items) => Json(new { data = items });
    }
}
