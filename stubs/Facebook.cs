// Stand-in for the Facebook SDK for Unity (Facebook.Unity), which can't be had here: a sign-in
// service with one local account. Init calls back at once, login always succeeds, and "/me"
// answers the account's id and first name but no e-mail, so the player types one.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public class LocalResult : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }

        public LocalResult(Dictionary<string, object> values, string error)
        {
            Error = error;
            ResultDictionary = values;
            RawResult = values == null ? null : JsonConvert.SerializeObject(values);
        }
    }

    public static class FB
    {
        /// <summary>The local account's id, and its first name (settable, e.g. by tests).</summary>
        public static string LocalUserId { get; } = "1000001";
        public static string LocalFirstName { get; set; } =
            string.IsNullOrEmpty(Environment.UserName) ? "Player" : Environment.UserName;

        public static void Init(Action onInit)
        {
            if (onInit != null)
            {
                onInit();
            }
        }

        public static void ActivateApp()
        {
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            values["user_id"] = LocalUserId;
            if (callback != null)
            {
                callback(new LocalResult(values, null));
            }
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            LocalResult result;
            string path = query == null ? string.Empty : query.Split('?')[0];
            if (path == "/me" && method == HttpMethod.GET)
            {
                Dictionary<string, object> values = new Dictionary<string, object>();
                values["id"] = LocalUserId;
                values["first_name"] = LocalFirstName;
                result = new LocalResult(values, null);
            }
            else
            {
                result = new LocalResult(null, "Unsupported query: " + method + " " + query);
            }
            if (callback != null)
            {
                callback(result);
            }
        }
    }
}
