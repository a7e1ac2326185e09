namespace QuateDor.ZHouse.Unity.Http
{
    /// <summary>
    /// A request's outcome: Code is HttpRequestStates.Success, FAIL (no answer) or the HTTP status of
    /// a refusal; Data is the answer's text.
    /// </summary>
    public class HttpResponse
    {
        public int Code;
        public string Data;

        public HttpResponse(int code, string data)
        {
            Code = code;
            Data = data;
        }
    }

    public static class HttpRequestStates
    {
        public const int Success = 0, SUCCESS = 0, RequestSuccess = 0, Successful = 0, OK = 0, FAIL = -1;
    }

    public class HttpGetParams
    {
        public string Key;
        public string Value;

        public HttpGetParams(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
