// Stand-in for the Facebook SDK's result types (Facebook.Unity).
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppRequestResult : IResult { }

    class Result : ILoginResult, IGraphResult, IAppRequestResult
    {
        public string Error { get; private set; }
        public string RawResult { get; private set; }
        /// <summary>
        /// Cancelled is always false in this stub; the real SDK sets it when the user closes the
        /// login dialog.
        /// </summary>
        public bool Cancelled { get { return false; } }

        public static Result Ok(string raw)
        {
            return new Result { RawResult = raw };
        }

        public static Result Fail(string error)
        {
            var message = new Dictionary<string, object> { { "message", error } };
            return new Result { Error = error, RawResult = Json.Serialize(new Dictionary<string, object> { { "error", message } }) };
        }
    }
}
