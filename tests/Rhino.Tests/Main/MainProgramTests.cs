/*
 * Tests main-program services against the process-wide ServiceLocator: the settings store,
 * favourite files, CSV and Excel data import, command-line job opening, unsaved-work tracking by
 * undo count, label type changes and the update check. The constructor registers two assemblies
 * and replaces ILabelTypeService and IDYMOLogging with fakes through LocatorRegistrations. Dispose
 * undoes those registrations and deletes the per-test temp folder. The update test serves XML from
 * a local HttpListener on a free port and points the update server setting at it.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.DLS.Runtime;
using DYMO.Prism.Common.Interfaces;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.JobFile;
using DYMO.Rhino.Common.Printers.SupportedPrinters;
using DYMO.Rhino.Common.Settings;
using DYMO.Rhino.Main;
using DYMO.Rhino.Main.Models;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.Rhino.Main.Services;
using DYMO.Rhino.Services;
using Xunit;

namespace Rhino.Tests.Main
{
    /// <summary>
    /// These tests hand the service locator (one for the whole test run) stand-ins for some services, so
    /// they run apart from the other test classes.
    /// </summary>
    [CollectionDefinition(nameof(MainProgramTests), DisableParallelization = true)]
    public class MainProgramTestsCollection
    {
    }

    [Collection(nameof(MainProgramTests))]
    public class MainProgramTests : IDisposable
    {
        /// <summary>
        /// xUnit creates one instance per test, so each test gets its own folder.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "rhino-main-" + Guid.NewGuid().ToString("N"));
        private readonly IApplicationSettings _settings;
        private readonly LocatorRegistrations _registrations = new LocatorRegistrations();

        public MainProgramTests()
        {
            Directory.CreateDirectory(_folder);
            var locator = ServiceLocator.Instance;
            locator.RegisterAssembly(typeof(ApplicationSettings).Assembly);
            locator.RegisterAssembly(typeof(DYMO.Rhino.Services.HttpService.HttpService).Assembly);
            // With empty handler dictionaries, every call on these fakes does nothing and returns
            // null or zero.
            _registrations.Register<ILabelTypeService>(Fake<ILabelTypeService>.Create(new Dictionary<string, Func<object[], object>>()));
            _registrations.Register<IDYMOLogging>(Fake<IDYMOLogging>.Create(new Dictionary<string, Func<object[], object>>()));
            // Resolved after the fakes are registered.
            _settings = locator.CreateTypeFromInterface<IApplicationSettings>();
        }

        public void Dispose()
        {
            _registrations.Dispose();
            Directory.Delete(_folder, true);
        }

        private static IDYMOEventService Events => ServiceLocator.Instance.CreateTypeFromInterface<IDYMOEventService>();

        [Fact]
        public void SettingsStoreAnnouncesAChangedValue()
        {
            var changed = new List<string>();
            // The event carries the changed key's name, so changed.Add records it.
            var ticket = Events.GetEvent<ApplicationSettingChangedEvent>().Subscribe(changed.Add);
            try
            {
                _settings.SetValue(SettingsKeys.LAST_BROWSED_IMPORT_FOLDER, _folder);

                Assert.Contains(SettingsKeys.LAST_BROWSED_IMPORT_FOLDER, changed);
            }
            finally
            {
                Events.GetEvent<ApplicationSettingChangedEvent>().Unsubscribe(ticket);
            }
        }

        [Fact]
        public void SettingsStoreConvertsValuesToTheSettingsTypeAndRefusesUnknownKeys()
        {
            // The setting accepts both the string "Metric" and an enum value; both read back as
            // MeasureUnits.
            _settings.SetValue(SettingsKeys.MEASURE_UNIT, "Metric");
            Assert.Equal(MeasureUnits.Metric, _settings.GetValue<MeasureUnits>(SettingsKeys.MEASURE_UNIT));
            _settings.SetValue(SettingsKeys.MEASURE_UNIT, MeasureUnits.Inches);
            Assert.Equal(MeasureUnits.Inches, _settings.GetValue<MeasureUnits>(SettingsKeys.MEASURE_UNIT));

            // "3" is stored and reads back as both int 3 and long 3.
            _settings.SetValue(SettingsKeys.PRINT_COPIES, "3");
            Assert.Equal(3, _settings.GetValue<int>(SettingsKeys.PRINT_COPIES));
            Assert.Equal(3L, _settings.GetLongValue(SettingsKeys.PRINT_COPIES));

            Assert.Contains(SettingsKeys.UPDATE_SERVER_URL, _settings.GetListOfSettings());
            // An unknown key throws instead of returning null or a default.
            Assert.Throws<SettingsPropertyNotFoundException>(() => _settings.GetValue("NoSuchSetting"));
        }

        [Fact]
        public void FavouritesOutliveTheServiceAndGoneFilesAreDropped()
        {
            // Clears the stored list first, because favourites are kept in the settings and may
            // still hold paths from earlier tests.
            _settings.SetStringValue(SettingsKeys.FAVOURITE_JOBS_LIST, string.Empty);
            string kept = Path.Combine(_folder, "kept.job");
            string gone = Path.Combine(_folder, "gone.job");
            File.WriteAllText(kept, "x");
            File.WriteAllText(gone, "x");

            var favourites = new FavoriteFilesService();
            favourites.SetFavorite(new Uri(kept), true);
            favourites.SetFavorite(new Uri(gone), true);
            File.Delete(gone);

            // A new instance sees the favourite, which shows the list is read back from the
            // settings and not kept only in the first instance.
            var later = new FavoriteFilesService();
            Assert.True(later.IsFavorite(new Uri(kept)));
            // Returns how many entries were dropped: 1, the deleted gone.job.
            Assert.Equal(1, later.RemoveAllInvalidFavorites());
            Assert.Equal(new[] { new Uri(kept) }, later.Favorites);

            later.SetFavorite(new Uri(kept), false);
            // Unmarking is stored too, so a third instance sees no favourites.
            Assert.Empty(new FavoriteFilesService().Favorites);
        }

        [Fact]
        public void ImportedCsvBecomesTheDataTableWithItsHeaderRow()
        {
            string csv = Path.Combine(_folder, "ports.csv");
            // Three lines make three rows while the header row is still data; with headers chosen
            // they become two columns, Name and Port, and two rows.
            File.WriteAllText(csv, "Name,Port\nA,1\nB,2\n");
            var model = new ImportDataFromFileModel();

            Assert.True(model.SetDataFile(csv));
            Assert.True(model.CanUseFirstRowAsHeaders);
            Assert.Equal(3, model.DataTable.Rows.Count);
            model.UseFirstRowAsHeaders = true;

            DataTable table = model.DataTable;
            Assert.Equal(new[] { "Name", "Port" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            Assert.Equal(2, table.Rows.Count);
            Assert.Equal("A", table.Rows[0]["Name"].ToString());
            Assert.Equal(csv, model.DataSource.FileName);
        }

        [Fact]
        public void AnUnreadableDataFileIsRefused_AfterHeadersWereChosen()
        {
            string csv = Path.Combine(_folder, "ports.csv");
            File.WriteAllText(csv, "Name,Port\nA,1\nB,2\n");
            string notes = Path.Combine(_folder, "notes.xlsx");
            File.WriteAllText(notes, "no workbook");
            var model = new ImportDataFromFileModel();
            Assert.True(model.SetDataFile(csv));
            model.UseFirstRowAsHeaders = true;

            // A failed load resets both the header choice and its availability, so nothing from
            // the earlier CSV carries over.
            Assert.False(model.SetDataFile(notes));
            Assert.False(model.UseFirstRowAsHeaders);
            Assert.False(model.CanUseFirstRowAsHeaders);
        }

        [Fact]
        public void EachSheetOfAnExcelWorkbookImports_TheFirstIncluded()
        {
            string xlsx = Path.Combine(_folder, "ports.xlsx");
            // Sheets "Ports" (header plus 2 rows) and "Cables" (header plus 3 rows). TableNames
            // keeps workbook order, and the first sheet is loaded at first.
            WriteWorkbook(xlsx, ("Ports", new[] { "Name", "A", "B" }), ("Cables", new[] { "Cable", "C1", "C2", "C3" }));
            var model = new ImportDataFromFileModel();

            Assert.True(model.SetDataFile(xlsx));
            Assert.Equal(new[] { "Ports", "Cables" }, model.TableNames);
            model.UseFirstRowAsHeaders = true;
            Assert.Equal(new[] { "A", "B" }, model.DataTable.Rows.Cast<DataRow>().Select(r => r["Name"].ToString()));

            // The header choice still applies after switching, so "Cable" is read as the column
            // name and three data rows remain.
            model.ChangeTable("Cables");
            Assert.Equal(new[] { "C1", "C2", "C3" }, model.DataTable.Rows.Cast<DataRow>().Select(r => r["Cable"].ToString()));
            model.ChangeTable("Ports");
            Assert.Equal(2, model.DataTable.Rows.Count);
        }

        /// <summary>Writes a workbook of one-column sheets: the OOXML parts a reader needs, cells as inline strings.</summary>
        private static void WriteWorkbook(string path, params (string Name, string[] Cells)[] sheets)
        {
            // Each local Part call disposes its writer before the next entry is created, because a
            // ZipArchive in Create mode allows only one open entry at a time.
            using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
            void Part(string name, string xml)
            {
                using var writer = new StreamWriter(zip.CreateEntry(name).Open());
                writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml);
            }

            const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            const string pkg = "http://schemas.openxmlformats.org/package/2006/relationships";
            // Sheet n uses relationship rId n and part sheet{n}.xml; with two sheets, "Cables" is
            // sheet2.xml reached through rId2.
            var numbers = Enumerable.Range(1, sheets.Length).ToList();
            // The content types part declares each part's type: .rels files by extension, and the
            // workbook and each sheet by explicit override.
            Part("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">" +
                "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>" +
                "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>" +
                string.Concat(numbers.Select(n => $"<Override PartName=\"/xl/worksheets/sheet{n}.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>")) +
                "</Types>");
            // The package-level relationship tells a reader where the workbook part is.
            Part("_rels/.rels", $"<Relationships xmlns=\"{pkg}\"><Relationship Id=\"rId1\" Type=\"{rel}/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
            Part("xl/workbook.xml", $"<workbook xmlns=\"{main}\" xmlns:r=\"{rel}\"><sheets>" +
                string.Concat(numbers.Select(n => $"<sheet name=\"{sheets[n - 1].Name}\" sheetId=\"{n}\" r:id=\"rId{n}\"/>")) + "</sheets></workbook>");
            Part("xl/_rels/workbook.xml.rels", $"<Relationships xmlns=\"{pkg}\">" +
                string.Concat(numbers.Select(n => $"<Relationship Id=\"rId{n}\" Type=\"{rel}/worksheet\" Target=\"worksheets/sheet{n}.xml\"/>")) + "</Relationships>");
            foreach (int n in numbers)
            {
                // Each cell value gets its own row in column A. The zero-based index r becomes row
                // r + 1, so the first value is A1.
                var rows = sheets[n - 1].Cells.Select((c, r) => $"<row r=\"{r + 1}\"><c r=\"A{r + 1}\" t=\"inlineStr\"><is><t>{c}</t></is></c></row>");
                Part($"xl/worksheets/sheet{n}.xml", $"<worksheet xmlns=\"{main}\"><sheetData>{string.Concat(rows)}</sheetData></worksheet>");
            }
        }

        [Fact]
        public void ExportedTableImportsBackWithCommasAndQuotesKept()
        {
            string csv = Path.Combine(_folder, "export.csv");
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Note", typeof(string));
            // A comma and quotes in values, which the CSV round trip must preserve.
            table.Rows.Add("A, B", "say \"hi\"");
            table.Rows.Add("C", "plain");

            // The written file includes a header row, since choosing headers on import gives the
            // columns Name and Note.
            DataTableCsv.Write(table, csv);
            var model = new ImportDataFromFileModel();
            Assert.True(model.SetDataFile(csv));
            model.UseFirstRowAsHeaders = true;

            Assert.Equal("A, B", model.DataTable.Rows[0]["Name"].ToString());
            Assert.Equal("say \"hi\"", model.DataTable.Rows[0]["Note"].ToString());
            Assert.Equal("plain", model.DataTable.Rows[1]["Note"].ToString());
        }

        [Fact]
        public void DataFileThatCannotBeReadIsRefused()
        {
            var model = new ImportDataFromFileModel();

            // A missing file returns false, disables the header choice and sets a non-empty
            // message.
            Assert.False(model.SetDataFile(Path.Combine(_folder, "missing.csv")));
            Assert.False(model.CanUseFirstRowAsHeaders);
            Assert.False(string.IsNullOrEmpty(model.InvalidFileMessage));

            string notes = Path.Combine(_folder, "notes.xlsx");
            File.WriteAllText(notes, "no workbook");
            Assert.False(model.SetDataFile(notes));
            // An .xlsx file that is not a zip workbook gets the specific read-error message.
            Assert.Equal(ImportDataLoc.SourceFileReadError, model.InvalidFileMessage);
        }

        [Fact]
        public void JobFileOnTheCommandLineIsOpenedUnlessMissingOrNoJobFile()
        {
            var opened = new List<string>();
            // Records each path handed to OpenJobFile so the test can see which files reached the
            // service.
            var jobFiles = Fake<IJobFileService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["OpenJobFile"] = a => { opened.Add((string)a[0]); return null; }
            });
            string job = Path.Combine(_folder, "job.gen");
            // A valid job file is a serialized JobFile; other.gen exists but is not XML.
            XMLSerializationHelpers.Serialize(job, new JobFile { Cassette = "C1", EditorState = new EditorState("GeneralEditor") });
            string other = Path.Combine(_folder, "other.gen");
            File.WriteAllText(other, "not xml");

            // A missing path and an unparsable file each return their own message, and neither
            // reaches OpenJobFile.
            Assert.Equal(CommandLineLoc.JobFileNotFound, Bootstrapper.OpenJobFile(new[] { Path.Combine(_folder, "missing.gen") }, jobFiles));
            Assert.Equal(CommandLineLoc.NoJobFile, Bootstrapper.OpenJobFile(new[] { other }, jobFiles));
            Assert.Empty(opened);

            // A valid job returns null and is opened, and empty arguments also return null. Only
            // that job appears in opened.
            Assert.Null(Bootstrapper.OpenJobFile(new[] { job }, jobFiles));
            Assert.Null(Bootstrapper.OpenJobFile(new string[0], jobFiles));
            Assert.Equal(new[] { job }, opened);
        }

        [Fact]
        public void UnsavedWorkFollowsTheUndoCount()
        {
            var jobFiles = ServiceLocator.Instance.CreateTypeFromInterface<IJobFileService>();
            var undoCount = Events.GetEvent<UnDoCountChangedEvent>();

            // UpdateDirtyFlagCount takes the current undo count, 3, as the saved point. The flag
            // is set whenever the count differs from it: 4 is dirty, and going back to 3 is clean
            // again.
            undoCount.Publish(3);
            jobFiles.UpdateDirtyFlagCount();
            Assert.False(jobFiles.DirtyFlag);
            // With nothing unsaved, this returns true.
            Assert.True(jobFiles.PromptUserToSaveWork(true));

            undoCount.Publish(4);
            Assert.True(jobFiles.DirtyFlag);

            undoCount.Publish(3);
            Assert.False(jobFiles.DirtyFlag);
        }

        /// <summary>
        /// The smallest concrete label type, enough to be set as the current one.
        /// </summary>
        private class AnyLabelType : DYMO.Rhino.Common.BaseLabelType<EditorState>
        {
        }

        [Fact]
        public void ALabelTypeIsSet_WithNoPrinterChosen_OrWhenNoOtherPrinterSuitsIt()
        {
            var none = new Dictionary<string, Func<object[], object>>();
            // Captured by the getter below, so assigning current later changes what CurrentPrinter
            // returns.
            IGenericPrinter<IConsumable> current = null;
            var printers = Fake<IPrinterService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_CurrentPrinter"] = a => current,
                ["get_Printers"] = a => new List<IGenericPrinter<IConsumable>>()
            });
            var labelTypes = new LabelTypeService(Fake<IDYMOLogging>.Create(none), new DYMOEventService(),
                Fake<IJobFileService>.Create(none), printers, Fake<ISKUService>.Create(none));

            var first = new AnyLabelType();
            // With no printer chosen, the label type is accepted as it is.
            labelTypes.CurrentLabelType = first;
            Assert.Same(first, labelTypes.CurrentLabelType);

            var xtl300 = new XTL300Printer();
            current = xtl300;
            var second = new AnyLabelType();
            // The label excludes the current printer's driver, yet with no other printer available
            // it is still set.
            second.ExcludedPrinters.Add(xtl300.DriverName);
            labelTypes.CurrentLabelType = second;
            Assert.Same(second, labelTypes.CurrentLabelType);
        }

        [Fact]
        public void ANewLabelStartsUnchanged_AnEditMarksIt()
        {
            var events = new DYMOEventService();
            using var registrations = new LocatorRegistrations();
            // Registered in the locator before the services below are created, and restored when
            // the using block ends.
            registrations.Register<IDYMOEventService>(events);
            var undoCount = events.GetEvent<UnDoCountChangedEvent>();
            // as the undo service does: a new label type clears the stack and pushes the new label's base
            events.GetEvent<LabelTypeChangedEvent>().Subscribe(t => { undoCount.Publish(0); undoCount.Publish(1); });
            var jobFiles = new JobFileService();
            var printers = Fake<IPrinterService>.Create(new Dictionary<string, Func<object[], object>> { ["get_CurrentPrinter"] = a => new XTL300Printer() });
            var labelTypes = new LabelTypeService(Fake<IDYMOLogging>.Create(new Dictionary<string, Func<object[], object>>()), events, jobFiles,
                printers, Fake<ISKUService>.Create(new Dictionary<string, Func<object[], object>>()));
            // The previous label was saved at undo count 3.
            undoCount.Publish(3);
            jobFiles.UpdateDirtyFlagCount();   // the label before was saved

            // Setting the label type triggers the handler above, which publishes 0 and then 1. The
            // flag is clean at 1, so the saved point moved from 3 to 1.
            labelTypes.SetLabelType(new AnyLabelType(), true);
            Assert.False(jobFiles.DirtyFlag);

            // Count 2 differs from the new saved point of 1, so the work is now unsaved.
            undoCount.Publish(2);
            Assert.True(jobFiles.DirtyFlag);
        }

        [Fact]
        public void UpdateCheckReadsVersionsFromTheUpdateServer()
        {
            var culture = Thread.CurrentThread.CurrentUICulture;
            // The update file name carries the UI culture (DZUpdate.en-US.xml), so the culture is
            // fixed here and restored in the finally block.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
            int port = FreePort();
            using var server = new HttpListener();
            server.Prefixes.Add($"http://127.0.0.1:{port}/");
            server.Start();
            // A background thread, so a serving loop still waiting for a request cannot keep the
            // test process alive.
            var serving = new Thread(() => Serve(server, "/dymo/Software/DYMO ID/swupdate/DZUpdate.en-US.xml",
                "<dz_updates><desktop_sw_update PatchPanel=\"2.1.0.0\"><product_name>P</product_name><version>99.0.0.0</version>" +
                "<download_url>x</download_url><info>i</info></desktop_sw_update><printer_updates><printer device_id=\"5\">" +
                "<product_name>XTL</product_name><version>3.2.0.0</version></printer></printer_updates></dz_updates>")) { IsBackground = true };
            serving.Start();
            // Device version 5 matches the printer entry with device_id="5" in the served XML.
            _registrations.Register<IPrinterService>(Fake<IPrinterService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["GetDeviceVersion"] = a => 5
            }));
            try
            {
                _settings.SetValue(SettingsKeys.UPDATE_SERVER_URL, $"http://127.0.0.1:{port}");
                _settings.SetValue(SettingsKeys.UPDATE_INITIATED, false);
                var updates = new DYMO.Rhino.Main.UpdateService.UpdateService();

                Assert.Equal(new Version(2, 1, 0, 0), updates.GetAvailableTemplateVersion("Patch Panel"));
                Assert.Null(updates.GetAvailableTemplateVersion("Safety"));
                // The printer version is found through the device id 5 from the fake, giving
                // 3.2.0.0.
                Assert.Equal(new Version(3, 2, 0, 0), updates.GetAvailablePrinterVersion(null));
                Assert.True(updates.CheckForSoftwareUpdates(true));

                server.Stop();
                Assert.Equal(new Version(0, 0, 0, 0), updates.GetAvailableTemplateVersion("Patch Panel"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
                // Points the setting at a loopback URL without a port once the test ends.
                _settings.SetValue(SettingsKeys.UPDATE_SERVER_URL, "http://127.0.0.1");
            }
        }

        private static int FreePort()
        {
            // Binding to port 0 makes the OS pick an unused port, which is read and then released
            // for the HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static void Serve(HttpListener server, string path, string xml)
        {
            // Stopping or disposing the listener makes a waiting GetContext throw
            // HttpListenerException or ObjectDisposedException; both are caught so the serving
            // thread ends quietly.
            try
            {
                // Serves at most 20 requests and stops once the listener is no longer listening.
                for (int i = 0; i < 20 && server.IsListening; i++)
                {
                    var context = server.GetContext();
                    // The path is unescaped before comparing, because spaces such as those in
                    // "DYMO ID" arrive percent-encoded.
                    bool found = Uri.UnescapeDataString(context.Request.Url.AbsolutePath) == path;
                    // Any other path gets a 404 with an empty body.
                    context.Response.StatusCode = found ? 200 : 404;
                    byte[] body = found ? Encoding.UTF8.GetBytes(xml) : new byte[0];
                    context.Response.ContentType = "text/xml";
                    context.Response.ContentLength64 = body.Length;
                    // HEAD requests get the status and Content-Length but no body.
                    if (context.Request.HttpMethod != "HEAD")
                    {
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }

                    context.Response.Close();
                }
            }
            catch (HttpListenerException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
