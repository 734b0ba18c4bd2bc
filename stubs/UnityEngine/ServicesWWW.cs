// Stand-in for Unity's WWW and WWWForm: real HTTP through System.Net.Http, kept on this machine (hosts go through WWW.MapUrl; unmapped ones fail).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        // Maps a request's URL to the one actually fetched; null means the host cannot be reached.
        // Default: loopback hosts pass unchanged, any other host fails. The host program and tests set it from the settings.
        public static Func<Uri, Uri> MapUrl = DefaultMapUrl;

        static Uri DefaultMapUrl(Uri uri)
        {
            return uri.IsLoopback ? uri : null;
        }

        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, UseProxy = false });

        readonly string requestUrl;
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        byte[] data;
        string errorText;
        string textCache;
        Dictionary<string, string> headersReceived = new Dictionary<string, string>();

        public WWW(string url)
        {
            requestUrl = url;
            Begin(null, null);
        }

        public WWW(string url, WWWForm form)
        {
            requestUrl = url;
            Begin(form == null ? null : form.data, form == null ? null : form.headers);
        }

        public WWW(string url, byte[] postData)
        {
            requestUrl = url;
            Begin(postData, null);
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            requestUrl = url;
            Begin(postData, headers);
        }

        /// <summary>
        /// Ignores version and fetches anew on each call; Unity caches the download by URL and
        /// version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        /// <summary>
        /// The crc is ignored as well, where Unity checks the bundle against it.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc)
        {
            return new WWW(url);
        }

        public string url { get { return requestUrl; } }
        public bool isDone { get { return done; } }
        public override bool keepWaiting { get { return !done; } }
        /// <summary>
        /// Jumps from 0 to 1 when the request ends; Unity reports fractions while data arrives.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public float uploadProgress { get { return done ? 1f : 0f; } }
        public int bytesDownloaded { get { return done && data != null ? data.Length : 0; } }
        public string error { get { return done ? errorText : null; } }
        public Dictionary<string, string> responseHeaders { get { return done ? headersReceived : new Dictionary<string, string>(); } }

        public byte[] bytes
        {
            get { return done && data != null ? data : new byte[0]; }
        }

        public string text
        {
            get
            {
                if (!done || data == null) return "";
                if (textCache == null)
                {
                    int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                    textCache = Encoding.UTF8.GetString(data, skip, data.Length - skip);
                }
                return textCache;
            }
        }

        public Texture2D texture
        {
            get
            {
                Texture2D t = new Texture2D(1, 1);
                if (done && data != null) t.LoadImage(data);
                return t;
            }
        }

        public Texture2D textureNonReadable { get { return texture; } }

        public AssetBundle assetBundle
        {
            get
            {
                if (!done || errorText != null) return null;
                Uri u;
                string name = Uri.TryCreate(requestUrl, UriKind.Absolute, out u) ? Path.GetFileName(u.AbsolutePath) : requestUrl;
                return AssetBundle.Open(name);
            }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (tex != null && done && data != null) tex.LoadImage(data);
        }

        public void Dispose()
        {
            if (!done)
            {
                cancel.Cancel();
            }
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
        public static string EscapeURL(string s, Encoding e) { return Encoding.ASCII.GetString(WebUtility.UrlEncodeToBytes(e.GetBytes(s), 0, e.GetByteCount(s))); }
        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
        /// <summary>
        /// Ignores the given encoding and decodes as UTF-8; Unity decodes with the encoding passed.
        /// </summary>
        public static string UnEscapeURL(string s, Encoding e) { return WebUtility.UrlDecode(s); }

        /// <summary>Requests sent and not yet answered; the host gives them real time between frames.</summary>
        public static int inFlight;

        void Finish(byte[] body, string err)
        {
            data = body;
            errorText = err;
            done = true;
            System.Threading.Interlocked.Decrement(ref inFlight);
        }

        void Begin(byte[] postData, Dictionary<string, string> headers)
        {
            System.Threading.Interlocked.Increment(ref inFlight);
            Uri uri;
            if (string.IsNullOrEmpty(requestUrl) || !Uri.TryCreate(requestUrl, UriKind.Absolute, out uri))
            {
                Finish(null, requestUrl + ": malformed URL");
                return;
            }
            if (uri.IsFile)
            {
                if (File.Exists(uri.LocalPath)) Finish(File.ReadAllBytes(uri.LocalPath), null);
                else Finish(null, "Couldn't open file " + uri.LocalPath);
                return;
            }
            Uri target = MapUrl == null ? null : MapUrl(uri);
            if (target == null || !target.IsAbsoluteUri || !target.IsLoopback)
            {
                Finish(null, "Cannot resolve destination host");
                return;
            }
            HttpRequestMessage request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> h in headers)
                {
                    if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                    {
                        request.Content.Headers.Remove(h.Key);
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    else
                    {
                        request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
            }
            Task.Run(() => Send(request));
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                    Dictionary<string, string> h = new Dictionary<string, string>();
                    h["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> kv in response.Headers)
                        h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                    foreach (KeyValuePair<string, IEnumerable<string>> kv in response.Content.Headers)
                        h[kv.Key.ToUpperInvariant()] = string.Join(", ", kv.Value);
                    headersReceived = h;
                    string err = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                    Finish(body, err);
                }
            }
            catch (OperationCanceledException)
            {
                Finish(null, cancel.IsCancellationRequested ? "aborted" : "Request timeout");
            }
            catch (HttpRequestException e)
            {
                SocketException se = e.InnerException as SocketException;
                if (se != null && se.SocketErrorCode == SocketError.HostNotFound) Finish(null, "Cannot resolve destination host");
                else if (se != null) Finish(null, "Cannot connect to destination host");
                else Finish(null, e.Message);
            }
            catch (Exception e)
            {
                Finish(null, e.Message);
            }
            finally
            {
                request.Dispose();
            }
        }
    }

    public partial class WWWForm
    {
        readonly List<KeyValuePair<string, byte[]>> fields = new List<KeyValuePair<string, byte[]>>();

        public WWWForm() { }

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e)
        {
            fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? "")));
        }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }

        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, null, null); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, null); }
        /// <summary>
        /// fileName and mimeType are dropped and the bytes join the urlencoded body like text;
        /// Unity switches the form to multipart/form-data once binary data is added.
        /// </summary>
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents ?? new byte[0]));
        }

        // The fields as application/x-www-form-urlencoded.
        public byte[] data
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                bool first = true;
                foreach (KeyValuePair<string, byte[]> f in fields)
                {
                    if (!first) ms.WriteByte((byte)'&');
                    first = false;
                    byte[] name = Encoding.UTF8.GetBytes(WebUtility.UrlEncode(f.Key));
                    ms.Write(name, 0, name.Length);
                    ms.WriteByte((byte)'=');
                    byte[] value = WebUtility.UrlEncodeToBytes(f.Value, 0, f.Value.Length);
                    ms.Write(value, 0, value.Length);
                }
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Always the urlencoded type, even after AddBinaryData; in that case Unity gives a
        /// multipart type with a boundary.
        /// </summary>
        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = "application/x-www-form-urlencoded";
                return h;
            }
        }
    }
}
