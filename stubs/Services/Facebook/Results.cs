// Stand-in for the Facebook SDK's result types: the delegates and result interfaces the game's callbacks
// receive, and one plain result class that carries the error or the raw JSON answer and its dictionary.
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    /// <summary>
    /// Only GET and POST here; the SDK's HttpMethod also has DELETE.
    /// </summary>
    public enum HttpMethod
    {
        GET,
        POST,
    }

    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        /// <summary>Null when the call succeeded.</summary>
        string Error { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppInviteResult : IResult
    {
    }

    /// <summary>Either an error, or the answer's JSON text with the dictionary read from it.</summary>
    class Result : ILoginResult, IGraphResult, IAppInviteResult
    {
        public string Error { get; private set; }
        public string RawResult { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }

        public static Result Failed(string error)
        {
            Result result = new Result();
            result.Error = error;
            result.RawResult = string.Empty;
            result.ResultDictionary = new Dictionary<string, object>();
            return result;
        }

        public static Result Succeeded(string rawResult)
        {
            Result result = new Result();
            result.RawResult = rawResult;
            result.ResultDictionary = Json.Deserialize(rawResult) as Dictionary<string, object>;
            if (result.ResultDictionary == null)
                result.ResultDictionary = new Dictionary<string, object>();
            return result;
        }

        public override string ToString()
        {
            return Error != null ? "Error: " + Error : RawResult;
        }
    }
}
