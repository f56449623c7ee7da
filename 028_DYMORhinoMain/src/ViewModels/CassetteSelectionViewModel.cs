/*
 * Lists the cassettes the consumable service offers, narrowed by three filters and a search text,
 * and sets the chosen one as the current cassette. Refresh drives everything. It runs once at
 * construction, again on each printer, label-type, consumable or cassette event, and on every
 * filter choice. It rebuilds each filter's value list from the available cassettes and raises
 * change notices so the bound lists are read again. Each list property builds a new collection on
 * every read, wrapping consumables in descriptors cached per consumable. Picking or closing
 * publishes a closed event carrying the current cassette.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.CrossPlatform.Services.ServiceImplementations.EventService;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Cassettes;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.Rhino.Common.Misc;
using DYMO.Rhino.Main.Resources.LocalizationResources;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.Main.ViewModels
{
    [DYMOExport(typeof(CassetteSelectionViewModel))]
    public class CassetteSelectionViewModel : BaseRhinoViewModel
    {
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private readonly Lazy<ILabelTypeService> _labelTypeService = ServiceLocator.Instance.CreateServiceFromInterface<ILabelTypeService>();
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();
        /// <summary>
        /// One descriptor per consumable, kept for the life of this view model, so repeated reads
        /// of the lists hand back the same descriptor objects; entries are never removed.
        /// </summary>
        private readonly Dictionary<IConsumable, CassetteDescriptor> _descriptors = new Dictionary<IConsumable, CassetteDescriptor>();

        private string _searchText;
        private DelegateCommand<CassetteDescriptor> _selectCommand;
        private DelegateCommand _closeCommand;

        /// <summary>A picker for the label being edited; before there is one, any label type goes.</summary>
        public CassetteSelectionViewModel() : this(ServiceLocator.Instance.CreateTypeFromInterface<ILabelTypeService>().CurrentLabelType == null)
        {
        }

        /// <param name="ignoreEditorCompatibility">whether a cassette that does not fit the current label type may be chosen (on the home page)</param>
        public CassetteSelectionViewModel(bool ignoreEditorCompatibility)
        {
            IgnoreEditorCompatibility = ignoreEditorCompatibility;
            // Built before the first Refresh below, which walks Filters; each filter calls Refresh
            // when its choice changes.
            Filters = new List<CassetteFilter>
            {
                new CassetteFilter(FilterType.LabelType, CassetteSelectionLoc.SelectLabelType, Refresh),
                new CassetteFilter(FilterType.Color, CassetteSelectionLoc.SelectColor, Refresh),
                new CassetteFilter(FilterType.Dimension, CassetteSelectionLoc.SelectDimensions, Refresh),
            };
            var events = _eventAggregator.Value;
            // Every event here only reruns Refresh, so any of them re-reads all lists and filter
            // values.
            events.GetEvent<PrinterChangedEvent>().Subscribe(p => Refresh(), EDYMOEventType.UniqueWeak);
            events.GetEvent<LabelTypeChangedEvent>().Subscribe(t => Refresh(), EDYMOEventType.UniqueWeak);
            events.GetEvent<ConsumableChangedEvent>().Subscribe(c => Refresh(), EDYMOEventType.UniqueWeak);
            events.GetEvent<AppSelectionCassetteChangedEvent>().Subscribe(c => Refresh(), EDYMOEventType.UniqueWeak);
            events.GetEvent<InsertedCassetteChangedEvent>().Subscribe(c => Refresh(), EDYMOEventType.UniqueWeak);
            Refresh();
        }

        private ISKUService ConsumableService => _consumableService.Value;

        public bool IgnoreEditorCompatibility { get; }

        public List<CassetteFilter> Filters { get; }

        /// <summary>
        /// Descriptors of the available cassettes that pass Matches; a fresh collection is built on
        /// each read, not kept or updated in place.
        /// </summary>
        public ObservableCollection<CassetteDescriptor> Cassettes =>
            new ObservableCollection<CassetteDescriptor>(ConsumableService.AvailableSKUs.Select(Describe).Where(Matches));

        /// <summary>
        /// RecentSKUs is read back to front, and null entries are skipped before wrapping.
        /// </summary>
        public ObservableCollection<CassetteDescriptor> RecentCassettes =>
            new ObservableCollection<CassetteDescriptor>(ConsumableService.RecentSKUs.Reverse().Where(c => c != null).Select(Describe));

        /// <summary>The cassette inserted in the current printer, when it tells one.</summary>
        public ObservableCollection<CassetteDescriptor> CassetteInPrinter =>
            new ObservableCollection<CassetteDescriptor>(new IConsumable[] { ConsumableService.CassetteInPrinter }.Where(c => c != null).Select(Describe));

        public IConsumable CurrentCassette => ConsumableService.CurrentSKU;

        public string SearchText
        {
            get => _searchText;
            set
            {
                // Cassettes is announced too because Matches reads _searchText, so a new text
                // filters the list without a Refresh.
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                OnPropertyChanged(nameof(Cassettes));
            }
        }

        /// <summary>
        /// Created on first use; it can execute only for a descriptor with a consumable whose
        /// compatibility flags say it fits both the current printer and the label being edited.
        /// </summary>
        public ICommand SelectCommand => _selectCommand ?? (_selectCommand = new DelegateCommand<CassetteDescriptor>(Select,
            d => d?.Consumable != null && d.IsCurrentPrinterCompatible && d.IsCurrentEditorCompatible));

        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(Close));

        private CassetteDescriptor Describe(IConsumable consumable)
        {
            // Example: the same consumable seen in both AvailableSKUs and RecentSKUs gets one
            // shared descriptor.
            if (!_descriptors.TryGetValue(consumable, out var descriptor))
            {
                _descriptors[consumable] = descriptor = new CassetteDescriptor(consumable, IgnoreEditorCompatibility);
            }

            return descriptor;
        }

        /// <summary>The values a cassette has for a filter: the label types it fits, its colors, its size.</summary>
        private IEnumerable<string> ValuesOf(FilterType type, CassetteDescriptor descriptor)
        {
            var consumable = descriptor.Consumable;
            switch (type)
            {
                case FilterType.LabelType:
                    // A label type counts when its layout flags include every bit of the
                    // cassette's layout type and its excluded SKUs do not hold the cassette's
                    // label ID, so one cassette can fit several label types.
                    return _labelTypeService.Value.AllLabelTypes
                        .Where(t => t.LabelLayout.HasFlag(consumable.LabelLayoutType) && !t.ExcludedSKUs.Contains(consumable.LabelID))
                        .Select(t => t.DisplayName);
                case FilterType.Color:
                    // Only an IDZConsumable has a color value; any other consumable yields none
                    // and so fails whenever a color is selected.
                    return consumable is IDZConsumable cassette ? new[] { cassette.LabelColors.ToString() } : new string[0];
                // Dimension, and any other filter type, compares the descriptor's size string.
                default:
                    return new[] { descriptor.SizeString };
            }
        }

        private bool Matches(CassetteDescriptor descriptor)
        {
            var consumable = descriptor.Consumable;
            // A filter with no selection (null or the empty first entry) passes every cassette; a
            // selected value must be among the cassette's own values. Example: with Color "White"
            // chosen, a cassette whose only color is "Black" is rejected.
            if (Filters.Any(f => !string.IsNullOrEmpty(f.Selected) && !ValuesOf(f.Type, descriptor).Contains(f.Selected)))
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(_searchText))
            {
                return true;
            }

            // The search text is trimmed, then matched as a case-insensitive substring of the SKU
            // or display name. For example, "  abc " finds an SKU "XABC1". A null SKU or name
            // counts as empty.
            string text = _searchText.Trim();
            return (consumable.SKU ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                   || (consumable.DisplayName ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>Reads the lists again and offers each filter the values of the cassettes listed (an empty value lets every cassette pass).</summary>
        public void Refresh()
        {
            // Materialized once so that all three filters read the same cassette list.
            var cassettes = ConsumableService.AvailableSKUs.Select(Describe).ToList();
            foreach (var filter in Filters)
            {
                // The empty entry comes first, then each distinct value in first-seen order;
                // colors Black, Black, White give "", Black, White.
                var values = new[] { string.Empty }.Concat(cassettes.SelectMany(d => ValuesOf(filter.Type, d)).Distinct()).ToList();
                // Values is replaced and announced only when the list differs, so an unchanged
                // list raises no notice.
                if (!values.SequenceEqual(filter.Values))
                {
                    filter.Values = values;
                }
            }

            // Raised after the filter values are updated, so the bound lists read the new state.
            OnPropertyChanged(nameof(Cassettes));
            OnPropertyChanged(nameof(RecentCassettes));
            OnPropertyChanged(nameof(CassetteInPrinter));
            OnPropertyChanged(nameof(CurrentCassette));
        }

        public void Select(CassetteDescriptor descriptor)
        {
            // Close follows, so the published event carries CurrentSKU as read back from the
            // service after this assignment.
            ConsumableService.CurrentSKU = descriptor.Consumable;
            Close();
        }

        private void Close()
        {
            // Both picking and closing end here. The payload is whatever the service reports as
            // current, so closing without a pick reports the cassette that was already current.
            _eventAggregator.Value.GetEvent<CassetteSelectionClosedEvent>().Publish(CurrentCassette);
        }
    }

    /// <summary>One filter of the cassette picker: the values the listed cassettes have for it and the one chosen.</summary>
    public class CassetteFilter : BasePropertyNotify
    {
        /// <summary>
        /// Callback given by the owner; in the picker it is Refresh.
        /// </summary>
        private readonly Action _changed;
        private List<string> _values = new List<string>();
        private string _selected;

        public CassetteFilter(FilterType type, string title, Action changed)
        {
            Type = type;
            Title = title;
            _changed = changed;
        }

        public FilterType Type { get; }

        public string Title { get; }

        public List<string> Values
        {
            get => _values;
            set
            {
                _values = value;
                OnPropertyChanged(nameof(Values));
            }
        }

        public string Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                OnPropertyChanged(nameof(Selected));
                // Runs on every set, including a set to the same value, so each assignment
                // triggers a full Refresh of the picker.
                _changed();
            }
        }
    }
}
