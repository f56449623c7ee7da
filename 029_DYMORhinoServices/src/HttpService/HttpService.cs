/*
 * HTTP helper built on one shared HttpClient, which sends the Windows default credentials to
 * servers and proxies and has a five-second timeout. IsResourceAvailable probes a URL with a
 * blocking HEAD request. DownloadFileAsync streams a response body into a file with a stall
 * timeout and throttled progress reports.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using DYMO.CrossPlatform.Common.Interfaces;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Misc;

namespace DYMO.Rhino.Services.HttpService
{
    [DYMOServiceExport(typeof(IHttpService))]
    public class HttpService : IHttpService, IDYMOService
    {
        /// <summary>
        /// 81920 bytes is the size of both the read buffer and the FileStream's internal buffer.
        /// </summary>
        private const int BufferSize = 81920;

        private readonly HttpClient _httpClient;

        public HttpService()
        {
            var handler = new HttpClientHandler
            {
                UseDefaultCredentials = true,
                DefaultProxyCredentials = CredentialCache.DefaultCredentials
            };

            _httpClient = new HttpClient(handler)
            {
                Timeout = TimeSpan.FromSeconds(5)
            };
        }

        public bool IsResourceAvailable(string url)
        {
            try
            {
                using var request = new HttpRequestMessage(HttpMethod.Head, url);
                using HttpResponseMessage response = _httpClient.Send(request);
                return response.IsSuccessStatusCode;
            }
            catch (Exception)
            {
                // Any exception, such as a timeout or a malformed URL, counts as unavailable.
                return false;
            }
        }

        public async Task DownloadFileAsync(string url, string path, IProgress<DownloadProgressInfo> progress, TimeSpan stallTimeout, TimeSpan progressInterval, CancellationToken cancellationToken)
        {
            using HttpResponseMessage response = await _httpClient.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, cancellationToken);
            // A non-success status throws before the file is created, so no file is written in
            // that case.
            response.EnsureSuccessStatusCode();

            // Null when the server sends no Content-Length; it is passed to the progress reports
            // unchanged.
            var total = response.Content.Headers.ContentLength;
            using var stallCts = new CancellationTokenSource(stallTimeout);
            using var linked = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, stallCts.Token);

            var stopwatch = Stopwatch.StartNew();
            TimeSpan lastReport = TimeSpan.Zero;
            var buffer = new byte[BufferSize];
            long received = 0;
            await using var stream = await response.Content.ReadAsStreamAsync(cancellationToken);
            await using var file = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.None, BufferSize, true);
            int read;

            while ((read = await stream.ReadAsync(buffer.AsMemory(0, buffer.Length), linked.Token)) > 0)
            {
                await file.WriteAsync(buffer.AsMemory(0, read), linked.Token);
                received += read;

                // Each chunk restarts the stall timer, so the download is cancelled only when no
                // chunk arrives and is written within stallTimeout.
                stallCts.CancelAfter(stallTimeout);

                var now = stopwatch.Elapsed;
                // Example: with a 500 ms interval, chunks at 0.2 s and 0.4 s give no report, a
                // chunk at 0.6 s reports, and the next report comes at 1.1 s or later.
                if (now - lastReport >= progressInterval)
                {
                    progress?.Report(new DownloadProgressInfo(received, total, now));
                    lastReport = now;
                }
            }

            // Final progress report
            progress?.Report(new DownloadProgressInfo(received, total, stopwatch.Elapsed));
        }
    }
}
