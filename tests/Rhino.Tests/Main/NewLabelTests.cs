/*
 * Tests the home page's new-label command and the printer choice behind it. Each service the code
 * under test reaches through the locator is replaced by a fake that records or answers calls. The
 * first test runs the command twice against a save prompt and checks the order of the service
 * calls it makes. The second runs it against a real standard consumable strategy and event service
 * to see when the cassette change ends. The third asks NewLabelModel which printer a label type
 * starts on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DYMO.Common;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common;
using DYMO.Rhino.Common.Cassettes;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Enums;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Printers.SupportedPrinters;
using DYMO.Rhino.Main.Models;
using DYMO.Rhino.Main.ViewModels;
using DYMO.Rhino.Services.ConsumableServiceStrategies;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.Prism.Common.Interfaces;
using Rhino.Tests.Services;
using Xunit;

namespace Rhino.Tests.Main
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, so these locator-changing tests do not
    /// run alongside those in the MainProgramTests collection.
    /// </summary>
    [Collection(nameof(MainProgramTests))]
    public class NewLabelTests
    {
        /// <summary>
        /// Looked up from the locator each time it is read rather than stored, so it follows
        /// whatever event service is registered at that moment.
        /// </summary>
        private static IDYMOEventService Events => ServiceLocator.Instance.CreateTypeFromInterface<IDYMOEventService>();

        /// <summary>
        /// Minimal concrete label type: only the layout and the excluded printer names are set, and
        /// those are what the tests use to steer the printer choice.
        /// </summary>
        private class LabelType : BaseLabelType<EditorState>
        {
            public LabelType(ELabelLayoutType layout, params string[] excludedPrinters)
            {
                LabelLayout = layout;
                // The third test passes xtl300's driver name here to rule out the current printer
                // for this label type.
                ExcludedPrinters.AddRange(excludedPrinters);
            }
        }

        /// <summary>
        /// The consumables by driver as the consumable service hands them to the printers; a cassette set goes through
        /// the strategy chosen, as the consumable service's does; nothing else is asked.
        /// </summary>
        private class Consumables : ISKUService
        {
            private readonly ConsumableList<IConsumable> _all;
            /// <summary>
            /// Written only through CurrentSKU's setter, which brackets the store with the current
            /// strategy's pre and post calls.
            /// </summary>
            private IConsumable _current;

            public Consumables(ConsumableList<IConsumable> all) { _all = all; }

            /// <summary>
            /// SetCurrentStrategy indexes this dictionary, so a strategy type without an entry
            /// throws KeyNotFoundException, and a Consumables left without Strategies (as in the
            /// third test) must never switch strategy.
            /// </summary>
            public Dictionary<EConsumableStrategyType, IConsumableServiceStrategy> Strategies { get; set; }
            public IConsumableServiceStrategy Strategy { get; set; }
            public ObservableCollection<IConsumable> ForEditor { get; set; }

            public IConsumableList<T> GetComsumableListbyDriverName<T>(string drivername) where T : IConsumable => _all.GetComsumableListbyDriverName<T>(drivername);
            /// <summary>
            /// Members that throw NotSupportedException make a test fail if the code under test
            /// reaches them.
            /// </summary>
            public ObservableCollection<IConsumable> AvailableSKUs => throw new NotSupportedException();
            public ConsumableList<IConsumable> AllSKUs => _all;
            public ObservableCollection<IConsumable> RecentSKUs => throw new NotSupportedException();
            public IDZConsumable RelatedDZSKU { get; set; }
            public IConsumable CurrentSKU
            {
                get => _current;
                // Strategy must already be set or this throws NullReferenceException; the second
                // test sets Standard before its first cassette, and PostCassetteChanged gets null
                // as its second argument.
                set { Strategy.PreCassetteChanged(value); _current = value; Strategy.PostCassetteChanged(value, null); }
            }
            public IDZConsumable CassetteInPrinter => null;
            public Thickness CurrentMargin => default;
            public void SetCurrentStrategy(EConsumableStrategyType strategyType) => Strategy = Strategies[strategyType];
            public ObservableCollection<IConsumable> GetAvailableSKUsForEditor(ILabelType type, IGenericPrinter<IConsumable> printer) => throw new NotSupportedException();
            /// <summary>
            /// Returns ForEditor whatever the arguments; the second test fills it with cassettes[1]
            /// alone, the cassette its assertion expects to be current when the change ends.
            /// </summary>
            public ObservableCollection<IConsumable> GetAvailableSKUsForEditor(ILabelType type, IGenericPrinter<IConsumable> printer, bool useCurrentStrategy) => ForEditor;
            public ObservableCollection<IConsumable> GetAvailableSKUsForEditor(ILabelType type, ELabelLayoutType layoutType, IGenericPrinter<IConsumable> printer) => throw new NotSupportedException();
            public List<T> GetLinkedComsumableListWithCurrentCassette<T>() where T : IConsumable => throw new NotSupportedException();
            public void Ininitialize() => throw new NotSupportedException();
        }

        [Fact]
        public void ACancelledSavePromptLeavesPrinterCassetteAndHomePage_AnAnsweredOneStartsTheLabelTypeWithoutAskingAgain()
        {
            // Each fake appends a name here, so the list gives both which services were called and
            // in what order.
            var calls = new List<string>();
            // Returned by the save prompt: false stands for a cancelled prompt on the first run,
            // and true for an answered one on the second.
            bool answer = false;
            var labelType = new LabelType(ELabelLayoutType.Flag);
            // Builds a handler that records the given name and returns null, for members whose
            // result is not used.
            Func<object[], object> Log(string name) => a => { calls.Add(name); return null; };
            using var registrations = new LocatorRegistrations();
            // The path setter records its argument, or "no file" when it is null, so "untitled: no
            // file" below shows the job was left without a file path.
            registrations.Register<IJobFileService>(Fake<IJobFileService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["PromptUserToSaveWork"] = a => { calls.Add("prompt"); return answer; },
                ["UpdateDirtyFlagCount"] = Log("work counted as saved"),
                ["set_JobFileFullPath"] = a => { calls.Add("untitled: " + (a[0] ?? "no file")); return null; }
            }));
            registrations.Register<IPrinterService>(Fake<IPrinterService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_CurrentPrinter"] = a => new XTL300Printer(),
                ["set_CurrentPrinter"] = Log("printer")
            }));
            registrations.Register<ISKUService>(Fake<ISKUService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_CurrentSKU"] = a => DZPrinter.CreateDummyPrinter("DYMO XTL 300", "DYMO XTL 300").CompatiblePapers.First(),
                ["set_CurrentSKU"] = Log("cassette"),
                ["SetCurrentStrategy"] = Log("standard strategy")
            }));
            registrations.Register<ILabelTypeService>(Fake<ILabelTypeService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_AvailableLabelTypes"] = a => new ObservableCollection<ILabelType> { labelType },
                ["get_CurrentLabelType"] = a => labelType,
                ["SetLabelType"] = Log("label type")
            }));
            var closed = Events.GetEvent<HomePageClosedEvent>();
            // The ticket is kept so the finally block can unsubscribe; otherwise the handler would
            // keep writing into this test's list from the shared event service after the test
            // ends.
            var ticket = closed.Subscribe(b => calls.Add("home page left"));
            try
            {
                var tile = new LabelTypeWrapper(labelType);
                tile.UpdateAvailability();
                var homePage = new HomePageViewModel();
                homePage.NewLabelCommand.Execute(tile);
                // With the prompt cancelled, nothing follows it: no printer, cassette or label
                // type is set and the home page is not left.
                Assert.Equal(new[] { "prompt" }, calls);

                calls.Clear();
                answer = true;
                homePage.NewLabelCommand.Execute(tile);
                // Once answered, the prompt appears a single time, followed in order by the
                // strategy reset, printer, cassette, saved-work count, cleared path, label type
                // and finally leaving the home page.
                Assert.Equal(new[] { "prompt", "standard strategy", "printer", "cassette", "work counted as saved", "untitled: no file", "label type", "home page left" }, calls);
            }
            finally
            {
                closed.Unsubscribe(ticket);
            }
        }

        [Fact]
        public void FromAFreshStartATileThatChangesTheCassetteStartsItsLabelType_TheStandardStrategyEndsTheCassetteChangeOnceTheLabelTypeIsSet()
        {
            // A separate event service, registered below, is shared by the home page, the standard
            // strategy and this test's subscription.
            var events = new DYMOEventService();
            var cassettes = DZPrinter.CreateDummyPrinter("DYMO XTL 500", "DYMO XTL 500").CompatiblePapers.Cast<IConsumable>().ToList();
            var labelType = new LabelType(ELabelLayoutType.Flag);
            // Tracks the label type handed to the fake SetLabelType, so the event handler can see
            // whether it was already set.
            ILabelType current = null;
            var told = new List<(IConsumable, ILabelType)>();
            using var registrations = new LocatorRegistrations();
            registrations.Register<IDYMOEventService>(events);
            registrations.Register<IApplicationSettings>(Fake<IApplicationSettings>.Create(new Dictionary<string, Func<object[], object>>()));
            registrations.Register<IJobFileService>(Fake<IJobFileService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["PromptUserToSaveWork"] = a => true
            }));
            registrations.Register<IUndoService>(Fake<IUndoService>.Create(new Dictionary<string, Func<object[], object>>()));
            var xtl500 = new XTL500Printer();
            registrations.Register<IPrinterService>(Fake<IPrinterService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_CurrentPrinter"] = a => xtl500
            }));
            var consumables = new Consumables(new ConsumableList<IConsumable>(cassettes))
            {
                Strategies = new Dictionary<EConsumableStrategyType, IConsumableServiceStrategy>
                {
                    [EConsumableStrategyType.Standard] = new StandardStrategy(new QuietLogger(), events),
                    [EConsumableStrategyType.Preview] = new PreviewStrategy()
                },
                ForEditor = new ObservableCollection<IConsumable> { cassettes[1] }
            };
            registrations.Register<ISKUService>(consumables);
            registrations.Register(new NewLabelModel());
            registrations.Register<ILabelTypeService>(Fake<ILabelTypeService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_AvailableLabelTypes"] = a => new ObservableCollection<ILabelType>(),
                ["get_CurrentLabelType"] = a => current,
                ["SetLabelType"] = a => current = (ILabelType)a[0]
            }));
            // Standard is current when cassettes[0] is set, and the subscription comes only after
            // that, so any end event from this initial cassette is not recorded.
            consumables.SetCurrentStrategy(EConsumableStrategyType.Standard);
            consumables.CurrentSKU = cassettes[0];
            events.GetEvent<ConsumableBulkChangeEndEvent>().Subscribe(b => told.Add((consumables.CurrentSKU, current)));
            // Preview is current when the command starts; the test expects exactly one end event,
            // seen with cassettes[1] current and the label type already set.
            consumables.SetCurrentStrategy(EConsumableStrategyType.Preview);

            var tile = new LabelTypeWrapper(labelType);
            tile.UpdateAvailability();
            new HomePageViewModel().NewLabelCommand.Execute(tile);

            Assert.Same(labelType, current);
            Assert.Equal(new[] { (cassettes[1], (ILabelType)labelType) }, told);
        }

        [Fact]
        public void ALabelTypeStartsOnTheCurrentPrinterWhenItTakesItsCassettesElseOnTheWidestXtlPrinterAllowed()
        {
            // Distinct drops cassettes the two printers share, so each appears once in the
            // catalogue queried by driver name.
            var catalogue = new ConsumableList<IConsumable>(new[] { "DYMO XTL 500", "DYMO XTL 300" }
                .SelectMany(driver => DZPrinter.CreateDummyPrinter(driver, driver).CompatiblePapers).Distinct().Cast<IConsumable>().ToList());
            using var registrations = new LocatorRegistrations();
            registrations.Register<ISKUService>(new Consumables(catalogue));
            var xtl300 = new XTL300Printer();
            var xtl500 = new XTL500Printer();
            // xtl300 is the current printer, and the printer list offers xtl300 first, then
            // xtl500.
            registrations.Register<IPrinterService>(Fake<IPrinterService>.Create(new Dictionary<string, Func<object[], object>>
            {
                ["get_CurrentPrinter"] = a => xtl300,
                ["get_Printers"] = a => new List<IGenericPrinter<IConsumable>> { xtl300, xtl500 }
            }));
            var model = new NewLabelModel();

            // With no exclusions, the Flag type stays on the current printer.
            Assert.Same(xtl300, model.GetFirstSupportedPrinter(new LabelType(ELabelLayoutType.Flag)));
            // Excluding xtl300 by its driver name moves the Flag type to xtl500.
            Assert.Same(xtl500, model.GetFirstSupportedPrinter(new LabelType(ELabelLayoutType.Flag, "DYMO XTL 300")));
            // The CUSTOM layout goes to xtl500 even though xtl300 is current and not excluded.
            Assert.Same(xtl500, model.GetFirstSupportedPrinter(new LabelType(ELabelLayoutType.CUSTOM)));
            // No printer in the list is allowed for UpcSheet, so null is returned.
            Assert.Null(model.GetFirstSupportedPrinter(new LabelType(ELabelLayoutType.UpcSheet)));
        }
    }
}
