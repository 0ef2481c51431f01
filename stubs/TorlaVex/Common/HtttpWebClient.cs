/*
 * Stand-in for TorlaVex.ServerCommunicate.JsonModel.HtttpWebClient (TorlaVex library): posts a JSON
 * text to an address and hands back the reply.
 */
using System;
using System.Net;
using System.Text;

namespace TorlaVex.ServerCommunicate.JsonModel
{
    public class HtttpWebClient : IDisposable
    {
        readonly WebClient _client = new WebClient { Encoding = Encoding.UTF8 };

        /// <summary>
        /// False, with the exception, when the post fails.
        /// </summary>
        public bool Post(string url, string json, out string result, out Exception ex)
        {
            try
            {
                _client.Headers[HttpRequestHeader.ContentType] = "application/json";
                result = _client.UploadString(url.Trim(), "POST", json ?? string.Empty);
                ex = null;
                return true;
            }
            catch (WebException e)
            {
                result = null;
                ex = e;
                return false;
            }
        }

        public void Dispose()
        {
            _client.Dispose();
        }
    }
}
