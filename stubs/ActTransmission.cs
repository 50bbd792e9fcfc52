// Stand-in for the maker's server logging: the key and value are POSTed with WWW to ServerExamination.BaseURL,
// which comes from the GAME_SERVER_URL environment variable (default a loopback URL ending in '/').
using System;
using System.Collections;
using UnityEngine;

public static class ServerExamination
{
    public static string BaseURL
    {
        get { return Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8080/"; }
    }
}

namespace ActTransmission
{
    public class PostData
    {
        public readonly string key, value;

        public PostData(string key, string value)
        {
            this.key = key;
            this.value = value;
        }
    }

    public static class DataTransmission
    {
        public static IEnumerator LogToServer(bool flag, PostData data)
        {
            var form = new WWWForm();
            form.AddField(data.key, data.value);
            using (var www = new WWW(ServerExamination.BaseURL, form))
            {
                yield return www;
                Debug.Log("LogToServer " + data.key + "=" + data.value + (www.error == null ? "" : " " + www.error));
            }
        }
    }
}
