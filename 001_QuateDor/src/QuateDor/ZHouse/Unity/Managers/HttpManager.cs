/*
 * Sends web-service requests as coroutines on UnityBehaviour.Instance using WWW, and hands each
 * result to a callback as an HttpResponse. Before each request, Send looks for a cached access
 * token in PlayerPrefs "Token". If none is cached and a phone is stored under "userInfo", Send
 * first posts to user/get-token and saves the reply. The token goes into the query string of both
 * GET and POST requests. A 401 reply deletes the cached token, so the next request fetches a new
 * one. SetServerUrl must run before any request, because every URL starts with serverUrl.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using QuateDor.ZHouse.Unity.Http;
using UnityEngine;

namespace QuateDor.ZHouse.Unity.Managers
{
    /// <summary>
    /// Sends web-service requests through WWW on the coroutine host. Each request carries the signed-in
    /// user's access token, fetched by the phone in PlayerPrefs "userInfo" from user/get-token when PlayerPrefs "Token" holds none.
    /// </summary>
    public static class HttpManager
    {
        private static string serverUrl;

        public static void SetServerUrl(string url)
        {
            serverUrl = url.Replace("\\", string.Empty).TrimEnd('/') + "/";
        }

        public static void SetPhone(string userPhone)
        {
            // Dropping the cached token makes the next Send fetch a token again, using the phone
            // saved under "userInfo".
            PlayerPrefs.DeleteKey("Token");
        }

        public static void RequestPost(RequestType type, string json, Action<HttpResponse> callback)
        {
            UnityBehaviour.Instance.StartCoroutine(Send(type.Path, string.Empty, json, callback));
        }

        public static void RequestGet(RequestType type, Action<HttpResponse> callback, List<HttpGetParams> getParams = null)
        {
            StringBuilder query = new StringBuilder();
            if (getParams != null)
            {
                foreach (HttpGetParams p in getParams)
                {
                    // Each pair starts with '&' because the query is appended after
                    // "?access_token=...". A null Value is sent as an empty value.
                    query.Append('&').Append(Uri.EscapeDataString(p.Key)).Append('=').Append(Uri.EscapeDataString(p.Value ?? string.Empty));
                }
            }
            UnityBehaviour.Instance.StartCoroutine(Send(type.Path, query.ToString(), null, callback));
        }

        private static IEnumerator Send(string path, string query, string json, Action<HttpResponse> callback)
        {
            string userPhone = FromPrefs<userInfoClass>("userInfo")?.phone;
            // Fetches a token only when none is cached and a phone is known. If the token call
            // fails, the request still goes out with an empty token.
            if (FromPrefs<GetTokenInfoClass>("Token")?.access_token == null && userPhone != null)
            {
                GetTokenPostClass tokenPost = new GetTokenPostClass();
                tokenPost.phone = userPhone;
                WWW tokenWWW = Post("user/get-token", string.Empty, JsonUtility.ToJson(tokenPost));
                yield return tokenWWW;
                if (tokenWWW.error == null)
                {
                    ZHousePlayfabsDataClass.TokenSave(JsonUtility.FromJson<GetTokenClass>(tokenWWW.text).data);
                }
            }
            string token = FromPrefs<GetTokenInfoClass>("Token")?.access_token ?? string.Empty;
            // A null json means GET, with the query already escaped by RequestGet. Otherwise the
            // body is POSTed as JSON.
            WWW www = json == null ? new WWW(serverUrl + path + "?access_token=" + token + query) : Post(path, token, json);
            yield return www;
            // Takes the status from the first word of the WWW error. For example, "404 Not Found"
            // gives 404, while an error without a leading number gives FAIL (-1).
            int code = www.error == null ? HttpRequestStates.Success : int.TryParse(www.error.Split(' ')[0], out int status) ? status : HttpRequestStates.FAIL;
            if (code == 401)
            {
                PlayerPrefs.DeleteKey("Token");
            }
            if (callback != null)
            {
                // Failed requests also reach the callback, with whatever body text WWW holds.
                callback(new HttpResponse(code, www.text));
            }
        }

        private static WWW Post(string path, string token, string json)
        {
            Dictionary<string, string> headers = new Dictionary<string, string> { { "Content-Type", "application/json" } };
            // The token rides in the query even for the get-token call, where it is empty.
            return new WWW(serverUrl + path + "?access_token=" + token, Encoding.UTF8.GetBytes(json), headers);
        }

        private static T FromPrefs<T>(string key) where T : class
        {
            string json = PlayerPrefs.GetString(key);
            // A missing or empty key gives null instead of a parse attempt, so callers can use ?.
            // on the result.
            return string.IsNullOrEmpty(json) ? null : JsonUtility.FromJson<T>(json);
        }
    }
}
