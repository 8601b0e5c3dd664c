/*
 * Sends a PUT as a coroutine carrying the UTF-8 bytes of a JSON string, with an optional
 * Authorization header. Result is reset first and filled with the response body only when no error
 * is reported.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;

namespace Dalsaza.Tool.Request
{
    public class Put
    {
        public string result;

        public IEnumerator Send(string _url, string _form, string _authorization = "")
        {
            result = string.Empty;

            using (var request = UnityWebRequest.Put(_url, "PUT"))
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(_form);
                request.SetRequestHeader("Content-Type", "application/json");

                if (_authorization != string.Empty)
                {
                    request.SetRequestHeader("Authorization", _authorization);
                }

                request.disposeDownloadHandlerOnDispose = true;
                request.disposeUploadHandlerOnDispose = true;
                using (var uploader = new UploadHandlerRaw(bodyRaw))
                {
                    // The handler that UnityWebRequest.Put built around the placeholder body is
                    // disposed and replaced with one that carries the real payload.
                    request.uploadHandler.Dispose();
                    request.uploadHandler = uploader;

                    yield return request.SendWebRequest();
                }

                // A null error marks success; otherwise result stays empty.
                if (request.error == null)
                    this.result = request.downloadHandler.text;

                request.Dispose();

                yield break;
            }
        }
    }
}
