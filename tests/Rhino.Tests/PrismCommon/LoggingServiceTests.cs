/*
 * Checks that LoggingService sends each message category to System.Diagnostics tracing at a
 * matching event type and also writes it to its own log file. A capturing listener is added to the
 * process-wide Trace.Listeners for the run. Events are filtered by a unique product name, because
 * other code may trace at the same time.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using DYMO.Prism.Common.Services;
using Xunit;

namespace Rhino.Tests.PrismCommon
{
    // LoggingService hands each message to the trace (whose listeners include its XML log file) by category.
    public class LoggingServiceTests
    {
        private sealed class CapturingListener : TraceListener
        {
            /// <summary>
            /// Trace listeners can be called from other threads, so every access to the list is
            /// locked.
            /// </summary>
            public readonly List<Tuple<TraceEventType, string>> Events = new List<Tuple<TraceEventType, string>>();

            public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string message)
            {
                lock (Events) Events.Add(Tuple.Create(eventType, message));
            }

            public override void TraceEvent(TraceEventCache eventCache, string source, TraceEventType eventType, int id, string format, params object[] args)
            {
                // Both overloads store finished text; when args is null, the format is stored as
                // it is.
                TraceEvent(eventCache, source, eventType, id, args == null ? format : string.Format(format, args));
            }

            /// <summary>
            /// Plain writes are dropped, so only TraceEvent calls are recorded.
            /// </summary>
            public override void Write(string message) { }
            public override void WriteLine(string message) { }
        }

        [Fact]
        public void EachCategoryReachesTheTraceAtItsLevelAndTheLogFile()
        {
            // The Guid-based product tags this test's messages and also names its log file.
            string product = "Product" + Guid.NewGuid().ToString("N");
            var capture = new CapturingListener();
            Trace.Listeners.Add(capture);
            LoggingService logging = null;
            try
            {
                logging = new LoggingService("RhinoTests", product);
                logging.Info(product + " info");
                logging.Warning(product + " warning");
                logging.Exception(new InvalidOperationException(product + " failure"));
                logging.Debug(product + " debug");
                logging.CloseLogs();

                List<Tuple<TraceEventType, string>> mine;
                lock (capture.Events) mine = capture.Events.Where(e => e.Item2.Contains(product)).ToList();
                // Debug is expected at Information level, the same as Info, and the exception is
                // expected as Error.
                Assert.Equal(new[] { TraceEventType.Information, TraceEventType.Warning, TraceEventType.Error, TraceEventType.Information },
                    mine.Select(e => e.Item1).ToArray());
                // The error entry carries the exception's type name as well as its message.
                Assert.Contains("InvalidOperationException", mine[2].Item2);

                string log = File.ReadAllText(logging.LogFileName);
                Assert.Contains(product + " warning", log);
                // The test never writes this line, so the service adds it to the file itself.
                Assert.Contains("Log Module initialized", log);
            }
            finally
            {
                Trace.Listeners.Remove(capture);
                // The service's file listener is removed by its name, product + ".log", so it
                // doesn't stay in the process-wide trace.
                Trace.Listeners.Remove(product + ".log");
                if (logging != null)
                    Directory.Delete(Path.GetDirectoryName(logging.LogFileName), true);
            }
        }
    }
}
