// Stand-in for the Unity engine API (UnityEngine.Networking, UnityEngine.WWW): real HTTP through
// System.Net.Http (and file:// URLs read from disk). The env var UNITY_HOST_MAP (`host=127.0.0.1:port,...`)
// maps a URL's host name to an address on this machine before the request is sent. Network I/O runs in the
// background; the download handler's callbacks (ReceiveContentLength, ReceiveData, CompleteContent) and
// isDone are delivered on the main thread, each frame or when isDone is read. Requests and WWW are yieldable.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>Applies UNITY_HOST_MAP to a URL.</summary>
    public static class HostMap
    {
        public static string Apply(string url)
        {
            var map = Environment.GetEnvironmentVariable("UNITY_HOST_MAP");
            if (string.IsNullOrEmpty(map) || !Uri.TryCreate(url, UriKind.Absolute, out var uri) || uri.IsFile) return url;
            foreach (var pair in map.Split(','))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0 || !string.Equals(pair.Substring(0, eq).Trim(), uri.Host, StringComparison.OrdinalIgnoreCase)) continue;
                var target = pair.Substring(eq + 1).Trim();
                var b = new UriBuilder(uri);
                int colon = target.LastIndexOf(':');
                if (colon > 0 && int.TryParse(target.Substring(colon + 1), out var port)) { b.Host = target.Substring(0, colon); b.Port = port; }
                else b.Host = target;
                return b.Uri.ToString();
            }
            return url;
        }
    }

    public class DownloadHandler : IDisposable
    {
        internal ulong _expected, _received;
        public byte[] data => GetData();
        public string text => GetText();
        protected virtual byte[] GetData() => null;
        protected virtual string GetText() { var d = GetData(); return d == null ? null : Encoding.UTF8.GetString(d); }
        protected virtual float GetProgress() => _expected > 0 ? Mathf.Clamp01((float)_received / _expected) : 0f;
        protected virtual bool ReceiveData(byte[] data, int dataLength) => true;
        protected virtual void ReceiveContentLength(int contentLength) { }
        protected virtual void ReceiveContentLengthHeader(ulong contentLength) => ReceiveContentLength((int)contentLength);
        protected virtual void CompleteContent() { }
        public virtual void Dispose() { }

        internal float Progress => GetProgress();
        internal void OnLength(ulong length) { _expected = length; ReceiveContentLengthHeader(length); }
        internal virtual bool OnData(byte[] chunk, int length) { _received += (ulong)length; return ReceiveData(chunk, length); }
        internal void OnComplete() { CompleteContent(); }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
        readonly MemoryStream _stream = new MemoryStream();
        protected override bool ReceiveData(byte[] data, int dataLength) { _stream.Write(data, 0, dataLength); return true; }
        protected override byte[] GetData() => _stream.ToArray();
    }

    /// <summary>Hands each received chunk to ReceiveData; with a preallocated buffer, chunks come in that buffer.</summary>
    public class DownloadHandlerScript : DownloadHandler
    {
        readonly byte[] _preallocated;
        public DownloadHandlerScript() { }
        public DownloadHandlerScript(byte[] preallocatedBuffer) { _preallocated = preallocatedBuffer; }
        internal override bool OnData(byte[] chunk, int length)
        {
            if (_preallocated == null || _preallocated.Length == 0) return base.OnData(chunk, length);
            for (int off = 0; off < length; off += _preallocated.Length)
            {
                int n = Math.Min(_preallocated.Length, length - off);
                Buffer.BlockCopy(chunk, off, _preallocated, 0, n);
                if (!base.OnData(_preallocated, n)) return false;
            }
            return true;
        }
    }

    public class UploadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone { get { webRequest.Pump(); return base.isDone; } }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }
        public const string kHttpVerbGET = "GET";

        static readonly HttpClient Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };
        readonly ConcurrentQueue<Action> _mainThread = new ConcurrentQueue<Action>();
        CancellationTokenSource _cts;
        UnityWebRequestAsyncOperation _op;
        Action _pumpHook;
        bool _sent, _done, _aborted;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public string error { get; private set; }
        public bool isDone { get { Pump(); return _done; } }
        public float downloadProgress => _done ? 1f : downloadHandler != null ? downloadHandler.Progress : 0f;

        /// <summary>
        /// The upload handler argument is ignored, so nothing is uploaded. Unity keeps it as the
        /// request's uploadHandler and sends its data.
        /// </summary>
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) { this.url = url; this.method = method; this.downloadHandler = downloadHandler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (_sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            _sent = true;
            _op = new UnityWebRequestAsyncOperation { webRequest = this };
            // Unlike Unity, which never blocks the main thread on a web request, each frame this
            // hook may block the main thread for up to 30 ms waiting for network data while the
            // request runs.
            _pumpHook = () => Pump(30);
            Engine.AfterUpdate += _pumpHook;
            _cts = new CancellationTokenSource();
            var target = HostMap.Apply(url);
            Task.Run(() => Transfer(target, _cts.Token));
            return _op;
        }

        public void Abort()
        {
            if (!_sent || _done) return;
            _aborted = true;
            _cts?.Cancel();
        }

        public void Dispose()
        {
            Abort();
            downloadHandler?.Dispose();
        }

        async Task Transfer(string target, CancellationToken ct)
        {
            try
            {
                if (Uri.TryCreate(target, UriKind.Absolute, out var u) && u.IsFile)
                {
                    if (!File.Exists(u.LocalPath)) { Enqueue(() => Finish(Result.ConnectionError, "Cannot connect to destination host")); return; }
                    var bytes = File.ReadAllBytes(u.LocalPath);
                    Enqueue(() => downloadHandler?.OnLength((ulong)bytes.Length));
                    if (bytes.Length > 0) Enqueue(() => Deliver(bytes, bytes.Length));
                    Enqueue(() => Finish(Result.Success, null));
                    return;
                }
                using (var msg = new HttpRequestMessage(new HttpMethod(method), target))
                {
                    using (var resp = await Client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, ct))
                    {
                        long code = (long)resp.StatusCode;
                        if (resp.Content.Headers.ContentLength is long len) Enqueue(() => downloadHandler?.OnLength((ulong)len));
                        using (var stream = await resp.Content.ReadAsStreamAsync(ct))
                        {
                            var buf = new byte[64 * 1024];
                            int n;
                            while ((n = await stream.ReadAsync(buf, 0, buf.Length, ct)) > 0)
                            {
                                var chunk = new byte[n]; Buffer.BlockCopy(buf, 0, chunk, 0, n);
                                Enqueue(() => Deliver(chunk, chunk.Length));
                            }
                        }
                        Enqueue(() => Finish(code >= 400 ? Result.ProtocolError : Result.Success, code >= 400 ? "HTTP/1.1 " + code + " " + resp.ReasonPhrase : null));
                    }
                }
            }
            catch (OperationCanceledException)
            {
                Enqueue(() => Finish(Result.ConnectionError, _aborted ? "Request aborted" : "Request timeout"));
            }
            catch (Exception e)
            {
                var message = e is HttpRequestException ? "Cannot connect to destination host" : e.Message;
                Enqueue(() => Finish(Result.ConnectionError, message));
            }
        }

        readonly SemaphoreSlim _signal = new SemaphoreSlim(0);
        void Enqueue(Action a) { _mainThread.Enqueue(a); _signal.Release(); }

        void Deliver(byte[] chunk, int length)
        {
            if (_done || downloadHandler == null) return;
            if (!downloadHandler.OnData(chunk, length))
            {
                _cts.Cancel();
                Finish(Result.DataProcessingError, "Download handler returned false: the download was aborted");
            }
        }

        /// <summary>
        /// The Result is used only to set error and to decide whether CompleteContent runs. Unity
        /// exposes it as the request's result property, which this stub does not have.
        /// </summary>
        void Finish(Result r, string err)
        {
            if (_done) return;
            error = err;
            if (downloadHandler != null && (r == Result.Success || r == Result.ProtocolError)) downloadHandler.OnComplete();
            _done = true;
            if (_pumpHook != null) Engine.AfterUpdate -= _pumpHook;
            _op?.Complete();
        }

        /// <summary>Runs the queued network events on the calling (main) thread. Once a frame the loop's hook
        /// waits up to waitMs for the network when nothing has arrived yet, so transfers progress while frames run.</summary>
        internal void Pump(int waitMs = 0)
        {
            if (!_done && _mainThread.IsEmpty && waitMs > 0) _signal.Wait(waitMs);
            while (!_done && _mainThread.TryDequeue(out var a))
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); Finish(Result.DataProcessingError, e.Message); }
            }
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    /// <summary>The old WWW class over UnityWebRequest. LoadFromCacheOrDownload keeps downloaded bundles under
    /// Application.temporaryCachePath/UnityCache keyed by URL and version, and serves them from there later.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest _request;
        readonly byte[] _cached;
        readonly string _cacheFile;
        AssetBundle _bundle;
        bool _bundleLoaded;

        WWW(string url, string cacheFile)
        {
            _cacheFile = cacheFile;
            if (File.Exists(cacheFile)) _cached = File.ReadAllBytes(cacheFile);
            else { _request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET, new DownloadHandlerBuffer(), null); _request.SendWebRequest(); }
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url, Caching.PathFor(url, "v" + version));

        public bool isDone
        {
            get
            {
                if (_cached != null) return true;
                bool done = _request.isDone;
                if (done && _request.error == null && !File.Exists(_cacheFile))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(_cacheFile));
                    File.WriteAllBytes(_cacheFile, _request.downloadHandler.data);
                }
                return done;
            }
        }
        public override bool keepWaiting => !isDone;
        public float progress => _cached != null ? 1f : _request.downloadProgress;
        public string error => _cached != null || !isDone ? null : _request.error;
        public byte[] bytes => _cached ?? (isDone ? _request.downloadHandler.data : new byte[0]);
        public AssetBundle assetBundle
        {
            get
            {
                if (!_bundleLoaded && isDone && error == null) { _bundleLoaded = true; _bundle = AssetBundle.LoadFromMemory(bytes); }
                return _bundle;
            }
        }
        public void Dispose() => _request?.Dispose();
    }
}
