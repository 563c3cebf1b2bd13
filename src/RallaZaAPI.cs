using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Sends the app's requests to the server. A url that starts with "?" goes to RallaZaMobileAPI.urlFirstServer;
/// the session that the handshake opened travels as its cookie.
/// </summary>
public class RallaZaAPI : MonoBehaviour
{
    public static string sessionId = string.Empty;

    private static RallaZaAPI Instance;

    void Awake()
    {
        Instance = this;
    }

    public static RallaZaAPI GetAPI()
    {
        return Instance;
    }

    public void Get(string url, RallaZaMobileAPI.GetResponse callback)
    {
        StartCoroutine(Request(new WWW(FullUrl(url), null, Headers()), callback));
    }

    public void Post(string url, byte[] payload, string contentType, RallaZaMobileAPI.GetResponse callback)
    {
        Dictionary<string, string> headers = Headers();
        headers["Content-Type"] = contentType;
        StartCoroutine(Request(new WWW(FullUrl(url), payload, headers), callback));
    }

    /// <summary>
    /// The answer to the server's HELLO challenge: the SHA-256 of the challenge and the application's id, in hex.
    /// </summary>
    public static string ResponseAuthentication(string message)
    {
        byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(message + PlatformConfig.applicationNameID));
        return System.Convert.ToHexString(hash).ToLowerInvariant();
    }

    private static string FullUrl(string url)
    {
        return url.StartsWith("?") ? RallaZaMobileAPI.urlFirstServer + url : url;
    }

    private static Dictionary<string, string> Headers()
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(sessionId))
            headers["Cookie"] = "JSESSIONID=" + sessionId;
        return headers;
    }

    // The callback always runs: with the response text, or empty on a network error.
    private IEnumerator Request(WWW www, RallaZaMobileAPI.GetResponse callback)
    {
        yield return www;

        string cookie;
        if (www.responseHeaders.TryGetValue("SET-COOKIE", out cookie) && cookie.StartsWith("JSESSIONID="))
            sessionId = cookie.Substring("JSESSIONID=".Length).Split(';')[0];

        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.LogWarning(www.error);
            callback(string.Empty);
        }
        else
        {
            callback(www.text);
        }
    }
}
