using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using Wallpaper.Models;

namespace Wallpaper.Helpers
{
    /// <summary>
    /// One multipart/form-data POST: the fields as form parts and each photo as a file part named
    /// "files".
    /// </summary>
    public class MultipartRequest
    {
        readonly string _url;
        readonly Dictionary<string, object> _fields;
        readonly List<PhotoInfo> _files;

        public MultipartRequest(string url, Dictionary<string, object> fields, List<PhotoInfo> files)
        {
            _url = url;
            _fields = fields;
            _files = files;
        }

        /// <summary>
        /// The server's answer; empty when the server can't be reached.
        /// </summary>
        public string run()
        {
            var boundary = "----" + Guid.NewGuid().ToString("N");
            var body = new MemoryStream();
            void Write(string text)
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                body.Write(bytes, 0, bytes.Length);
            }
            foreach (var field in _fields)
            {
                Write($"--{boundary}\r\nContent-Disposition: form-data; name=\"{field.Key}\"\r\n\r\n{field.Value}\r\n");
            }
            foreach (var file in _files ?? new List<PhotoInfo>())
            {
                Write($"--{boundary}\r\nContent-Disposition: form-data; name=\"files\"; filename=\"{file.FileName}\"\r\nContent-Type: application/octet-stream\r\n\r\n");
                body.Write(file.BinaryData, 0, file.BinaryData.Length);
                Write("\r\n");
            }
            Write($"--{boundary}--\r\n");
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(_url);
                request.Method = "POST";
                request.ContentType = "multipart/form-data; boundary=" + boundary;
                request.ContentLength = body.Length;
                using (var stream = request.GetRequestStream())
                {
                    body.WriteTo(stream);
                }
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            catch (WebException)
            {
                return string.Empty;
            }
        }
    }
}
