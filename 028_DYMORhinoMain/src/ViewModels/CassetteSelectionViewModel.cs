/*
 * The cassette picker: the cassettes the current label type and printer can use, the recently
 * used ones, a search by part number or name, and choosing one as the current cassette. Closing
 * the picker is announced so the caller can go on.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DYMO.CrossPlatform.Common.ServiceLocator;
using DYMO.CrossPlatform.Services.Interfaces;
using DYMO.DLS.Runtime;
using DYMO.Rhino.Common.Cassettes;
using DYMO.Rhino.Common.EditorBaseClasses;
using DYMO.Rhino.Common.Events;
using DYMO.Rhino.Common.Interfaces.Services;
using DYMO.WPFCommon.MVVM;

namespace DYMO.Rhino.Main.ViewModels
{
    [DYMOExport(typeof(CassetteSelectionViewModel))]
    public class CassetteSelectionViewModel : BaseRhinoViewModel
    {
        private readonly Lazy<ISKUService> _consumableService = ServiceLocator.Instance.CreateServiceFromInterface<ISKUService>();
        private readonly Lazy<IDYMOEventService> _eventAggregator = ServiceLocator.Instance.CreateServiceFromInterface<IDYMOEventService>();

        private string _searchText;
        private DelegateCommand<CassetteDescriptor> _selectCommand;
        private DelegateCommand _closeCommand;

        private ISKUService ConsumableService => _consumableService.Value;

        public ObservableCollection<CassetteDescriptor> Cassettes =>
            new ObservableCollection<CassetteDescriptor>(ConsumableService.AvailableSKUs.Where(Matches).Select(c => new CassetteDescriptor(c, false)));

        public ObservableCollection<CassetteDescriptor> RecentCassettes =>
            new ObservableCollection<CassetteDescriptor>(ConsumableService.RecentSKUs.Reverse().Select(c => new CassetteDescriptor(c, false)));

        public IConsumable CurrentCassette => ConsumableService.CurrentSKU;

        public string SearchText
        {
            get => _searchText;
            set
            {
                _searchText = value;
                OnPropertyChanged(nameof(SearchText));
                OnPropertyChanged(nameof(Cassettes));
            }
        }

        public ICommand SelectCommand => _selectCommand ?? (_selectCommand = new DelegateCommand<CassetteDescriptor>(Select, d => d?.Consumable != null));

        public ICommand CloseCommand => _closeCommand ?? (_closeCommand = new DelegateCommand(Close));

        private bool Matches(IConsumable consumable)
        {
            if (string.IsNullOrWhiteSpace(_searchText))
            {
                return true;
            }

            string text = _searchText.Trim();
            return (consumable.SKU ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0
                   || (consumable.DisplayName ?? string.Empty).IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public void Select(CassetteDescriptor descriptor)
        {
            ConsumableService.CurrentSKU = descriptor.Consumable;
            OnPropertyChanged(nameof(CurrentCassette));
            OnPropertyChanged(nameof(RecentCassettes));
            Close();
        }

        private void Close()
        {
            _eventAggregator.Value.GetEvent<CassetteSelectionClosedEvent>().Publish(CurrentCassette);
        }
    }
}
