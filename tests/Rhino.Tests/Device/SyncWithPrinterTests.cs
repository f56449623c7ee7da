/*
 * Tests the sync that mirrors a printer's templates and images into the local library. The
 * printer's folder is found by name under RHINO_XTL_PRINTER_DIR, and its printer.state supplies
 * the device id that names the local folder under DYMO. Each test gets its own temp root: the
 * constructor points both environment variables into it, and Dispose restores XDG_DATA_HOME and
 * deletes the root. Sync runs one sync and then waits for MutexReleasedEvent. The final test
 * checks that a sync waits for a named mutex held by another thread.
 */
using System;
using System.IO;
using System.Threading;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.HelperClasses;
using Xunit;

namespace Rhino.Tests.Device
{
    // The sync loads XTLCommunicationLibrary by name; its printer stand-in keeps "XTL 300" in RHINO_XTL_PRINTER_DIR.
    // The local library goes below the local application data folder: XDG_DATA_HOME here, which .NET hands
    // out only when the folder exists (else "", and the library would land in the working folder).
    [Collection("Rhino printer folders")]
    public class SyncWithPrinterTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a fresh, uniquely named
        /// root.
        /// </summary>
        private readonly string _root = Path.Combine(Path.GetTempPath(), "SyncWithPrinterTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before the constructor overwrites it, so Dispose can put it back.
        /// </summary>
        private readonly string _dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        private readonly string _printer;
        private readonly string _local;

        public SyncWithPrinterTests()
        {
            _printer = Path.Combine(_root, "printers", "XTL 300");
            _local = Path.Combine(_root, "local");
            // The local folder must exist before XDG_DATA_HOME points at it.
            Directory.CreateDirectory(Path.Combine(_printer, "templates"));
            Directory.CreateDirectory(Path.Combine(_printer, "images"));
            Directory.CreateDirectory(_local);
            // Points at the parent folder; the sync finds "XTL 300" inside it by printer name.
            Environment.SetEnvironmentVariable("RHINO_XTL_PRINTER_DIR", Path.Combine(_root, "printers"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _local);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", _dataHome);
            Directory.Delete(_root, true);
        }

        [Fact]
        public void SycToPrinter_MirrorsThePrintersTemplatesAndImagesInTheLocalLibrary()
        {
            // The device id XTL300-0042 becomes the local folder name DYMO/XTL300-0042.
            File.WriteAllText(Path.Combine(_printer, "printer.state"), "device_id=XTL300-0042");
            File.WriteAllText(Path.Combine(_printer, "templates", "Panel.PPTemplate"), "<template/>");
            // Not a .PPTemplate file, so the assertion below expects it not to be copied.
            File.WriteAllText(Path.Combine(_printer, "templates", "notes.txt"), "not a template");
            File.WriteAllText(Path.Combine(_printer, "images", "logo.png"), "png");
            string device = Path.Combine(_local, "DYMO", "XTL300-0042");
            Directory.CreateDirectory(Path.Combine(device, "Templates"));
            // A local template that is no longer on the printer; the assertion shows the mirror
            // removes it.
            File.WriteAllText(Path.Combine(device, "Templates", "Gone.PPTemplate"), "no longer on the printer");
            Sync(true);

            // Only Panel.PPTemplate remains, so Gone was deleted and notes.txt was skipped.
            // Locally the folders are "Templates" and "Images", while the printer uses lowercase
            // names.
            Assert.Equal(new[] { Path.Combine(device, "Templates", "Panel.PPTemplate") }, Directory.GetFiles(Path.Combine(device, "Templates")));
            Assert.Equal("<template/>", File.ReadAllText(Path.Combine(device, "Templates", "Panel.PPTemplate")));
            Assert.Equal("png", File.ReadAllText(Path.Combine(device, "Images", "logo.png")));
        }

        /// <summary>
        /// Subscribes before starting the sync so the release event cannot be missed. It fails the
        /// test if no release arrives within ten seconds. The finally block unsubscribes and closes
        /// the communication library even after a timeout.
        /// </summary>
        private static void Sync(bool isRobotoMain)
        {
            var done = new ManualResetEventSlim();
            var released = ServiceLocator.Instance.CreateTypeFromInterface<IDYMOEventService>().GetEvent<MutexReleasedEvent>();
            object ticket = released.Subscribe(_ => done.Set());
            var sync = new SyncWithPrinter();
            try
            {
                sync.SycToPrinter("XTL 300", isRobotoMain);
                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            }
            finally
            {
                released.Unsubscribe(ticket);
                sync.CloseCummunicationLibrary();
            }
        }

        [Fact]
        public void ASecondSync_CopiesOnlyWhatChanged()
        {
            File.WriteAllText(Path.Combine(_printer, "printer.state"), "device_id=XTL300-0043");
            File.WriteAllText(Path.Combine(_printer, "templates", "Panel.PPTemplate"), "<template/>");
            // as the tray launcher syncs: not from the desktop program
            Sync(false);
            string synced = Path.Combine(_local, "DYMO", "XTL300-0043", "Templates", "Panel.PPTemplate");
            // Backdates the synced file to a fixed time. If the second sync rewrote it, the
            // timestamp would change, so equality proves the unchanged template was skipped.
            var before = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            File.SetLastWriteTimeUtc(synced, before);
            // A new image added between the two syncs, which proves the second sync still copies
            // what is new.
            File.WriteAllText(Path.Combine(_printer, "images", "logo.png"), "png");

            Sync(false);

            Assert.Equal(before, File.GetLastWriteTimeUtc(synced));
            Assert.True(File.Exists(Path.Combine(_local, "DYMO", "XTL300-0043", "Images", "logo.png")));
        }

        [Fact]
        public void SycToPrinter_ADeviceIdLeavingTheLocalLibrary_IsNotSynced()
        {
            // A device id with ".." would resolve to a folder outside the local library.
            File.WriteAllText(Path.Combine(_printer, "printer.state"), "device_id=../Escaped");
            File.WriteAllText(Path.Combine(_printer, "templates", "Panel.PPTemplate"), "<template/>");
            var sync = new SyncWithPrinter();

            sync.SycToPrinter("XTL 300", true);
            sync.CloseCummunicationLibrary();

            // An empty local folder means nothing was written, not even the DYMO folder.
            Assert.Empty(Directory.GetFileSystemEntries(_local));
        }

        [Fact]
        public void ASyncWhileAnotherSyncHoldsTheLock_WaitsForIt_ThenSyncs()
        {
            File.WriteAllText(Path.Combine(_printer, "printer.state"), "device_id=XTL300-0044");
            File.WriteAllText(Path.Combine(_printer, "templates", "Panel.PPTemplate"), "<template/>");
            // Set once the other thread owns the mutex, so the sync below starts only while the
            // lock is really taken.
            var held = new ManualResetEventSlim();
            // the other sync (the launcher's or the program's) holds the lock for half a second
            var other = new Thread(() =>
            {
                // A named mutex is system-wide. This test only creates contention if the sync
                // locks a mutex with the same name.
                using (var mutex = new Mutex(false, "DYMOIDMutex"))
                {
                    // Acquired and released on the same thread, because a Mutex has thread
                    // affinity.
                    mutex.WaitOne();
                    held.Set();
                    Thread.Sleep(500);
                    mutex.ReleaseMutex();
                }
            });
            other.Start();
            held.Wait();

            // Must finish, with the template copied, once the other thread releases the mutex
            // after about half a second.
            Sync(false);
            other.Join();

            Assert.Equal("<template/>", File.ReadAllText(Path.Combine(_local, "DYMO", "XTL300-0044", "Templates", "Panel.PPTemplate")));
        }
    }
}
