// Stand-in for the Facebook SDK's results: what a login or a Graph API call calls back with, built from the raw
// JSON answer or an error.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    internal class Result : IResult
    {
        internal Result(string rawResult, string error)
        {
            RawResult = rawResult;
            Error = error;
            ResultDictionary = rawResult == null ? null : JObject.Parse(rawResult).ToObject<Dictionary<string, object>>();
        }

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }

        public bool Cancelled
        {
            // Always false here; the SDK reads cancellation from the answer.
            get { return false; }
        }
    }

    internal class LoginResult : Result, ILoginResult
    {
        internal LoginResult(AccessToken token, string rawResult, string error) : base(rawResult, error)
        {
            AccessToken = token;
        }

        public AccessToken AccessToken { get; private set; }
    }

    internal class GraphResult : Result, IGraphResult
    {
        internal GraphResult(string rawResult, string error) : base(rawResult, error)
        {
        }

        public IList<object> ResultList
        {
            // Null in this stub; the SDK lists the answer's data.
            get { return null; }
        }

        public Texture2D Texture
        {
            get { return null; }
        }
    }
}
