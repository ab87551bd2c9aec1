// Stand-in for the Facebook SDK's FB: start-up, login and the Graph API. There is no network: a login signs in as
// a fixed test user, who allows every permission asked for (grants last for the run, as the service keeps them), but
// a read login refuses a publish permission, as the SDK does; the Graph API answers the user's profile and
// permissions, and a photo or video post prints what would be posted. Every call calls back at once; a failure comes
// back as the result's Error.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        const string UserId = "100000000000001";
        const string FirstName = "Test";
        const string LastName = "User";

        static readonly List<string> granted = new List<string> { "public_profile" };
        static AccessToken token;
        static int posts;

        public static bool IsInitialized { get; private set; }

        /// <summary>As the app first finds the service: not started, nobody logged in, only the profile allowed.</summary>
        internal static void Reset()
        {
            IsInitialized = false;
            token = null;
            posts = 0;
            granted.Clear();
            granted.Add("public_profile");
        }

        public static bool IsLoggedIn
        {
            get { return token != null; }
        }

        /// <summary>
        /// onHideUnity and authResponse are ignored in this stub; the Facebook SDK calls
        /// onHideUnity when the game is hidden or shown again in a web build.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null,
            string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null,
            FacebookDelegate<ILoginResult> callback = null)
        {
            var publish = (permissions ?? Enumerable.Empty<string>()).FirstOrDefault(p => p.StartsWith("publish_"));
            if (publish != null)
            {
                if (callback != null)
                    callback(new LoginResult(null, null,
                        "Cannot pass a publish or manage permission (" + publish + ") to a request for read authorization"));
                return;
            }
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null,
            FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            LoginResult result;
            // A login before Init comes back here as a LoginResult carrying an error; the Facebook
            // SDK instead throws, because its implementation object is not loaded until Init runs.
            if (!IsInitialized)
                result = new LoginResult(null, null, "FB.Init() has not been called");
            else
            {
                foreach (var permission in permissions ?? Enumerable.Empty<string>())
                    if (!granted.Contains(permission))
                        granted.Add(permission);
                token = new AccessToken(UserId, granted);
                Debug.Log("Facebook: logged in as " + FirstName + " " + LastName + ", allowing " + string.Join(", ", granted));
                result = new LoginResult(token,
                    new JObject { { "user_id", UserId }, { "granted_permissions", string.Join(",", granted) } }.ToString(), null);
            }
            if (callback != null)
                callback(result);
        }

        public static void LogOut()
        {
            if (token != null)
                Debug.Log("Facebook: logged out");
            token = null;
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null,
            WWWForm formData = null)
        {
            string error;
            var answer = Answer(query, method, formData, out error);
            if (callback != null)
                callback(new GraphResult(answer == null ? null : answer.ToString(), error));
        }

        static JObject Answer(string query, HttpMethod method, WWWForm form, out string error)
        {
            error = null;
            if (!IsLoggedIn)
            {
                error = "An active access token must be used to query information about the current user.";
                return null;
            }
            var parts = query.TrimStart('/').Split(new[] { '?' }, 2);
            var path = parts[0];
            var parameters = parts.Length > 1 ? parts[1] : "";
            if (method == HttpMethod.GET && path == "me")
                return Profile(parameters);
            if (method == HttpMethod.GET && path == "me/permissions")
                return new JObject
                {
                    { "data", new JArray(granted.Select(p => new JObject { { "permission", p }, { "status", "granted" } })) }
                };
            if (method == HttpMethod.POST && (path == "me/photos" || path == "me/videos"))
            {
                if (!granted.Contains("publish_actions"))
                {
                    error = "(#200) Requires extended permission: publish_actions";
                    return null;
                }
                Post(path == "me/photos" ? "photo" : "video", form);
                var id = UserId + "_" + (++posts);
                return new JObject { { "id", id }, { "post_id", id } };
            }
            error = "Unsupported " + method + " request: " + query;
            return null;
        }

        static JObject Profile(string parameters)
        {
            var fields = new Dictionary<string, string>
            {
                { "id", UserId }, { "name", FirstName + " " + LastName }, { "first_name", FirstName }, { "last_name", LastName }
            };
            var asked = parameters.StartsWith("fields=") ? parameters.Substring("fields=".Length).Split(',') : new[] { "id", "name" };
            var profile = new JObject();
            foreach (var field in asked)
                if (fields.ContainsKey(field))
                    profile[field] = fields[field];
            return profile;
        }

        static void Post(string what, WWWForm form)
        {
            var line = "Facebook: " + FirstName + " " + LastName + " posts a " + what;
            if (form != null)
            {
                foreach (var file in form.files)
                    line += ", " + file.fileName + " (" + file.contents.Length + " bytes)";
                foreach (var field in form.fields)
                    line += ", " + field.Key + ": \"" + field.Value + "\"";
            }
            Debug.Log(line);
        }
    }
}
