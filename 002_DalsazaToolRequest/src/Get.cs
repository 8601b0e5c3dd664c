/*
 * Sends a GET as a coroutine with a JSON content type and an optional Authorization header.
 * Callers yield on Send, then read result, which stays empty unless the request finished without
 * error.
 */
using System.Collections;
using UnityEngine.Networking;
using UnityEngine;

namespace Dalsaza.Tool.Request
{
    public class Get
    {
        public string result;

        public IEnumerator Send(string _url, string _authorization = "")
        {
            result = string.Empty;

            using (UnityWebRequest request = UnityWebRequest.Get(_url))
            {
                request.SetRequestHeader("Content-Type", "application/json");

                // An empty string, the default, means no Authorization header is sent.
                if (_authorization != string.Empty)
                {
                    request.SetRequestHeader("Authorization", _authorization);
                }

                yield return request.SendWebRequest();

                Debug.Log(request.downloadHandler.text);

                if (request.error == null)
                    result = request.downloadHandler.text;
                request.Dispose();
            }
        }
    }
}
