/*
 * Runs the HTTP service against an HttpListener on the loopback address, at a free port picked for
 * each test instance. The constructor starts the listener and a background loop that passes each
 * request to _handler, which every test sets before calling the service; each response is closed
 * after its handler ends. Dispose closes the listener, which ends the loop, and removes the temp
 * folder that downloads are written to. The tests cover the availability check, a full download
 * with progress reports, an error status and a stalled response.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DYMO.Rhino.Common.Misc;
using Xunit;

namespace Rhino.Tests.Services
{
    /// <summary>
    /// The HTTP service against a listener on this machine (127.0.0.1, a free port).
    /// </summary>
    public sealed class HttpServiceTests : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _root;
        private readonly string _tempDir = Path.Combine(Path.GetTempPath(), "rhino-http-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This is read when a request arrives, not when the loop starts, so a test can set it
        /// after the constructor has run.
        /// </summary>
        private Func<HttpListenerContext, Task> _handler;

        public HttpServiceTests()
        {
            _root = $"http://127.0.0.1:{FreePort()}/";
            _listener.Prefixes.Add(_root);
            _listener.Start();
            Directory.CreateDirectory(_tempDir);
            _ = Task.Run(ServeAsync);
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the system pick a free port, and the probe is stopped at once
            // so the port can be reused.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task ServeAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                // GetContextAsync throws once Dispose has closed the listener, and returning then
                // ends the loop.
                try { context = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                // Each request runs on its own task, so a handler that waits, as in the stall
                // test, does not block the next request.
                _ = Task.Run(async () =>
                {
                    try { await _handler(context); }
                    catch (Exception) { }
                    finally { try { context.Response.Close(); } catch (Exception) { } }
                });
            }
        }

        private static async Task Send(HttpListenerContext context, int status, byte[] body)
        {
            context.Response.StatusCode = status;
            // The length is set before the body is written, so the client knows the total size
            // from the headers.
            context.Response.ContentLength64 = body.Length;
            // A HEAD response carries headers only, so the body is written only for other methods.
            if (context.Request.HttpMethod != "HEAD")
                await context.Response.OutputStream.WriteAsync(body, 0, body.Length);
        }

        public void Dispose()
        {
            _listener.Close();
            // The folder may still be in use, so a failed delete is ignored.
            try { Directory.Delete(_tempDir, true); } catch (IOException) { }
        }

        [Fact]
        public void IsResourceAvailable_TrueForAServedUrl()
        {
            // Only this path is served with 200; every other path answers 404.
            _handler = c => Send(c, c.Request.Url.AbsolutePath == "/help/en/index.htm" ? 200 : 404, Encoding.UTF8.GetBytes("help"));

            Assert.True(new DYMO.Rhino.Services.HttpService.HttpService().IsResourceAvailable(_root + "help/en/index.htm"));
        }

        [Fact]
        public void IsResourceAvailable_FalseForAMissingPageAndForNoServer()
        {
            _handler = c => Send(c, 404, Array.Empty<byte>());
            var service = new DYMO.Rhino.Services.HttpService.HttpService();

            Assert.False(service.IsResourceAvailable(_root + "missing"));
            // A fresh free port with nothing listening gives a connection failure, which must also
            // yield false.
            Assert.False(service.IsResourceAvailable($"http://127.0.0.1:{FreePort()}/nothing-listens-here"));
        }

        [Fact]
        public async Task DownloadFileAsync_WritesTheBody_AndReportsTheTotal()
        {
            var body = new byte[200_000];
            // A fixed seed gives the same 200,000 bytes on every run.
            new Random(7).NextBytes(body);
            _handler = c => Send(c, 200, body);
            var reports = new System.Collections.Concurrent.ConcurrentQueue<DownloadProgressInfo>();
            var path = Path.Combine(_tempDir, "update.msi");

            await new DYMO.Rhino.Services.HttpService.HttpService().DownloadFileAsync(_root + "update.msi", path,
                new SyncProgress(reports.Enqueue), TimeSpan.FromSeconds(5), TimeSpan.Zero, CancellationToken.None);

            Assert.Equal(body, File.ReadAllBytes(path));
            Assert.True(reports.TryPeek(out _));
            DownloadProgressInfo last = null;
            foreach (var r in reports) last = r;
            // The last report must show the whole body received out of a known total, with a
            // fraction of 1.0.
            Assert.Equal(body.Length, last.BytesReceived);
            Assert.Equal(body.Length, last.TotalBytes);
            Assert.Equal(1.0, last.Fraction);
        }

        [Fact]
        public async Task DownloadFileAsync_FailsOnAnErrorStatus_AndGivesUpWhenTheServerStalls()
        {
            var service = new DYMO.Rhino.Services.HttpService.HttpService();

            _handler = c => Send(c, 500, Array.Empty<byte>());
            // A 500 status is expected to surface as HttpRequestException.
            await Assert.ThrowsAsync<System.Net.Http.HttpRequestException>(() => service.DownloadFileAsync(
                _root + "broken", Path.Combine(_tempDir, "a"), null, TimeSpan.FromSeconds(5), TimeSpan.Zero, CancellationToken.None));

            // Headers and a first chunk, then nothing: the stall timeout ends the download.
            var release = new TaskCompletionSource();
            _handler = async c =>
            {
                c.Response.StatusCode = 200;
                // The response announces 1000 bytes but sends only 10, then stays open until it is
                // released.
                c.Response.ContentLength64 = 1000;
                await c.Response.OutputStream.WriteAsync(new byte[10], 0, 10);
                await c.Response.OutputStream.FlushAsync();
                await release.Task;
            };
            try
            {
                // With a 300 ms stall timeout, the download must end with a cancellation exception
                // instead of waiting for the remaining 990 bytes.
                await Assert.ThrowsAnyAsync<OperationCanceledException>(() => service.DownloadFileAsync(
                    _root + "stalls", Path.Combine(_tempDir, "b"), null, TimeSpan.FromMilliseconds(300), TimeSpan.Zero, CancellationToken.None));
            }
            finally
            {
                // Releasing the handler lets its task finish and close the response, whatever the
                // assertion did.
                release.TrySetResult();
            }
        }

        /// <summary>Reports on the caller's thread (Progress&lt;T&gt; would post them later).</summary>
        private sealed class SyncProgress : IProgress<DownloadProgressInfo>
        {
            /// <summary>
            /// This is called directly in Report, so each value reaches the caller's queue before
            /// Report returns.
            /// </summary>
            private readonly Action<DownloadProgressInfo> _report;
            public SyncProgress(Action<DownloadProgressInfo> report) { _report = report; }
            public void Report(DownloadProgressInfo value) { _report(value); }
        }
    }
}
